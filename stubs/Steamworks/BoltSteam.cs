// Stand-in for the Bolt–Steam transport glue (BoltSteamServer, BoltSteamClient, UdpKit.UdpSteamID,
// UdpKit.SteamPlatform): plain; they let BoltLauncher start on the "Steam" platform, nothing leaves this process.
using System;
using Steamworks;

public static class BoltSteamServer
{
	static int sStarting;

	static BoltSteamServer() { UnityEngine.Engine.Resetting += Shutdown; }

	// The Steam id the clients connect to; Nil until the server has started.
	public static CSteamID SteamId { get; private set; }

	// Success (or failure when SteamAPI is not initialised) is reported on the next SteamAPI.RunCallbacks.
	public static void Start(Action onStarted, Action onFailed)
	{
		int attempt = ++sStarting;
		SteamAPI.Later(() =>
		{
			if (attempt != sStarting) return;
			if (!SteamAPI.Initialized)
			{
				if (onFailed != null) onFailed();
				return;
			}
			SteamId = SteamUser.GetSteamID();
			if (onStarted != null) onStarted();
		});
	}

	public static void Update() { }

	public static void Shutdown()
	{
		sStarting++;
		SteamId = CSteamID.Nil;
	}
}

public static class BoltSteamClient
{
	public static void Start() { }
	public static void Update() { }
	public static void Shutdown() { }
}

namespace UdpKit
{
	public struct UdpSteamID
	{
		public ulong Id;
		public UdpSteamID(ulong id) { Id = id; }
		public override string ToString() { return Id.ToString(); }
	}

	public class SteamPlatform : UdpPlatform
	{
	}
}
