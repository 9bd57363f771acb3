using System;
using Steamworks;
using UnityEngine;
using Xunit;

// G15: tracked stats reach Steam through StatsTracker and the platform stats tracker; the registered stat unlocks
// (dark, assassin, crystal knights) apply past their thresholds and roll back when the first controller signs out.
public class G15_StatsUnlocksTests
{
	static AbstractControls SignedInWithTracker()
	{
		MenuScene.Reset();
		MenuScene.SignedIn();
		new GameObject("StatsTracker", typeof(StatsTracker));
		var unlock = new GameObject("KnightUnlockMenu");
		unlock.AddComponent<MovieClipBehaviour>().symbolName = "KnightUnlock";
		unlock.AddComponent<KnightUnlockMenu>();
		Engine.Frame();
		return ControlsManager.Instance.FirstControl;
	}

	static int Stat(string name) { int v; SteamUserStats.GetStat(name, out v); return v; }

	[Fact]
	public void G15_TrackedStatsUnlockKnightsAndRollBackWhenTheFirstControllerSignsOut()
	{
		AbstractControls first = SignedInWithTracker();
		Assert.NotNull(first.User);
		// What a match reports for the local player, then the stats screen's flush and the menus' unlock check.
		StatsTracker.Instance.UpdateStateWithPlayer(first, ETrackedStat.Kill, 600);
		StatsTracker.Instance.UpdateStateWithPlayer(first, ETrackedStat.Kill, 400);
		StatsTracker.Instance.UpdateStateWithPlayer(first, ETrackedStat.DarkKnightsKilled, 2);
		StatsTracker.Instance.UpdateStateWithPlayer(first, ETrackedStat.CrystalDestroyed, 20);
		StatsTracker.Instance.UpdateStateWithPlayer(first, ETrackedStat.UnicornPicked, 3);
		PlatformManager.StatsTracker.FlushStats();
		Assert.Equal(1000, Stat("Kill"));
		Assert.Equal(2, Stat("DarkKnightsKilled"));
		PlatformManager.StatsTracker.CheckForUnlocks(first.User);
		Assert.True(DataManager.Instance.SkinIsUnlocked(8) && DataManager.Instance.SkinIsUnlocked(9) && DataManager.Instance.SkinIsUnlocked(11));
		Assert.Equal(new[] { 9, 10, 12 }, KnightUnlockMenu.Instance.unlockedKnights);
		Assert.Equal(new[] { 1, 2, 3 }, DataManager.Instance.SaveData.UnlockIds);
		// The rainbow knight (a unicorn picked) is not registered and the DLC is not owned: its skins stay locked.
		Assert.False(DataManager.Instance.SkinIsUnlocked(10) || DataManager.Instance.SkinIsUnlocked(12) || DataManager.Instance.SkinIsUnlocked(13));
		// Escape on the main menu signs the first controller out: the unlocks are rolled back.
		MenuScene.Press(KeyCode.Escape);
		Assert.Null(ControlsManager.Instance.FirstControl);
		Assert.False(DataManager.Instance.SkinIsUnlocked(8) || DataManager.Instance.SkinIsUnlocked(9) || DataManager.Instance.SkinIsUnlocked(11));
		Assert.True(DataManager.Instance.SkinIsUnlocked(7));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void G15_StatsBelowTheirThresholdsUnlockNothingAndTheDlcUnlocksOnlyOnceTheTestMakesItOwned()
	{
		AbstractControls first = SignedInWithTracker();
		StatsTracker.Instance.UpdateStateWithPlayer(first, ETrackedStat.Kill, 999);
		StatsTracker.Instance.UpdateStateWithPlayer(first, ETrackedStat.CrystalDestroyed, 19);
		PlatformManager.StatsTracker.FlushStats();
		PlatformManager.StatsTracker.CheckForUnlocks(first.User);
		Assert.False(DataManager.Instance.SkinIsUnlocked(8) || DataManager.Instance.SkinIsUnlocked(9) || DataManager.Instance.SkinIsUnlocked(11));
		Assert.Empty(KnightUnlockMenu.Instance.unlockedKnights);
		// The DLC check asks Steam each time: not owned, then owned by the test's own call.
		Assert.False(DataManager.Instance.IsGameModeUnlocked(EGameModes.JailBreak, false));
		SteamApps.Test_SetDlcInstalled(new AppId_t(0), true);
		PlatformManager.StatsTracker.CheckForUnlocks(first.User);
		Assert.True(DataManager.Instance.SkinIsUnlocked(10) && DataManager.Instance.SkinIsUnlocked(12) && DataManager.Instance.SkinIsUnlocked(13));
		Assert.True(DataManager.Instance.IsGameModeUnlocked(EGameModes.SoulHunter, true));
		Assert.Contains(4, DataManager.Instance.SaveData.UnlockIds);
		MenuScene.Press(KeyCode.Escape);
		Assert.False(DataManager.Instance.SkinIsUnlocked(10) || DataManager.Instance.SkinIsUnlocked(12) || DataManager.Instance.SkinIsUnlocked(13));
		Assert.Empty(Engine.Exceptions);
	}
}
