using InControl;
using UnityEngine;
using Steamworks;

public class ControlsHelper
{
	public ControlsHelper()
	{
	}

	/// <summary>
	/// Adds eight gamepad slots whether or not pads are connected, then a keyboard, then one
	/// control per Steam controller that answers.
	/// </summary>
	public static void AddAllPossibleControlsToGameObject(GameObject aAddTo)
	{
		// gamepad controls
		// gamepad should come first for player character check
		// thing is, in getUniqueMachineID, steam is added to the mobileDeviceNames
		// and also set as default value for every previous controls
		// when we actually want the gamepad to take his place
		for (int i = 0; i < 8; ++i)
		{
			GamepadControls controls = aAddTo.AddComponent<GamepadControls>();
			// Slots without a device get null data, keeping eight gamepad components in a fixed
			// order.
			InputDevice device = InputManager.Devices.Count > i ? InputManager.Devices[i] : null;
			controls.ControlsData = new GamepadData(device);
		}

		// keyboard controls
		KeyboardControls keyboardControls = aAddTo.AddComponent<KeyboardControls>();

		// steam controller controls
		for (uint i = 0; i < 8; ++i)
		{
			SteamControllerState_t state = new SteamControllerState_t();

			// Only Steam controllers that return a state get a controls component.
			if (SteamController.GetControllerState(i, out state))
			{
				SteamControllerControls controls = aAddTo.AddComponent<SteamControllerControls>();
				controls.ControlsData = new SteamControllerData((int)i);
			}
		}
	}
}
