// The start: does the engine's part for the boot scene (BootScene), runs it by frames and prints the engine's log with
// the game time, and what the boot shows (the fade, the controller hint, the loaded scene).
using System;
using UnityEngine;

public static class Program
{
	public static int Main()
	{
		InitScene init = BootScene.Build();
		FadeTransition fade = ChainsawSingleton<FadeTransition>.Instance;
		int logged = 0;
		string shown = null;
		Action show = () =>
		{
			for (; logged < Engine.Log.Count; logged++) Console.WriteLine(Time.time.ToString("0.00") + "  " + Engine.Log[logged]);
			float a = fade.GetComponent<tk2dSprite>().color.a;
			string now = "scene " + Application.loadedLevelName + ", fade " + (a >= 1f ? "covers the screen" : a <= 0f ? "clear" : "fading")
				+ ", controller hint " + (init.controllerImage != null && init.controllerImage.activeSelf ? "shown" : "hidden");
			if (now != shown) Console.WriteLine(Time.time.ToString("0.00") + "  " + (shown = now));
		};
		show();
		bool menus = BootScene.RunToMenus(30f, 2f, show);
		Console.WriteLine(menus ? "Boot loaded " + BootScene.Menus + "; Steam initialised: " + SteamManager.Initialized + ", user " + Steamworks.SteamFriends.GetPersonaName()
			: "Boot did not reach " + BootScene.Menus);
		return menus && Engine.Exceptions.Count == 0 ? 0 : 1;
	}
}
