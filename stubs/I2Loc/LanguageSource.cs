// Stand-in for the I2 Localization library (I2.Loc): a language source holding languages and terms, loaded from CSV text.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
	/// <summary>
	/// Holds only the language name, while I2 Localization's LanguageData also keeps a language
	/// code and flags.
	/// </summary>
	public class LanguageData
	{
		public string Name;
	}

	/// <summary>
	/// Keeps only the term name and its text for each language, while I2 Localization's TermData
	/// also has a term type and a description.
	/// </summary>
	public class TermData
	{
		public string Term;
		public string[] Languages;
	}

	public class LanguageSource : MonoBehaviour
	{
		public List<LanguageData> mLanguages = new List<LanguageData>();
		public List<TermData> mTerms = new List<TermData>();

		void Awake() { LocalizationManager.AddSource(this); }

		void OnDestroy() { LocalizationManager.RemoveSource(this); }

		public List<string> GetLanguages()
		{
			var list = new List<string>();
			foreach (var l in mLanguages) list.Add(l.Name);
			return list;
		}

		// Exact name first (case ignored); then, if allowed, the names without their region, so "French (Canada)" finds "French".
		public int GetLanguageIndex(string language, bool AllowDiscartingRegion = true)
		{
			if (string.IsNullOrEmpty(language)) return -1;
			for (int i = 0; i < mLanguages.Count; i++)
				if (string.Equals(mLanguages[i].Name, language, System.StringComparison.OrdinalIgnoreCase)) return i;
			if (AllowDiscartingRegion)
			{
				string bare = WithoutRegion(language);
				for (int i = 0; i < mLanguages.Count; i++)
					if (string.Equals(WithoutRegion(mLanguages[i].Name), bare, System.StringComparison.OrdinalIgnoreCase)) return i;
			}
			return -1;
		}

		internal static string WithoutRegion(string language)
		{
			int i = language.IndexOfAny(new[] { '(', '[' });
			return (i > 0 ? language.Substring(0, i) : language).Trim();
		}

		public TermData GetTermData(string term)
		{
			foreach (var t in mTerms) if (t.Term == term) return t;
			return null;
		}

		// The translation in the given language; an empty cell falls back to the first language that has text.
		public bool TryGetTermTranslation(string term, string language, out string translation)
		{
			translation = null;
			var data = GetTermData(term);
			if (data == null) return false;
			int i = GetLanguageIndex(language);
			if (i >= 0 && i < data.Languages.Length && !string.IsNullOrEmpty(data.Languages[i])) translation = data.Languages[i];
			else foreach (var s in data.Languages) if (!string.IsNullOrEmpty(s)) { translation = s; break; }
			if (translation == null) translation = string.Empty;
			return true;
		}

		// CSV: a header "Key,<language>,<language>..." (columns named Type or Desc are skipped), then one term a row.
		// Terms already present are replaced; new languages are added. Returns an error text, or "" on success.
		public string Import_CSV(string Category, string CSVstring)
		{
			var rows = ReadCsv(CSVstring ?? "");
			if (rows.Count == 0 || rows[0].Count < 2) return "CSV has no header with languages";
			var header = rows[0];
			var columnToLanguage = new int[header.Count];
			for (int c = 1; c < header.Count; c++)
			{
				string name = header[c].Trim();
				if (name == "" || name == "Type" || name == "Desc") { columnToLanguage[c] = -1; continue; }
				int li = -1;
				for (int i = 0; i < mLanguages.Count; i++) if (mLanguages[i].Name == name) li = i;
				if (li < 0)
				{
					mLanguages.Add(new LanguageData { Name = name });
					li = mLanguages.Count - 1;
					foreach (var t in mTerms) System.Array.Resize(ref t.Languages, mLanguages.Count);
				}
				columnToLanguage[c] = li;
			}
			for (int r = 1; r < rows.Count; r++)
			{
				var row = rows[r];
				if (row.Count == 0 || string.IsNullOrEmpty(row[0].Trim())) continue;
				string key = string.IsNullOrEmpty(Category) ? row[0].Trim() : Category + "/" + row[0].Trim();
				var data = GetTermData(key);
				if (data == null) { data = new TermData { Term = key }; mTerms.Add(data); }
				var langs = new string[mLanguages.Count];
				for (int c = 1; c < row.Count && c < header.Count; c++)
					if (columnToLanguage[c] >= 0) langs[columnToLanguage[c]] = row[c];
				data.Languages = langs;
			}
			return "";
		}

		static List<List<string>> ReadCsv(string text)
		{
			var rows = new List<List<string>>();
			var row = new List<string>();
			var cell = new StringBuilder();
			bool quoted = false, any = false;
			for (int i = 0; i < text.Length; i++)
			{
				char ch = text[i];
				if (quoted)
				{
					if (ch == '"' && i + 1 < text.Length && text[i + 1] == '"') { cell.Append('"'); i++; }
					else if (ch == '"') quoted = false;
					else cell.Append(ch);
					continue;
				}
				if (ch == '"') { quoted = true; any = true; }
				else if (ch == ',') { row.Add(cell.ToString()); cell.Clear(); any = true; }
				else if (ch == '\r') { }
				else if (ch == '\n')
				{
					if (any || cell.Length > 0) { row.Add(cell.ToString()); rows.Add(row); }
					row = new List<string>(); cell.Clear(); any = false;
				}
				else { cell.Append(ch); any = true; }
			}
			if (any || cell.Length > 0) { row.Add(cell.ToString()); rows.Add(row); }
			return rows;
		}
	}
}
