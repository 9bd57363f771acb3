/*
 * Steam implementation of the platform. Init adds the Steam helper components to the
 * PlatformManager object and creates the Steam service objects that the manager's static
 * properties expose, so PlatformManager.Instance must already be set.
 */
using UnityEngine;

public class SteamPlayablePlatform : AbstractPlayablePlatform
{
	public SteamPlayablePlatform()
	{
	}

	protected override void Init()
	{
		base.Init();
		GameObject gameObject = ChainsawSingleton<PlatformManager>.Instance.gameObject;
		gameObject.AddComponent<SteamManager>();
		gameObject.AddComponent<SteamLobbyManager>();
		gameObject.AddComponent<SteamScreenshotHook>();
		gameObject.AddComponent<SteamOnlineGameStarter>();
		mUsers = new SteamUserWrapper();
		mCoreCalls = new SteamPlatformCore();
		mStatsTracker = new SteamStatsTracker();
		mRichPresenceHandler = new SteamRichPresenceHandler();
		mLeaderboard = new SteamLeaderboard();
		mStorage = new SteamPlatformStorage();
		mAchievements = new SteamPlatformAchievements();
		mMarketplace = new SteamPlatformMarketplace();
	}
}
