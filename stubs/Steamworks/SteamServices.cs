// Stand-in for the Steamworks platform service (Steamworks.NET): user, friends, apps, controller, networking,
// screenshots and remote storage; plain (Steam controllers only as the host sets them). Settings: STEAM_PERSONA_NAME (default "Player"),
// STEAM_REMOTE_STORAGE_DIR (default ./steam_remote_storage), STEAM_SCREENSHOT_DIR (default ./steam_screenshots).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace Steamworks
{
	static class SteamSettings
	{
		internal static string Get(string name, string fallback)
		{
			string v = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(v) ? fallback : v;
		}
		internal static string Folder(string name, string fallback) { return Path.GetFullPath(Get(name, Path.Combine(Directory.GetCurrentDirectory(), fallback))); }
	}

	public static class SteamUser
	{
		// The one local user: account 1 of an individual account in the public universe.
		static readonly CSteamID sLocal = new CSteamID(0x0110000100000001UL);
		public static CSteamID GetSteamID() { return sLocal; }
	}

	public static class SteamFriends
	{
		static readonly Dictionary<ulong, string> sNames = new Dictionary<ulong, string>();
		static SteamFriends() { UnityEngine.Engine.Resetting += sNames.Clear; }

		public static string GetPersonaName() { return SteamSettings.Get("STEAM_PERSONA_NAME", "Player"); }
		public static string GetFriendPersonaName(CSteamID id)
		{
			string n;
			if (id == SteamUser.GetSteamID()) return GetPersonaName();
			return sNames.TryGetValue(id.m_SteamID, out n) ? n : "";
		}
		// Host API: the name other (simulated) users show.
		public static void Host_SetPersonaName(CSteamID id, string name) { sNames[id.m_SteamID] = name; }
	}

	public static class SteamApps
	{
		static readonly HashSet<uint> sInstalled = new HashSet<uint>();
		static SteamApps() { UnityEngine.Engine.Resetting += sInstalled.Clear; }

		// Not owned unless a test's own call says otherwise.
		public static bool BIsDlcInstalled(AppId_t app) { return sInstalled.Contains(app.m_AppId); }
		public static void Test_SetDlcInstalled(AppId_t app, bool installed)
		{
			if (installed) sInstalled.Add(app.m_AppId); else sInstalled.Remove(app.m_AppId);
		}
	}

	public static class SteamController
	{
		// None is connected unless the host sets a state for an index (Host_SetControllerState; null unplugs it).
		static readonly Dictionary<uint, SteamControllerState_t> sStates = new Dictionary<uint, SteamControllerState_t>();
		static SteamController() { UnityEngine.Engine.Resetting += sStates.Clear; }
		public static void Host_SetControllerState(uint controllerIndex, SteamControllerState_t? state) { if (state.HasValue) sStates[controllerIndex] = state.Value; else sStates.Remove(controllerIndex); }
		public static bool GetControllerState(uint controllerIndex, out SteamControllerState_t state) { return sStates.TryGetValue(controllerIndex, out state); }
		/// <summary>
		/// The empty body sends nothing, unlike Steamworks, where this call makes the given pad of
		/// the controller vibrate for the requested duration.
		/// </summary>
		public static void TriggerHapticPulse(uint controllerIndex, ESteamControllerPad pad, ushort durationMicroSec) { }
	}

	public static class SteamNetworking
	{
		// No other machine: a session request is simply accepted.
		public static bool AcceptP2PSessionWithUser(CSteamID remote) { return true; }
	}

	public static class SteamScreenshots
	{
		static uint sLast;
		static bool sHooked;
		static SteamScreenshots() { UnityEngine.Engine.Resetting += () => { sLast = 0; sHooked = false; }; }

		public static void HookScreenshots(bool bHook) { sHooked = bHook; }
		// The overlay's screenshot key: a game that hooks screenshots is asked for one (nothing is drawn here otherwise).
		public static void TriggerScreenshot() { if (sHooked) SteamAPI.Post(new ScreenshotRequested_t()); }

		// Writes the top-down packed RGB image as a PNG file into STEAM_SCREENSHOT_DIR.
		public static ScreenshotHandle WriteScreenshot(byte[] pubRGB, uint cubRGB, int nWidth, int nHeight)
		{
			if (pubRGB == null || nWidth <= 0 || nHeight <= 0 || cubRGB < (uint)(nWidth * nHeight * 3) || pubRGB.Length < nWidth * nHeight * 3) return new ScreenshotHandle(0);
			string dir = SteamSettings.Folder("STEAM_SCREENSHOT_DIR", "steam_screenshots");
			Directory.CreateDirectory(dir);
			string path;
			do path = Path.Combine(dir, "screenshot_" + (++sLast).ToString("D4") + ".png"); while (File.Exists(path));
			MemoryStream idat = new MemoryStream();
			using (ZLibStream z = new ZLibStream(idat, CompressionLevel.Fastest, true))
				for (int y = 0; y < nHeight; y++) { z.WriteByte(0); z.Write(pubRGB, y * nWidth * 3, nWidth * 3); }
			byte[] ihdr = new byte[13];
			BigEndian(ihdr, 0, nWidth); BigEndian(ihdr, 4, nHeight); ihdr[8] = 8; ihdr[9] = 2;
			using (FileStream f = File.Create(path))
			{
				f.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
				Chunk(f, "IHDR", ihdr); Chunk(f, "IDAT", idat.ToArray()); Chunk(f, "IEND", new byte[0]);
			}
			return new ScreenshotHandle(sLast);
		}

		static void BigEndian(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

		static void Chunk(Stream f, string type, byte[] data)
		{
			byte[] b = new byte[data.Length + 12];
			BigEndian(b, 0, data.Length);
			for (int i = 0; i < 4; i++) b[4 + i] = (byte)type[i];
			data.CopyTo(b, 8);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < b.Length - 4; i++)
			{
				crc ^= b[i];
				for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320u & (0u - (crc & 1)));
			}
			BigEndian(b, b.Length - 4, (int)~crc);
			f.Write(b);
		}
	}

	/// <summary>
	/// Files live only in the local folder chosen by STEAM_REMOTE_STORAGE_DIR. Unlike Steamworks,
	/// nothing is synced to Steam Cloud and no storage quota limits how much is written.
	/// </summary>
	public static class SteamRemoteStorage
	{
		static string PathOf(string file) { return Path.Combine(SteamSettings.Folder("STEAM_REMOTE_STORAGE_DIR", "steam_remote_storage"), file); }

		public static bool FileWrite(string file, byte[] data, int cubData)
		{
			if (string.IsNullOrEmpty(file) || data == null || cubData < 0 || cubData > data.Length) return false;
			string path = PathOf(file);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			using (FileStream f = File.Create(path)) f.Write(data, 0, cubData);
			return true;
		}

		public static int FileRead(string file, byte[] data, int cubDataToRead)
		{
			if (!FileExists(file) || data == null) return 0;
			byte[] all = File.ReadAllBytes(PathOf(file));
			int n = Math.Min(all.Length, Math.Min(cubDataToRead, data.Length));
			Array.Copy(all, data, n);
			return n;
		}

		public static bool FileExists(string file) { return !string.IsNullOrEmpty(file) && File.Exists(PathOf(file)); }
		public static int GetFileSize(string file) { return FileExists(file) ? (int)new FileInfo(PathOf(file)).Length : 0; }
		public static bool FileDelete(string file)
		{
			if (!FileExists(file)) return false;
			File.Delete(PathOf(file));
			return true;
		}
	}
}
