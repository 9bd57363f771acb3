using System.IO;
using KnightSquadData;
using UnityEngine;
using Xunit;

// Job G2: a controller signs in from the main menu, the storage blocks load from Steam remote storage into
// DataManager, and what DataManager saves reads back after the objects are made again.
public class G2_SignInAndSavedDataTests
{
	static string File(string name) { return Path.Combine(MenuScene.Storage, name); }

	[Fact]
	public void G2_KeyboardSignsInLoadsStorageAndSavedDataReadsBackAfterRestart()
	{
		MenuScene.Reset();
		MenuScene.Managers();
		MenuScene.Menus();
		Engine.Run(0.5f);
		Assert.Null(ControlsManager.Instance.FirstControl);
		MenuScene.Press(KeyCode.Return);
		// The storage popup covers the load, then the carousel tweens in.
		Assert.Equal(1, PopupSpawner.Instance.transform.childCount);
		Engine.Run(2f);
		Assert.Equal(0, PopupSpawner.Instance.transform.childCount);
		var first = ControlsManager.Instance.FirstControl;
		Assert.IsType<KeyboardControls>(first);
		Assert.Equal(Steamworks.SteamUser.GetSteamID().m_SteamID.ToString(), first.User.UID);
		Assert.Equal(EGameStatus.MAIN_MENU, GameStatus.Current);
		Assert.True(MainMenu.Instance.CanMove && !MainMenu.Instance.Locked);
		MenuScene.Press(KeyCode.UpArrow);
		Assert.IsType<MultiplayerVersusItem>(MainMenu.Instance.CurrentItem);
		Assert.True(PlatformManager.Storage.Loaded);
		// First start: the generic block is written with the flag cleared; the rest start fresh.
		Assert.True(System.IO.File.Exists(File("sgm.kss")));
		Assert.False(DataManager.Instance.SaveData.FirstStart);
		Assert.True(DataManager.Instance.OptionsData.VSync);
		Assert.Null(DataManager.Instance.GetHighScoreForMap("Permadeath1"));

		var data = DataManager.Instance;
		data.OptionsData.MusicVolume = 0.25f; data.OptionsData.VSync = false;
		data.OptionsData.ResolutionWidth = 1024; data.OptionsData.ResolutionHeight = 768;
		data.SaveOptionsData();
		var score = new ChallengeHighScores.ChallengeScore("Permadeath1");
		score.SetData("Waves", 12);
		data.AddChallengeHighScore(score);
		data.SaveHighScores();
		data.SaveData.AddCompletedChallenge("Permadeath1");
		data.SaveGameData();
		Assert.Empty(Engine.Exceptions);

		MenuScene.Reset(MenuScene.Storage);
		MenuScene.SignedIn();
		data = DataManager.Instance;
		Assert.Equal("[OPTIONS DATA (CameraShake = True, ResolutionWidth = 1024, ResolutionHeight = 768, SoundVolume = 1, MusicVolume = 0.25, VSync = False)]", data.OptionsData.ToString());
		Assert.Equal(12f, data.GetHighScoreForMap("Permadeath1").GetDataForDataName("Waves").Score);
		Assert.True(data.SaveData.ChallengeWasCompleted("Permadeath1"));
		// The loaded options are applied.
		Assert.Equal(0, QualitySettings.vSyncCount);
		Assert.Equal(0.25f, AudioController.GetCategoryVolume("MenuMusic"));
		Assert.Equal(1f, AudioController.GetCategoryVolume("SFX"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void G2_CancelSignsTheFirstControlOutRollsItsUnlocksBackAndTheNextPressSignsInAgain()
	{
		MenuScene.Reset();
		Steamworks.SteamUserStats.SetStat(ETrackedStat.DarkKnightsKilled.name, 1);
		MenuScene.SignedIn();
		Assert.True(DataManager.Instance.SkinIsUnlocked(8));
		Assert.Contains(1, DataManager.Instance.SaveData.UnlockIds);
		var keyboard = ControlsManager.Instance.FirstControl;

		MenuScene.Press(KeyCode.Escape);
		Assert.Null(ControlsManager.Instance.FirstControl);
		Assert.Null(keyboard.User);
		Assert.False(DataManager.Instance.SkinIsUnlocked(8));
		Assert.Null(DataManager.Instance.SaveData);
		Assert.False(PlatformManager.Storage.Loaded);
		Assert.Equal(EGameStatus.SPLASH_SCREEN, GameStatus.Current);
		Engine.Run(1f);

		MenuScene.Press(KeyCode.Space);
		Engine.Run(2f);
		Assert.Same(keyboard, ControlsManager.Instance.FirstControl);
		Assert.True(DataManager.Instance.SkinIsUnlocked(8));
		Assert.False(MainMenu.Instance.Locked);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void G2_MissingOrEmptyStorageBlocksLoadAsFreshData()
	{
		MenuScene.Reset();
		Directory.CreateDirectory(MenuScene.Storage);
		var generic = new GenericGameData();
		generic.AddUnlock(2);
		System.IO.File.WriteAllBytes(File("sgm.kss"), GenericGameData.SerializeToBytes(generic));
		System.IO.File.WriteAllBytes(File("hs.kss"), new byte[0]);
		QualitySettings.vSyncCount = 0;
		MenuScene.SignedIn();
		var data = DataManager.Instance;
		Assert.True(PlatformManager.Storage.Loaded);
		// No options block: defaults, applied.
		Assert.Equal(1, QualitySettings.vSyncCount);
		Assert.Equal(1f, data.OptionsData.MusicVolume);
		Assert.Equal(-1, data.OptionsData.ResolutionWidth);
		// An empty high-score block holds no scores; one can be added and saved.
		Assert.Null(data.GetHighScoreForMap("Permadeath1"));
		data.AddChallengeHighScore(new ChallengeHighScores.ChallengeScore("Permadeath1"));
		data.SaveHighScores();
		Assert.NotEmpty(System.IO.File.ReadAllBytes(File("hs.kss")));
		// A saved generic block is not a first start: it is not written again.
		Assert.Equal(new[] { 2 }, data.SaveData.UnlockIds);
		Assert.False(System.IO.File.Exists(File("od.kss")));
		Assert.Empty(Engine.Exceptions);
	}
}
