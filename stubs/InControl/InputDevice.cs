// Stand-in for the InControl input library (InControl): a device attached by the host (InputManager.AttachDevice);
// the host sets control values with SetControlValue, InputManager.Update makes them current.
// Stick and d-pad axes and their four directions are kept in step: X = value set on X + Right - Left.
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
	public class InputDevice
	{
		public string Name;
		public string Meta = "";
		public ulong LastChangeTick;

		readonly Dictionary<InputControlType, InputControl> mControls = new Dictionary<InputControlType, InputControl>();
		public readonly TwoAxisInputControl LeftStick, RightStick, DPad;

		static readonly InputControlType[][] Axes =
		{
			new[] { InputControlType.LeftStickX, InputControlType.LeftStickLeft, InputControlType.LeftStickRight },
			new[] { InputControlType.LeftStickY, InputControlType.LeftStickDown, InputControlType.LeftStickUp },
			new[] { InputControlType.RightStickX, InputControlType.RightStickLeft, InputControlType.RightStickRight },
			new[] { InputControlType.RightStickY, InputControlType.RightStickDown, InputControlType.RightStickUp },
			new[] { InputControlType.DPadX, InputControlType.DPadLeft, InputControlType.DPadRight },
			new[] { InputControlType.DPadY, InputControlType.DPadDown, InputControlType.DPadUp },
		};

		public InputDevice(string name)
		{
			Name = name;
			LeftStick = Pair(0);
			RightStick = Pair(2);
			DPad = Pair(4);
		}

		TwoAxisInputControl Pair(int i) =>
			new TwoAxisInputControl(GetControl(Axes[i][0]), GetControl(Axes[i + 1][0]), GetControl(Axes[i][1]), GetControl(Axes[i][2]), GetControl(Axes[i + 1][2]), GetControl(Axes[i + 1][1]));

		public InputControl GetControl(InputControlType type)
		{
			InputControl c;
			// Asking for a type the device has no control for creates a new control here, while
			// InControl hands back its shared null control instead.
			if (!mControls.TryGetValue(type, out c)) mControls[type] = c = new InputControl(type.ToString(), type);
			return c;
		}

		public void SetControlValue(InputControlType type, float value) { GetControl(type).RawValue = value; }

		// The motors' strength the game last set (0 = still); the host reads it.
		public float LeftMotor, RightMotor;
		/// <summary>
		/// Only stores the same strength for both motors and drives no hardware, unlike InControl,
		/// which passes the vibration on to the device.
		/// </summary>
		public void Vibrate(float intensity) { LeftMotor = RightMotor = intensity; }
		public void StopVibration() { LeftMotor = RightMotor = 0f; }

		public virtual void Update(ulong tick)
		{
			var values = new Dictionary<InputControlType, float>();
			foreach (var c in mControls.Values) values[c.Target] = c.RawValue;
			foreach (var a in Axes)
			{
				float v = Mathf.Clamp(values[a[0]] + values[a[2]] - values[a[1]], -1f, 1f);
				values[a[0]] = v;
				values[a[1]] = Mathf.Max(0f, -v);
				values[a[2]] = Mathf.Max(0f, v);
			}
			bool changed = false;
			foreach (var c in mControls.Values)
			{
				c.Commit(values[c.Target]);
				changed |= c.HasChanged;
			}
			if (changed) LastChangeTick = tick;
		}

		public InputControl LeftStickX => GetControl(InputControlType.LeftStickX);
		public InputControl LeftStickY => GetControl(InputControlType.LeftStickY);
		public InputControl DPadUp => GetControl(InputControlType.DPadUp);
		public InputControl DPadDown => GetControl(InputControlType.DPadDown);
		public InputControl DPadLeft => GetControl(InputControlType.DPadLeft);
		public InputControl DPadRight => GetControl(InputControlType.DPadRight);

		public override string ToString() => Name;
	}
}
