// Stand-in for the InControl input library (InControl): no hardware is scanned; the host attaches and detaches
// devices (AttachDevice/DetachDevice), sets their controls (InputDevice.SetControlValue, or raw joystick buttons and
// axes on a UnityInputDevice made from a profile), and Update makes the values current.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace InControl
{
	public static class InputManager
	{
		public static event Action<InputDevice> OnDeviceAttached;
		public static event Action<InputDevice> OnDeviceDetached;
		public static event Action<InputDevice> OnActiveDeviceChanged;

		static readonly List<InputDevice> mDevices = new List<InputDevice>();
		public static readonly ReadOnlyCollection<InputDevice> Devices = mDevices.AsReadOnly();
		static InputDevice mActiveDevice;
		static ulong mTick;

		public static bool IsSetup { get; private set; }

		static InputManager() { Engine.Resetting += Reset; }

		public static void Setup() { IsSetup = true; }

		public static void Reset()
		{
			mDevices.Clear();
			mActiveDevice = null;
			mTick = 0;
			IsSetup = false;
			OnDeviceAttached = null;
			OnDeviceDetached = null;
			OnActiveDeviceChanged = null;
		}

		public static void Update()
		{
			mTick++;
			foreach (var d in mDevices.ToArray())
			{
				d.Update(mTick);
				if (d.LastChangeTick == mTick && d != mActiveDevice)
				{
					mActiveDevice = d;
					OnActiveDeviceChanged?.Invoke(d);
				}
			}
		}

		public static void AttachDevice(InputDevice device)
		{
			if (device == null || mDevices.Contains(device)) return;
			mDevices.Add(device);
			OnDeviceAttached?.Invoke(device);
		}

		public static void DetachDevice(InputDevice device)
		{
			if (!mDevices.Remove(device)) return;
			if (mActiveDevice == device) mActiveDevice = null;
			OnDeviceDetached?.Invoke(device);
		}
	}
}
