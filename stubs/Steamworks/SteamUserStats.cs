// Stand-in for the Steamworks platform service (Steamworks.NET): stats, achievements and leaderboards kept in
// memory; results arrive as call results on the next SteamAPI.RunCallbacks.
using System;
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamUserStats
	{
		sealed class Entry { public CSteamID User; public int Score; public int[] Details; }
		sealed class Board { public string Name; public ELeaderboardSortMethod Sort; public readonly List<Entry> Entries = new List<Entry>(); }

		static readonly Dictionary<string, int> sInts = new Dictionary<string, int>();
		static readonly Dictionary<string, float> sFloats = new Dictionary<string, float>();
		static readonly HashSet<string> sAchievements = new HashSet<string>();
		static readonly List<Board> sBoards = new List<Board>();
		static readonly Dictionary<ulong, (LeaderboardEntry_t[] Rows, int[][] Details)> sDownloads = new Dictionary<ulong, (LeaderboardEntry_t[], int[][])>();
		static ulong sLastDownload;

		static SteamUserStats()
		{
			UnityEngine.Engine.Resetting += () =>
			{
				sInts.Clear(); sFloats.Clear(); sAchievements.Clear(); sBoards.Clear();
				sDownloads.Clear(); sLastDownload = 0;
			};
		}

		public static SteamAPICall_t RequestUserStats(CSteamID user)
		{
			return SteamAPI.Call(new UserStatsReceived_t { m_eResult = EResult.k_EResultOK, m_steamIDUser = user });
		}

		/// <summary>
		/// A name never set gives false here. The real GetStat gives true, with the stored or
		/// default value, for any stat defined for the app once stats have been received.
		/// </summary>
		public static bool GetStat(string name, out int data) { return sInts.TryGetValue(name ?? "", out data); }
		public static bool GetStat(string name, out float data) { return sFloats.TryGetValue(name ?? "", out data); }
		public static bool SetStat(string name, int data) { if (name == null) return false; sInts[name] = data; return true; }
		public static bool SetStat(string name, float data) { if (name == null) return false; sFloats[name] = data; return true; }
		/// <summary>
		/// Nothing is uploaded here and no UserStatsStored_t callback is posted, unlike the real
		/// StoreStats.
		/// </summary>
		public static bool StoreStats() { return true; }
		/// <summary>
		/// Any non-null name is accepted here; the real SetAchievement fails for names not defined
		/// for the app.
		/// </summary>
		public static bool SetAchievement(string name) { if (name == null) return false; sAchievements.Add(name); return true; }
		public static bool GetAchievement(string name, out bool achieved) { achieved = name != null && sAchievements.Contains(name); return name != null; }
		public static bool ResetAllStats(bool achievementsToo)
		{
			sInts.Clear(); sFloats.Clear();
			if (achievementsToo) sAchievements.Clear();
			return true;
		}

		static Board BoardOf(SteamLeaderboard_t h)
		{
			ulong i = h.m_SteamLeaderboard;
			return i >= 1 && i <= (ulong)sBoards.Count ? sBoards[(int)i - 1] : null;
		}

		static Board FindOrCreate(string name, ELeaderboardSortMethod sort, out SteamLeaderboard_t handle)
		{
			int i = sBoards.FindIndex(b => b.Name == name);
			if (i < 0) { sBoards.Add(new Board { Name = name, Sort = sort }); i = sBoards.Count - 1; }
			handle = new SteamLeaderboard_t((ulong)i + 1);
			return sBoards[i];
		}

		static int RankOf(Board b, CSteamID user) { return b.Entries.FindIndex(e => e.User == user) + 1; }
		static bool Better(Board b, int score, int than) { return b.Sort == ELeaderboardSortMethod.k_ELeaderboardSortMethodAscending ? score < than : score > than; }

		// Keeps the board sorted; an equal score ranks after those already there.
		static bool Submit(Board b, CSteamID user, int score, int[] details, int cDetails, bool force)
		{
			Entry old = b.Entries.Find(e => e.User == user);
			if (old != null && !force && !Better(b, score, old.Score)) return false;
			if (old != null) b.Entries.Remove(old);
			int n = details == null ? 0 : Math.Max(0, Math.Min(Math.Min(cDetails, details.Length), 64));
			Entry entry = new Entry { User = user, Score = score, Details = new int[n] };
			if (n > 0) Array.Copy(details, entry.Details, n);
			int at = 0;
			while (at < b.Entries.Count && !Better(b, score, b.Entries[at].Score)) at++;
			b.Entries.Insert(at, entry);
			return true;
		}

		/// <summary>
		/// The display type is ignored here, while the real call records it on a newly created
		/// board. An empty or null name yields handle 0 and "not found".
		/// </summary>
		public static SteamAPICall_t FindOrCreateLeaderboard(string name, ELeaderboardSortMethod sort, ELeaderboardDisplayType display)
		{
			SteamLeaderboard_t h = new SteamLeaderboard_t();
			if (!string.IsNullOrEmpty(name)) FindOrCreate(name, sort, out h);
			return SteamAPI.Call(new LeaderboardFindResult_t { m_hSteamLeaderboard = h, m_bLeaderboardFound = (byte)(h.m_SteamLeaderboard != 0 ? 1 : 0) });
		}

		public static int GetLeaderboardEntryCount(SteamLeaderboard_t h) { Board b = BoardOf(h); return b == null ? 0 : b.Entries.Count; }

		public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t h, ELeaderboardUploadScoreMethod method, int score, int[] details, int cDetails)
		{
			Board b = BoardOf(h);
			if (b == null) return SteamAPI.Call(new LeaderboardScoreUploaded_t { m_hSteamLeaderboard = h });
			CSteamID me = SteamUser.GetSteamID();
			bool changed = Submit(b, me, score, details, cDetails, method == ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodForceUpdate);
			return SteamAPI.Call(new LeaderboardScoreUploaded_t
			{
				m_bSuccess = 1, m_hSteamLeaderboard = h, m_bScoreChanged = (byte)(changed ? 1 : 0), m_nGlobalRankNew = RankOf(b, me)
			});
		}

		// Global: ranks start..end (1-based). Around user: offsets from the user's rank, shifted to stay on the board.
		public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t h, ELeaderboardDataRequest request, int start, int end)
		{
			Board b = BoardOf(h);
			int count = b == null ? 0 : b.Entries.Count;
			if (b != null && request == ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser)
			{
				int rank = RankOf(b, SteamUser.GetSteamID());
				if (rank == 0) { start = 1; end = 0; }
				else
				{
					start += rank; end += rank;
					if (start < 1) { end += 1 - start; start = 1; }
					if (end > count) { start -= end - count; end = count; }
				}
			}
			start = Math.Max(start, 1);
			end = Math.Min(end, count);
			int n = Math.Max(0, end - start + 1);
			LeaderboardEntry_t[] rows = new LeaderboardEntry_t[n];
			int[][] details = new int[n][];
			for (int i = 0; i < n; i++)
			{
				Entry e = b.Entries[start - 1 + i];
				rows[i] = new LeaderboardEntry_t { m_steamIDUser = e.User, m_nGlobalRank = start + i, m_nScore = e.Score, m_cDetails = e.Details.Length };
				details[i] = e.Details;
			}
			ulong id = ++sLastDownload;
			sDownloads[id] = (rows, details);
			return SteamAPI.Call(new LeaderboardScoresDownloaded_t { m_hSteamLeaderboard = h, m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t(id), m_cEntryCount = n });
		}

		public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t entries, int index, out LeaderboardEntry_t entry, int[] details, int cDetailsMax)
		{
			entry = new LeaderboardEntry_t();
			(LeaderboardEntry_t[] Rows, int[][] Details) got;
			if (!sDownloads.TryGetValue(entries.m_SteamLeaderboardEntries, out got) || index < 0 || index >= got.Rows.Length) return false;
			entry = got.Rows[index];
			int[] d = got.Details[index];
			int n = details == null ? 0 : Math.Max(0, Math.Min(d.Length, Math.Min(cDetailsMax, details.Length)));
			Array.Copy(d, details ?? d, n);
			return true;
		}

		// Host API: another (simulated) user's score on a board (created descending if absent); replaces that user's entry.
		public static void Host_SetLeaderboardScore(string name, CSteamID user, int score, int[] details = null)
		{
			SteamLeaderboard_t h;
			Submit(FindOrCreate(name, ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending, out h), user, score, details, details == null ? 0 : details.Length, true);
		}
	}
}
