// Stand-in for the InControl input library (InControl): the control types, numbered in groups.
namespace InControl
{
	/// <summary>
	/// Only a subset of InControl's control types; the library's enum names many more, which this
	/// one lacks.
	/// </summary>
	public enum InputControlType
	{
		None = 0,
		LeftStickUp = 1, LeftStickDown, LeftStickLeft, LeftStickRight, LeftStickButton,
		RightStickUp, RightStickDown, RightStickLeft, RightStickRight, RightStickButton,
		DPadUp, DPadDown, DPadLeft, DPadRight,
		LeftTrigger, RightTrigger, LeftBumper, RightBumper,
		Action1, Action2, Action3, Action4,
		LeftStickX = 50, LeftStickY, RightStickX, RightStickY, DPadX, DPadY,
		Back = 100, Start, Select, System, Options, Pause, Menu,
		Analog0 = 400, Analog1, Analog2, Analog3, Analog4, Analog5, Analog6, Analog7, Analog8, Analog9,
		Analog10, Analog11, Analog12, Analog13, Analog14, Analog15, Analog16, Analog17, Analog18, Analog19,
		Button0 = 500, Button1, Button2, Button3, Button4, Button5, Button6, Button7, Button8, Button9,
		Button10, Button11, Button12, Button13, Button14, Button15, Button16, Button17, Button18, Button19,
	}
}
