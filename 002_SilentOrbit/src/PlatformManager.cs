/*
 * Singleton that creates the Steam platform object in Start and exposes that object's services as
 * static properties. Every property dereferences Instance and mPlatform, so the properties can be
 * used only after this component has awoken and its Start has run; before then they throw.
 */
using UnityEngine;

public class PlatformManager : ChainsawSingleton<PlatformManager>
{
	private AbstractPlayablePlatform mPlatform;

	public static AbstractPlayablePlatform Platform
	{
		get
		{
			return Instance.mPlatform;
		}
	}

	public static AbstractLeaderboard Leaderboard
	{
		get
		{
			return Instance.mPlatform.Leaderboard;
		}
	}

	public static AbstractPlatformUserWrapper Users
	{
		get
		{
			return Instance.mPlatform.UserWrapper;
		}
	}

	public static AbstractRichPresenceHandler RichPresence
	{
		get
		{
			return Instance.mPlatform.RichPresenceHandler;
		}
	}

	public static AbstractPlatformStatsTracker StatsTracker
	{
		get
		{
			return Instance.mPlatform.StatsTracker;
		}
	}

	public static AbstractPlatformCore Core
	{
		get
		{
			return Instance.mPlatform.Core;
		}
	}

	public static AbstractPlatformStorage Storage
	{
		get
		{
			return Instance.mPlatform.Storage;
		}
	}

	public static AbstractPlatformAchievements Achievements
	{
		get
		{
			return Instance.mPlatform.Achievements;
		}
	}

	public static AbstractOnlineStarter OnlineStarter
	{
		get
		{
			return Instance.mPlatform.OnlineStarter;
		}
	}

	public static AbstractPlatformMarketplace Market
	{
		get
		{
			return Instance.mPlatform.Market;
		}
	}

	private void Start()
	{
		Logger.ConfigureAllLogging();
		// Awake has already set Instance by this point, which SteamPlayablePlatform.Init needs
		// because it adds components to this singleton's GameObject.
		mPlatform = new SteamPlayablePlatform();
	}

	private void Update()
	{
	}
}
