using System;
using System.Collections;
using System.IO;
using System.Reflection;
using InControl;
using UnityEngine;

// The menu scene as the engine would find it: the persistent managers the boot makes (platform, data, controls,
// popups, fade, notifications, fonts), then the "StartMenus" objects (camera with the Transition, controls bar,
// cursor, main menu carousel, options, credits). Art is blank: placeholder clips, sprites and text meshes.
public static class MenuScene
{
	public static string Storage;

	// Engine.Reset plus the game's own static state; Steam remote storage in a new folder (the previous one is removed),
	// or in the given one (a restart keeps the files).
	public static void Reset(string storage = null)
	{
		Engine.Reset();
		if (storage == null && Storage != null && Directory.Exists(Storage)) Directory.Delete(Storage, true);
		Storage = storage ?? Path.Combine(Path.GetTempPath(), "menus-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("STEAM_REMOTE_STORAGE_DIR", Storage);
		((IDictionary)Static(typeof(GlobalEvents), "mListeners")).Clear();
		SetStatic(typeof(MainMenu), "mVeryFirstOpening", true);
		SetStatic(typeof(BaseTransitioningMenu), "mCurrentActiveMenu", null);
		SetStatic(typeof(BaseTransitioningMenu), "mLastActiveMenu", null);
		SetStatic(typeof(GameStatus), "mCurrentGameStatus", EGameStatus.SPLASH_SCREEN);
		foreach (var c in new[] { "Music", "MenuMusic", "SFX" }) AudioController.AddCategory(c);
		MovieClipPlaceholders();
		Popups();
	}

	static object Static(Type t, string name) { return t.GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null); }
	static void SetStatic(Type t, string name, object v) { t.GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, v); }

	static void MovieClipPlaceholders()
	{
		MovieClip("Transition", "hidden@1!", "in@2", "idle@10!", "out@11", "end@20!");
		MovieClip("MainMenu", "intro@1", "showTitle@5", "end@30!");
	}
	static void MovieClip(string symbol, params string[] labels) { pumpkin.display.MovieClip.RegisterPlaceholder("menus.swf:" + symbol, labels); }

	public static GameObject Go(string name, Transform parent, params Type[] components)
	{
		var g = new GameObject(name);
		if (parent != null) g.transform.SetParent(parent, false);
		foreach (var t in components) g.AddComponent(t);
		return g;
	}
	static tk2dTextMesh Text(string name, Transform parent) { return Go(name, parent, typeof(tk2dTextMesh)).GetComponent<tk2dTextMesh>(); }
	static void Clip(Animation a, string name, float length) { a.AddClip(new AnimationClip { name = name, length = length }, name); }
	static Animation Arrow(string name, Transform parent)
	{
		var a = Go("Anim", Go(name, parent).transform, typeof(Animation)).GetComponent<Animation>();
		Clip(a, "SteelArrowMove", 0.2f); Clip(a, "SteelArrowSelect", 0.2f);
		return a;
	}

	// Persistent objects made by the boot, started by one frame; the fade is left hidden as the boot ends it.
	public static void Managers()
	{
		var m = Go("Managers", null);
		m.SetActive(false);
		Fonts f = m.AddComponent<Fonts>();
		f.standardFont = Go("StandardFont", m.transform, typeof(tk2dFontData)).GetComponent<tk2dFontData>();
		f.goldenFont = Go("GoldenFont", m.transform, typeof(tk2dFontData)).GetComponent<tk2dFontData>();
		foreach (var t in new[] { typeof(DontDestroyOnLoad), typeof(ChainsawCoroutines), typeof(InControlWrapper), typeof(PlatformManager),
			typeof(DataManager), typeof(ControlsManager), typeof(MenuNavigator), typeof(AudioController) }) m.AddComponent(t);
		Go("PopupSpawner", m.transform, typeof(PopupSpawner));
		Go("Fade", m.transform, typeof(tk2dSprite), typeof(FadeTransition));
		var n = Go("Notifications", m.transform);
		for (int i = 0; i < 2; i++) Text("Text", Go("Notification" + i, n.transform).transform).transform.parent.gameObject.AddComponent<KSNotification>();
		n.AddComponent<KSNotificationManager>();
		m.SetActive(true);
		Engine.Frame();
		FadeTransition.Instance.ForceHide();
	}

	// Popup prefabs under the resource paths EPopupTypes names.
	static void Popups()
	{
		Popup<ErrorPopup>("UI/Popup/ErrorPopup");
		Popup<WaitingPopup>("UI/Popup/WaitingPopup");
		Popup<CancelableWaitingPopup>("UI/Popup/CancelableWaitingPopup");
		Popup<ConfirmationPopup>("UI/Popup/ConfirmationPopup", "Option1", "Option2");
	}
	static void Popup<T>(string path, params string[] texts) where T : AbstractPopup
	{
		var p = Go(typeof(T).Name, null);
		p.SetActive(false);
		var tx = Go("Texts", p.transform).transform;
		Text("Title", tx); Text("Text", tx);
		foreach (var t in texts) Text(t, tx);
		Go("BG", p.transform, typeof(tk2dSprite)); Go("BlackBG", p.transform, typeof(tk2dSprite)); Go("Popup", p.transform);
		var b = Go("Button", p.transform);
		Go("Sprite", b.transform, typeof(tk2dSprite)); Text("Text", b.transform);
		p.AddComponent<T>();
		Engine.RegisterResource(path, p);
		p.SetActive(true);
	}

	public static MainMenu Main;
	public static OptionsMenu Options;
	public static CreditsMenu Credits;
	public static MouseNavigator Up, Down;

	// The "StartMenus" scene: built inactive, then woken in hierarchy order and started by one frame.
	public static void Menus()
	{
		BuildMenus(true);
		Engine.Frame();
	}

	// The scene's objects without the frame (usable as a scene builder); transition: false when a persistent Transition
	// already exists (MatchScene keeps it on InitScene's camera across the match).
	public static void BuildMenus(bool transition)
	{
		var cam = Go("Main Camera", null, typeof(Camera));
		cam.tag = "MainCamera";
		cam.GetComponent<Camera>().orthographic = true;
		cam.transform.position = new Vector3(0, 0, -10);
		if (transition)
		{
			var tr = Go("Transition", cam.transform, typeof(MovieClipBehaviour));
			tr.GetComponent<MovieClipBehaviour>().swf = "menus.swf"; tr.GetComponent<MovieClipBehaviour>().symbolName = "Transition";
			tr.AddComponent<Transition>();
		}
		Go("Cursor", null, typeof(KSCursor));
		var cv = Go("ControlsVisual", null);
		cv.SetActive(false);
		foreach (var n in new[] { "Cancel", "Confirm", "Refresh", "CreateLobby" }) { var g = Go(n, cv.transform); Text("Text", g.transform); Go("Sprite", g.transform, typeof(tk2dSprite)); }
		cv.AddComponent<ControlsVisual>();
		cv.SetActive(true);

		var mm = Go("MainMenu", null);
		mm.SetActive(false);
		var clip = mm.AddComponent<MovieClipBehaviour>(); clip.swf = "menus.swf"; clip.symbolName = "MainMenu";
		foreach (var n in new[] { "NameTag", "AdditionalContent" }) Text("Text", Go("Content", Go(n, mm.transform, typeof(SlidingNameTag)).transform).transform);
		Go("PressToStart", mm.transform);
		var slots = Go("Slots", mm.transform, typeof(Animation));
		Clip(slots.GetComponent<Animation>(), "MainMenuUp2", 0.25f); Clip(slots.GetComponent<Animation>(), "MainMenuDown", 0.25f);
		for (int i = 0; i < 3; i++) { var s = Go("Slot" + i, slots.transform); s.transform.localPosition = new Vector3(4 * i - 4, 0, 0); Go("TextMesh", s.transform); }
		var items = new[] { typeof(MultiplayerVersusItem), typeof(OptionsItem), typeof(CreditsItem), typeof(QuitItem) };
		for (int i = 0; i < items.Length; i++)
		{
			var it = Go(items[i].Name, mm.transform, typeof(BoxCollider));
			Text("Text", it.transform);
			((AbstractMenuItem)it.AddComponent(items[i])).orderIndex = i;
		}
		Up = Nav("Up", mm.transform, 3, -1); Down = Nav("Down", mm.transform, -3, 1);
		Main = mm.AddComponent<MainMenu>();

		var om = Go("OptionsMenu", null);
		om.SetActive(false);
		Options = om.AddComponent<OptionsMenu>();
		Slider<MusicSliderItem>(om.transform, 0, 2);
		Slider<SoundSliderItem>(om.transform, 1, 1);
		Selector<VSyncOptionMenuItem>(om.transform, 2);
		Selector<ResolutionSelector>(om.transform, 3);
		Selector<CameraShakeSelector>(om.transform, 4);

		var cr = Go("CreditsMenu", null);
		cr.SetActive(false);
		Go("MovingText", cr.transform);
		Credits = cr.AddComponent<CreditsMenu>();
		Credits.textStartPos = -10; Credits.textEndPos = 20;
		Go("MenuInitFlag", null, typeof(MenuInitFlag));

		foreach (var g in new[] { mm, om, cr }) g.SetActive(true);
	}

	static MouseNavigator Nav(string name, Transform parent, float y, int side)
	{
		var g = Go(name, parent, typeof(BoxCollider));
		g.transform.position = new Vector3(0, y, 0);
		var n = g.AddComponent<MouseNavigator>();
		n.moveSide = side;
		return n;
	}

	static void Title(AbstractMenuItem item, Transform t)
	{
		item.GetType().GetField("title").SetValue(item, Text("Title", t));
	}

	static void Slider<T>(Transform menu, int order, float y) where T : SliderMenuItem
	{
		var g = Go(typeof(T).Name, menu, typeof(BoxCollider));
		g.transform.localPosition = new Vector3(0, y, 0);
		Text("Text", g.transform);
		Go("Min", g.transform).transform.localPosition = new Vector3(-5, 0, 0);
		Go("Max", g.transform).transform.localPosition = new Vector3(5, 0, 0);
		Go("Dot", g.transform, typeof(BoxCollider), typeof(tk2dSprite), typeof(SliderDot));
		var item = g.AddComponent<T>();
		item.orderIndex = order;
		Title(item, g.transform);
	}

	static void Selector<T>(Transform menu, int order) where T : SelectorMenuItem
	{
		var g = Go(typeof(T).Name, menu, typeof(BoxCollider));
		g.transform.localPosition = new Vector3(0, -order, 0);
		Text("Text", g.transform);
		Arrow("Left", g.transform); Arrow("Right", g.transform);
		var item = g.AddComponent<T>();
		item.orderIndex = order;
		Title(item, g.transform);
	}

	// Presses a key for one frame and releases it the next.
	public static void Press(KeyCode key)
	{
		Engine.SetKey(key, true); Engine.Frame();
		Engine.SetKey(key, false); Engine.Frame();
	}

	// Holds a pad's control at a value for `held` seconds (one frame by default), then lets it go for `after` seconds.
	public static void Press(InputDevice pad, InputControlType control, float held = 1f / 60f, float after = 1f / 60f, float value = 1f)
	{
		pad.SetControlValue(control, value); Engine.Run(held);
		pad.SetControlValue(control, 0f); Engine.Run(after);
	}

	// Managers and menus, then the keyboard signs in from the main menu and the storage loads; frames run
	// until the carousel takes input.
	public static void SignedIn()
	{
		Managers();
		Menus();
		Engine.Run(0.5f);
		Press(KeyCode.Return);
		Engine.Run(2f);
	}
}
