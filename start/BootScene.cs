// The engine's part of the boot: the scenes in the build ("InitScene" first, then "StartMenus") and the objects the boot
// scene holds, as the engine loads them. Art is left out: transitionCam and controllerImage are blank placeholders.
using System;
using UnityEngine;

public static class BootScene
{
	public const string Menus = "StartMenus";

	// Resets the engine, loads the boot scene and returns its InitScene. The managers and the InitScene object are kept
	// across loads (the game's DontDestroyOnLoad), so InitScene can lift the fade once the menus are up.
	public static InitScene Build()
	{
		InitScene init = null;
		Engine.Reset();
		Engine.RegisterScene("InitScene", () =>
		{
			new GameObject("FadeTransition", typeof(MeshRenderer), typeof(tk2dSprite), typeof(FadeTransition), typeof(DontDestroyOnLoad));
			new GameObject("PlatformManager", typeof(PlatformManager), typeof(DontDestroyOnLoad));
			GameObject hint = new GameObject("ControllerImage");
			hint.SetActive(false);
			init = new GameObject("InitScene", typeof(DontDestroyOnLoad)).AddComponent<InitScene>();
			init.transitionCam = Engine.NewPrefab("TransitionCam", typeof(Camera));
			init.controllerImage = hint;
		});
		Engine.RegisterScene(Menus, null);
		Engine.LoadLevelNow("InitScene");
		return init;
	}

	// Runs 60 frames a second until the menus scene is loaded (at most maxSeconds), then `after` seconds more.
	public static bool RunToMenus(float maxSeconds, float after = 0f, Action eachFrame = null)
	{
		for (int i = 0; i < maxSeconds * 60 && Application.loadedLevelName != Menus; i++) { Engine.Frame(); eachFrame?.Invoke(); }
		bool menus = Application.loadedLevelName == Menus;
		for (int i = 0; menus && i < after * 60; i++) { Engine.Frame(); eachFrame?.Invoke(); }
		return menus;
	}
}
