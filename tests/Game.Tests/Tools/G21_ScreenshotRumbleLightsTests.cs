using System;
using System.Collections.Generic;
using System.IO;
using InControl;
using System.Linq;
using AlienFXManagedWrapper;
using Steamworks;
using UnityEngine;
using Xunit;

// Job G21: the platform's screenshot request writes the flagged cameras' picture to a file, rumble drives the pad, the lights follow the leader.
public class G21_ScreenshotRumbleLightsTests : IDisposable
{
	readonly string mShots = Path.Combine(Path.GetTempPath(), "g21_" + Guid.NewGuid().ToString("N"));

	public G21_ScreenshotRumbleLightsTests()
	{
		Environment.SetEnvironmentVariable("STEAM_SCREENSHOT_DIR", mShots);
		Engine.Reset();
	}

	public void Dispose()
	{
		Engine.Reset();
		Environment.SetEnvironmentVariable("STEAM_SCREENSHOT_DIR", null);
		try { Directory.Delete(mShots, true); } catch (IOException) { }
	}

	static Camera NewCamera(string name, Color background, int depth, bool forScreenshot)
	{
		var cam = new GameObject(name).AddComponent<Camera>();
		cam.backgroundColor = background;
		cam.depth = depth;
		if (forScreenshot) cam.gameObject.AddComponent<ScreenShotCamera>().useForScreenshot = true;
		return cam;
	}

	Texture2D Picture(int number)
	{
		var picture = new Texture2D(2, 2);
		Assert.True(picture.LoadImage(File.ReadAllBytes(Path.Combine(mShots, "screenshot_000" + number + ".png"))));
		return picture;
	}

	[Fact]
	public void G21_ScreenshotRequestWritesThePictureAndRumbleDrivesThePad()
	{
		var managers = new GameObject("Managers");
		managers.AddComponent<DataManager>();
		managers.AddComponent<PlatformManager>();
		var shot = new GameObject("ScreenShot").AddComponent<ScreenShot>();
		shot.width = 64; shot.height = 36;
		NewCamera("Game", Color.red, 0, true);
		NewCamera("Hud", Color.blue, 1, false);
		var overlay = NewCamera("WhiteOverlay", Color.white, 2, true);
		overlay.gameObject.AddComponent<WhiteCameraOverlay>();
		overlay.enabled = false;
		Engine.Frame();

		// The overlay's key asks the game: the flagged cameras are drawn at the configured height (the HUD camera is not).
		DataManager.Instance.SetPlayers(new List<PlayingCharacterData> { new PlayingCharacterData { characterType = 2 } });
		SteamScreenshots.TriggerScreenshot();
		Engine.Frame();
		var picture = Picture(1);
		Assert.Equal(64, picture.width);
		Assert.Equal(36, picture.height);
		Assert.Equal(Color.red, picture.GetPixel(10, 30));
		// With the white knight playing, the white overlay is drawn over it and turned off after.
		DataManager.Instance.SetPlayers(new List<PlayingCharacterData> { new PlayingCharacterData { characterType = CharacterSelectVisuals.WHITE.SkinId - 1 } });
		SteamScreenshots.TriggerScreenshot();
		Engine.Frame();
		Assert.Equal(Color.white, Picture(2).GetPixel(10, 30));
		Assert.False(overlay.enabled);

		// A knight's death rumbles its pad for 0.2 s; a second rumble meanwhile neither stacks nor extends it.
		var pad = new InputDevice("Pad");
		var controls = new GameObject("Controls").AddComponent<GamepadControls>();
		controls.ControlsData = new GamepadData(pad);
		var rumble = new GameObject("Rumble").AddComponent<RumbleManager>();
		rumble.StartRumble(controls, 0.2f);
		Assert.Equal(1f, pad.LeftMotor);
		Engine.Run(0.1f);
		rumble.StartRumble(controls, 1f);
		Engine.Run(0.15f);
		Assert.Equal(0f, pad.LeftMotor);
		Assert.False(controls.Rumbling);
		Assert.Empty(Engine.Exceptions);
	}

	static void AllLights(Color expected)
	{
		var c = LightFXController.Colors;
		Assert.Equal(2, c.Count);
		foreach (var light in c.Values)
			Assert.Equal(new[] { (byte)(expected.r * 255), (byte)(expected.g * 255), (byte)(expected.b * 255), (byte)(expected.a * 255) }, new[] { light.red, light.green, light.blue, light.brightness });
	}

	[Fact]
	public void G21_TheLightsFollowTheLeadersColour()
	{
		MatchScene.Prepare(EGameModes.TeamDeathmatch, 2);
		LightFXController.DeviceCount = 1;
		LightFXController.LightsPerDevice = 2;
		MatchScene.Managers.AddComponent<AlienFXStarter>();
		Assert.True(MatchScene.Launch());
		AllLights(new Color(1f, 1f, 1f, 0.1f));

		// The blue knight kills the red one: its pad rumbles, the blue team leads and the lights fade to its colour.
		var blue = MatchScene.Players.Single(c => c.SkinId == 0);
		var red = MatchScene.Players.Single(c => c.SkinId == 1);
		Engine.SetKey(KeyCode.D, true);
		Assert.True(MatchScene.RunUntil(() => red.transform.position.x - blue.transform.position.x < 1f, 5f));
		Engine.SetKey(KeyCode.D, false);
		Engine.SetKey(KeyCode.Space, true); Engine.Frame();
		Engine.SetKey(KeyCode.Space, false);
		Assert.True(MatchScene.RunUntil(() => !red.IsAlive, 0.5f));
		Assert.Equal(1f, MatchScene.Pad(1).LeftMotor);
		Engine.Run(0.6f);
		AllLights(ColorUtil.GetColorFromTeamId(0));
		Assert.Equal(0f, MatchScene.Pad(1).LeftMotor);

		// Leaving the match takes the score board away: the lights dim back to white.
		LevelManager.Instance.QuitGame();
		Assert.True(MatchScene.RunUntil(() => Application.loadedLevelName == "StartMenus", 10f));
		Engine.Run(0.6f);
		AllLights(new Color(1f, 1f, 1f, 0.1f));
		Assert.Empty(Engine.Exceptions);
	}
}
