// Stand-in for the InControl input library (InControl): controls hold the value the host set and, after each
// InputManager.Update, the value of this update and of the one before (WasPressed, WasReleased, HasChanged).

namespace InControl
{
	public class InputControl
	{
		public readonly InputControlType Target;
		public string Handle;
		// The value the host (or a profile) set; it becomes Value at the next InputManager.Update.
		public float RawValue;
		public float Value { get; private set; }
		public float LastValue { get; private set; }

		public InputControl(string handle, InputControlType target) { Handle = handle; Target = target; }

		internal void Commit(float value) { LastValue = Value; Value = value; }

		public bool IsPressed => Value != 0f;
		public bool LastState => LastValue != 0f;
		public bool WasPressed => IsPressed && !LastState;
		public bool WasReleased => !IsPressed && LastState;
		public bool HasChanged => Value != LastValue;
	}

	public class TwoAxisInputControl
	{
		public readonly InputControl XAxis, YAxis, Left, Right, Up, Down;

		public TwoAxisInputControl(InputControl x, InputControl y, InputControl left, InputControl right, InputControl up, InputControl down)
		{
			XAxis = x; YAxis = y; Left = left; Right = right; Up = up; Down = down;
		}

	}
}
