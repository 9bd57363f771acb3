// Stand-in for the I2 Localization library (I2.Loc): real language switching over the registered LanguageSources.
// When no source is registered, one is built from the game's language CSV: the file named by the environment
// variable I2_LANGUAGES_CSV, else I2Languages.csv (or Languages/I2Languages.csv) next to the assembly, else
// 002_SilentOrbit/Languages/I2Languages.csv found upward from the assembly or the working directory.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		public delegate void OnLocalizeCallback();
		public static event OnLocalizeCallback OnLocalizeEvent;

		// Returned by GetTermTranslation for a term that no source has.
		public const string MissingTerm = "BAD KEY";

		static readonly List<LanguageSource> mSources = new List<LanguageSource>();
		static string mCurrentLanguage;
		static bool mDefaultTried;

		static LocalizationManager() { Engine.Resetting += Reset; }

		public static void Reset()
		{
			mSources.Clear();
			mCurrentLanguage = null;
			mDefaultTried = false;
			OnLocalizeEvent = null;
		}

		public static List<LanguageSource> Sources
		{
			get
			{
				mSources.RemoveAll(s => s == null);
				if (mSources.Count == 0 && !mDefaultTried) { mDefaultTried = true; LoadDefaultSource(); }
				return mSources;
			}
		}

		public static void AddSource(LanguageSource source)
		{
			if (source != null && !mSources.Contains(source)) mSources.Add(source);
		}

		public static void RemoveSource(LanguageSource source) { mSources.Remove(source); }

		public static string DefaultCsvPath()
		{
			string env = Environment.GetEnvironmentVariable("I2_LANGUAGES_CSV");
			if (!string.IsNullOrEmpty(env)) return env;
			string baseDir = AppContext.BaseDirectory;
			foreach (var p in new[] { Path.Combine(baseDir, "I2Languages.csv"), Path.Combine(baseDir, "Languages", "I2Languages.csv") })
				if (File.Exists(p)) return p;
			foreach (var start in new[] { baseDir, Directory.GetCurrentDirectory() })
				for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
				{
					string p = Path.Combine(d.FullName, "002_SilentOrbit", "Languages", "I2Languages.csv");
					if (File.Exists(p)) return p;
				}
			return null;
		}

		static void LoadDefaultSource()
		{
			string path = DefaultCsvPath();
			if (path == null || !File.Exists(path)) { Debug.LogWarning("I2 Loc: no language CSV found"); return; }
			var go = new GameObject("I2Languages");
			UnityEngine.Object.DontDestroyOnLoad(go);
			var source = go.AddComponent<LanguageSource>();
			source.Import_CSV(null, File.ReadAllText(path));
			AddSource(source);
		}

		public static string CurrentLanguage
		{
			get
			{
				if (mCurrentLanguage == null || GetSupportedLanguage(mCurrentLanguage) == null)
				{
					var all = GetAllLanguages();
					mCurrentLanguage = all.Count > 0 ? all[0] : null;
				}
				return mCurrentLanguage;
			}
			// A name that no source has is ignored; a name with a region no source has picks the language without it.
			set
			{
				string lang = GetSupportedLanguage(value);
				if (lang == null || lang == mCurrentLanguage) return;
				mCurrentLanguage = lang;
				LocalizeAll();
			}
		}

		public static void LocalizeAll()
		{
			OnLocalizeEvent?.Invoke();
		}

		public static string GetSupportedLanguage(string language)
		{
			foreach (var discardRegion in new[] { false, true })
				foreach (var s in Sources)
				{
					int i = s.GetLanguageIndex(language, discardRegion);
					if (i >= 0) return s.mLanguages[i].Name;
				}
			return null;
		}

		public static List<string> GetAllLanguages()
		{
			var list = new List<string>();
			foreach (var s in Sources)
				foreach (var l in s.GetLanguages())
					if (!list.Contains(l)) list.Add(l);
			return list;
		}

		public static bool HasLanguage(string Language, bool AllowDiscartingRegion = true)
		{
			foreach (var s in Sources)
				if (s.GetLanguageIndex(Language, AllowDiscartingRegion) >= 0) return true;
			return false;
		}

		public static bool TryGetTermTranslation(string Term, out string Translation)
		{
			string lang = CurrentLanguage;
			foreach (var s in Sources)
				if (s.TryGetTermTranslation(Term, lang, out Translation)) return true;
			Translation = null;
			return false;
		}

		public static string GetTermTranslation(string Term, bool FixForRTL = true)
		{
			string t;
			return TryGetTermTranslation(Term, out t) ? t : MissingTerm;
		}
	}
}
