using System.Collections.Generic;
using InControl;
using Steamworks;
using UnityEngine;
using Xunit;

// Job G5: ControlsManager turns the keyboard, InControl devices (attached before and after, detached) and Steam
// controllers into AbstractControls whose commands are read in the frame they happen.
public class G5_ControlsTests
{
	// Reads every control in Update, as the menus and characters do.
	public class Reader : MonoBehaviour
	{
		public readonly List<string> Seen = new List<string>();
		void Update()
		{
			var all = ControlsManager.Instance.AllControls;
			for (int i = 0; i < all.Count; i++)
			{
				var c = all[i];
				if (c.Confirm || c.Cancel || c.HitAttack || c.HoldingAttack || c.Direction != Vector2.zero)
					Seen.Add(Time.frameCount + " " + i + (c.Confirm ? " confirm" : "") + (c.Cancel ? " cancel" : "") + (c.HitAttack ? " attack" : "")
						+ (c.HoldingAttack ? " hold" : "") + (c.Direction != Vector2.zero ? " " + c.Direction.x + "," + c.Direction.y : ""));
			}
		}
	}

	[Fact]
	public void G5_KeyboardGamepadsAndSteamControllersBecomeControlsReadPerFrame()
	{
		MenuScene.Reset();
		var pad = new InputDevice("Pad");
		InputManager.AttachDevice(pad);
		SteamController.Host_SetControllerState(0, new SteamControllerState_t());
		MenuScene.Managers();
		var manager = ControlsManager.Instance;
		var all = manager.AllControls;
		// Eight gamepad slots (the attached pad in the first), the keyboard, one Steam controller.
		Assert.Equal(10, all.Count);
		Assert.All(all.GetRange(0, 8), c => Assert.IsType<GamepadControls>(c));
		Assert.IsType<KeyboardControls>(all[8]);
		Assert.IsType<SteamControllerControls>(all[9]);
		Assert.Same(all[0], manager.GetControlsForData(new GamepadData(pad)));
		Assert.Equal(2, manager.NumberOfActiveControllers);
		var reader = new GameObject("Reader").AddComponent<Reader>();
		int f = Time.frameCount;

		Engine.SetKey(KeyCode.Space, true); Engine.Frame();
		Engine.SetKey(KeyCode.Space, false); Engine.Frame();
		pad.SetControlValue(InputControlType.Action2, 1); Engine.Frame();
		pad.SetControlValue(InputControlType.Action2, 0); Engine.Frame();
		// The stick past a 0.25 dead zone is rescaled: 0.625 reads 0.5.
		pad.SetControlValue(InputControlType.LeftStickX, 0.625f); Engine.Frame();
		pad.SetControlValue(InputControlType.LeftStickX, 0); Engine.Frame();
		// Steam controller: the left pad moves, a right-pad flick confirms once, then holds.
		SteamController.Host_SetControllerState(0, new SteamControllerState_t { sLeftPadY = short.MaxValue, sRightPadX = 1000 }); Engine.Frame(); Engine.Frame();
		SteamController.Host_SetControllerState(0, new SteamControllerState_t()); Engine.Frame();
		Assert.Equal(new[] { (f + 1) + " 8 confirm attack hold", (f + 3) + " 0 cancel attack hold", (f + 5) + " 0 0.5,0",
			(f + 7) + " 9 confirm attack 0,1", (f + 8) + " 9 hold 0,1" }, reader.Seen);

		// A device attached later takes the first free slot; a detached one frees its slot only.
		var pad2 = new InputDevice("Pad2");
		InputManager.AttachDevice(pad2);
		Assert.Same(all[1], manager.GetControlsForData(new GamepadData(pad2)));
		InputManager.DetachDevice(pad);
		Assert.False(all[0].IsConnected());
		Assert.Equal(2, manager.NumberOfActiveControllers);
		reader.Seen.Clear();
		pad2.SetControlValue(InputControlType.Action1, 1); Engine.Frame();
		Assert.Equal(new[] { Time.frameCount + " 1 confirm attack hold" }, reader.Seen);

		// Without auto clear a press stays until the controls are cleared (as a character's fixed step does).
		manager.SetAllAutoClear(false);
		pad2.SetControlValue(InputControlType.Action1, 0); Engine.Frame();
		pad2.SetControlValue(InputControlType.Action1, 1); Engine.Frame();
		pad2.SetControlValue(InputControlType.Action1, 0); Engine.Frame(); Engine.Frame();
		Assert.True(all[1].Confirm);
		all[1].ClearControls();
		Assert.False(all[1].Confirm);
		Assert.Empty(Engine.Exceptions);
	}
}
