using UnityEngine;
using Xunit;

// G1: the boot scene as the start builds it (start/BootScene.cs), run by frames through InitScene's own coroutine.
public class G1_StartTests
{
	[Fact]
	public void G1_BootFadesBuildsTheSteamPlatformShowsTheHintAndLoadsTheMenus()
	{
		InitScene init = BootScene.Build();
		tk2dSprite fade = ChainsawSingleton<FadeTransition>.Instance.GetComponent<tk2dSprite>();
		Engine.Run(1f);
		// PlatformManager.Start built the Steam platform and added its SteamManager to the manager's object.
		Assert.IsType<SteamPlatformCore>(PlatformManager.Core);
		Assert.NotNull(ChainsawSingleton<PlatformManager>.Instance.GetComponent<SteamManager>());
		Assert.Contains("Log: [PLATFORM LOGIC INIT SteamPlatformCore]", Engine.Log);
		Assert.Equal(0f, fade.color.a);
		Engine.Run(5f);
		Assert.True(init.controllerImage.activeSelf);
		// Hint up to 2.75 s, 0.75 s fade, core initialisation, 1 s, then LoadLevelAsync("StartMenus").
		Assert.True(BootScene.RunToMenus(10f));
		Assert.InRange(Time.time, 9.6f, 9.7f);
		Assert.Equal(1f, fade.color.a);
		Engine.Run(2f);
		Assert.Equal(0f, fade.color.a);
		Assert.Empty(Engine.Exceptions);
	}
}
