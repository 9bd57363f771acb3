using System.IO;
using KnightSquadData;
using UnityEngine;
using Xunit;

// Job G3: the options menu changes music and sound volume, vsync, resolution and camera shake, applies them and
// saves them when it is left.
public class G3_OptionsTests
{
	static OptionsData Options { get { return DataManager.Instance.OptionsData; } }

	// From the signed-in main menu (Options is the centre item) into the options menu.
	static void OpenOptions()
	{
		MenuScene.SignedIn();
		MenuScene.Press(KeyCode.Return);
		Engine.Run(1f);
		Assert.False(MainMenu.Instance.gameObject.activeSelf);
		Assert.False(OptionsMenu.Instance.Locked);
	}

	static void Next(KeyCode change) { MenuScene.Press(KeyCode.DownArrow); MenuScene.Press(change); }

	[Fact]
	public void G3_OptionsChangeApplyAndAreSavedOnLeaving()
	{
		MenuScene.Reset();
		OpenOptions();
		Assert.Equal(EGameStatus.OPTIONS_MENU, GameStatus.Current);
		Assert.IsType<MusicSliderItem>(OptionsMenu.Instance.CurrentItem);
		// A held direction moves the slider one percent of its track a frame: 30 frames.
		Engine.SetKey(KeyCode.LeftArrow, true);
		Engine.Run(0.5f);
		Engine.SetKey(KeyCode.LeftArrow, false);
		Engine.Frame();
		Assert.Equal(0.7f, Options.MusicVolume, 3);
		Assert.Equal(0.7f, AudioController.GetCategoryVolume("Music"), 3);
		Assert.Equal(0.7f, AudioController.GetCategoryVolume("MenuMusic"), 3);
		Next(KeyCode.LeftArrow);
		Assert.Equal(0.99f, Options.SoundVolume, 3);
		Assert.Equal(0.99f, AudioController.GetCategoryVolume("SFX"), 3);
		Assert.Equal(0.7f, AudioController.GetCategoryVolume("Music"), 3);
		Next(KeyCode.RightArrow);
		Assert.False(Options.VSync);
		Assert.Equal(1, QualitySettings.vSyncCount);
		// Resolution applies on confirm only, full screen.
		Next(KeyCode.RightArrow);
		Assert.Equal(1280, Screen.width);
		MenuScene.Press(KeyCode.Return);
		Assert.Equal(new[] { 1366, 768 }, new[] { Screen.width, Screen.height });
		Assert.True(Screen.fullScreen);
		Assert.Equal(1366, Options.ResolutionWidth);
		Next(KeyCode.RightArrow);
		Assert.False(Options.CameraShake);
		Assert.False(File.Exists(Path.Combine(MenuScene.Storage, "od.kss")));

		MenuScene.Press(KeyCode.Escape);
		Assert.Equal(0, QualitySettings.vSyncCount);
		var saved = OptionsData.Deserialize(File.ReadAllBytes(Path.Combine(MenuScene.Storage, "od.kss")));
		Assert.Equal(Options.ToString(), saved.ToString());
		Engine.Run(1f);
		Assert.True(MainMenu.Instance.gameObject.activeSelf);
		Assert.False(OptionsMenu.Instance.gameObject.activeSelf);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void G3_OutOfRangeVolumesComeBackOnTheTrackAndAnUnlistedScreenSizeIsKeptOnConfirm()
	{
		MenuScene.Reset();
		Directory.CreateDirectory(MenuScene.Storage);
		var stored = new OptionsData();
		stored.Default();
		stored.MusicVolume = 1.5f;
		stored.SoundVolume = -0.5f;
		File.WriteAllBytes(Path.Combine(MenuScene.Storage, "od.kss"), OptionsData.SerializeToBytes(stored));
		Screen.SetResolution(1000, 700, false);
		OpenOptions();
		Assert.Equal(1.5f, Options.MusicVolume);
		// One step from past either end lands on that end.
		MenuScene.Press(KeyCode.LeftArrow);
		Assert.Equal(1f, Options.MusicVolume, 3);
		Next(KeyCode.RightArrow);
		Assert.Equal(0f, Options.SoundVolume, 3);
		Assert.Equal(0f, AudioController.GetCategoryVolume("SFX"), 3);
		// The screen size is not offered: confirming the untouched selector keeps it, a step picks the first offer.
		MenuScene.Press(KeyCode.DownArrow);
		Next(KeyCode.Return);
		Assert.Equal(new[] { 1000, 700 }, new[] { Screen.width, Screen.height });
		Assert.Equal(1000, Options.ResolutionWidth);
		MenuScene.Press(KeyCode.RightArrow);
		MenuScene.Press(KeyCode.Return);
		Assert.Equal(new[] { 800, 600 }, new[] { Screen.width, Screen.height });
		Assert.Empty(Engine.Exceptions);
	}
}
