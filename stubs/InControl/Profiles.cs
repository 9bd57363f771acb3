// Stand-in for the InControl input library (InControl): device profiles mapping joystick buttons and axes to controls,
// and UnityInputDevice, a device that reads raw joystick values (set by the host) through a profile.
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
	/// <summary>
	/// Joystick values the host sets with SetButton and SetAnalog are read back by the sources and
	/// carried through each mapping's MapValue, analog ones after the profile's dead zones and
	/// sensitivity. UnityInputDevice.Update writes the results as RawValue before base.Update runs,
	/// and when several mappings share a target the value of greatest magnitude wins. An id never
	/// set, or any device that is not a UnityInputDevice, reads false or 0.
	/// </summary>
	public interface InputControlSource
	{
		float GetValue(InputDevice inputDevice);
		bool GetState(InputDevice inputDevice);
	}

	public class UnityButtonSource : InputControlSource
	{
		public int ButtonId;
		public UnityButtonSource(int buttonId) { ButtonId = buttonId; }
		public float GetValue(InputDevice inputDevice) => GetState(inputDevice) ? 1f : 0f;
		public bool GetState(InputDevice inputDevice) => (inputDevice as UnityInputDevice)?.GetButton(ButtonId) ?? false;
	}

	public class UnityAnalogSource : InputControlSource
	{
		public int AnalogId;
		public UnityAnalogSource(int analogId) { AnalogId = analogId; }
		public float GetValue(InputDevice inputDevice) => (inputDevice as UnityInputDevice)?.GetAnalog(AnalogId) ?? 0f;
		public bool GetState(InputDevice inputDevice) => GetValue(inputDevice) != 0f;
	}

	public class InputControlMapping
	{
		public struct Range
		{
			public float Minimum;
			public float Maximum;
			public static readonly Range Complete = new Range { Minimum = -1f, Maximum = 1f };
		}

		public string Handle;
		public InputControlType Target;
		public InputControlSource Source;
		public bool Invert;
		public float Scale = 1f;
		public bool Raw;
		public Range SourceRange = Range.Complete;
		public Range TargetRange = Range.Complete;

		// A value outside the source range maps to 0; inside, it is carried linearly onto the target range.
		public float MapValue(float value)
		{
			float v;
			if (Raw) v = value * Scale;
			else
			{
				float lo = Mathf.Min(SourceRange.Minimum, SourceRange.Maximum), hi = Mathf.Max(SourceRange.Minimum, SourceRange.Maximum);
				if (value < lo || value > hi) return 0f;
				float t = Mathf.InverseLerp(SourceRange.Minimum, SourceRange.Maximum, value);
				v = Mathf.Lerp(TargetRange.Minimum, TargetRange.Maximum, t) * Scale;
			}
			return Invert ? -v : v;
		}
	}

	public class UnityInputDeviceProfile
	{
		public string Name;
		public string Meta;
		public string[] SupportedPlatforms;
		public string[] JoystickNames;
		public float Sensitivity = 1f;
		public float LowerDeadZone = 0.2f;
		public float UpperDeadZone = 0.9f;
		public InputControlMapping[] ButtonMappings = new InputControlMapping[0];
		public InputControlMapping[] AnalogMappings = new InputControlMapping[0];

		protected static InputControlSource Button(int index) => new UnityButtonSource(index);
		protected static InputControlSource Analog(int index) => new UnityAnalogSource(index);
	}

	public class UnityInputDevice : InputDevice
	{
		public readonly UnityInputDeviceProfile Profile;
		readonly Dictionary<int, bool> mButtons = new Dictionary<int, bool>();
		readonly Dictionary<int, float> mAnalogs = new Dictionary<int, float>();

		public UnityInputDevice(UnityInputDeviceProfile profile) : base(profile.Name)
		{
			Profile = profile;
			Meta = profile.Meta;
		}

		public void SetButton(int buttonId, bool down) { mButtons[buttonId] = down; }
		public void SetAnalog(int analogId, float value) { mAnalogs[analogId] = value; }

		public bool GetButton(int buttonId) { bool b; return mButtons.TryGetValue(buttonId, out b) && b; }
		public float GetAnalog(int analogId) { float v; return mAnalogs.TryGetValue(analogId, out v) ? v : 0f; }

		// The profile's mappings set the controls they target; analog values inside the lower dead zone read 0 and the
		// rest is stretched up to the upper dead zone, then scaled by the sensitivity.
		public override void Update(ulong tick)
		{
			var values = new Dictionary<InputControlType, float>();
			foreach (var m in Profile.ButtonMappings) Add(values, m.Target, m.MapValue(m.Source.GetValue(this)));
			foreach (var m in Profile.AnalogMappings)
			{
				float raw = m.Source.GetValue(this), a = Mathf.Abs(raw);
				float dz = a <= Profile.LowerDeadZone ? 0f : Mathf.InverseLerp(Profile.LowerDeadZone, Profile.UpperDeadZone, a);
				Add(values, m.Target, m.MapValue(Mathf.Sign(raw) * dz * Profile.Sensitivity));
			}
			foreach (var kv in values) GetControl(kv.Key).RawValue = kv.Value;
			base.Update(tick);
		}

		static void Add(Dictionary<InputControlType, float> values, InputControlType target, float v)
		{
			float old;
			if (!values.TryGetValue(target, out old) || Mathf.Abs(v) > Mathf.Abs(old)) values[target] = v;
		}
	}
}
