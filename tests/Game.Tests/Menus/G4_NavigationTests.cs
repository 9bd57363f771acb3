using System;
using InControl;
using UnityEngine;
using Xunit;

// Job G4: the main menu carousel moves by gamepad and mouse, menus change under the Transition, the credits
// scroll and exit, popups open and close, a notification shows and the quit item quits.
public class G4_NavigationTests
{
	static InputDevice pad;

	static void Pad(InputControlType control, float after = 0.5f) { MenuScene.Press(pad, control, after: after); }

	static string Centre { get { return GameObject.Find("Slot1").transform.GetChild(0).GetChild(0).name; } }

	[Fact]
	public void G4_CarouselTransitionsCreditsPopupsNotificationAndQuit()
	{
		MenuScene.Reset();
		pad = new InputDevice("Pad");
		InputManager.AttachDevice(pad);
		MenuScene.Managers();
		MenuScene.Menus();
		Engine.Run(0.5f);
		Pad(InputControlType.Action1, 2f);
		var main = MainMenu.Instance;
		Assert.IsType<GamepadControls>(ControlsManager.Instance.FirstControl);
		Assert.Equal("OptionsItem", Centre);

		// Carousel: the pad moves it, the centre slot shows the new item; only the signed-in control drives it.
		Pad(InputControlType.DPadDown);
		Assert.IsType<CreditsItem>(main.CurrentItem);
		Assert.Equal("CreditsItem", Centre);
		MenuScene.Press(KeyCode.DownArrow);
		Assert.IsType<CreditsItem>(main.CurrentItem);
		Engine.SetMousePosition(new Vector3(640, 576, 0));
		Engine.SetMouseButton(0, true); Engine.Frame();
		Engine.SetMouseButton(0, false); Engine.Run(0.5f);
		Assert.IsType<OptionsItem>(main.CurrentItem);
		Assert.Equal("OptionsItem", Centre);

		// Credits under the Transition: shown once it covers the screen, scrolling, left by any button.
		Pad(InputControlType.DPadDown);
		Pad(InputControlType.Action1, 0f);
		Assert.True(Transition.Instance.IsShown);
		Engine.Run(1f);
		Assert.False(main.gameObject.activeSelf);
		Assert.False(Transition.Instance.IsShown);
		Assert.Equal(EGameStatus.CREDITS_MENU, GameStatus.Current);
		var text = GameObject.Find("MovingText").transform;
		Engine.Run(15f);
		Assert.InRange(text.position.y, 4f, 6f);
		Pad(InputControlType.Action2, 1f);
		Assert.True(main.gameObject.activeSelf);
		Assert.False(CreditsMenu.Instance.gameObject.activeSelf);

		// Popups take the controls while shown.
		var error = PopupSpawner.Instance.ShowPopup(EPopupTypes.ERROR);
		Engine.Run(0.5f);
		Pad(InputControlType.DPadDown);
		Assert.IsType<CreditsItem>(main.CurrentItem);
		Assert.True(error != null);
		Pad(InputControlType.Action2);
		Assert.True(error == null);
		string picked = null;
		var confirm = PopupSpawner.Instance.ShowPopup(EPopupTypes.ONLINE_MENU_LEAVE_CONFIRMATION, null, null,
			(Action)(() => picked = "leave"), (Action)(() => picked = "stay"));
		Engine.Run(0.5f);
		Pad(InputControlType.DPadUp);
		Pad(InputControlType.Action1);
		Assert.Equal("stay", picked);
		Assert.True(confirm == null);
		var waiting = (WaitingPopup)PopupSpawner.Instance.ShowPopup(EPopupTypes.CREATING_ROOM_POPUP);
		Engine.Run(1f);
		Assert.True(waiting != null);
		waiting.DoneWaiting();
		Engine.Run(0.5f);
		Assert.True(waiting == null);
		Assert.False(ControlsManager.Instance.FirstControl.OverriddenControls);
		Assert.IsType<CreditsItem>(main.CurrentItem);

		// A notification slides in, stays two seconds and slides out.
		KSNotificationManager.Instance.ShowMessage("hello");
		var note = KSNotificationManager.Instance.GetComponentInChildren<KSNotification>();
		Engine.Run(0.5f);
		Assert.True(note.Busy);
		Assert.Equal(0f, note.transform.localPosition.y, 3);
		Engine.Run(3f);
		Assert.False(note.Busy);
		Assert.Equal(-1.5f, note.transform.localPosition.y, 3);

		Pad(InputControlType.DPadDown);
		Pad(InputControlType.Action1, 0.3f);
		Assert.False(Engine.QuitRequested);
		Engine.Run(0.5f);
		Assert.True(Engine.QuitRequested);
		Assert.Empty(Engine.Exceptions);
	}
}
