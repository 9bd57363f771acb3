// Stand-in for the AlienFX lights SDK wrapper (AlienFXManagedWrapper): a plain device that holds the
// last colour set per light. Host: LightFXController.DeviceCount / LightsPerDevice (0 devices by
// default: Initialize answers "no devices"), Colors[(device, light)] holds what the game applied.
using System.Collections.Generic;

namespace AlienFXManagedWrapper
{
	/// <summary>
	/// Only these four results exist in this stub; the SDK also defines a generic failure (1) and a
	/// buffer-size error (5), and this stub never returns either.
	/// </summary>
	public enum LFX_Result { LFX_Success = 0, LFX_Error_NoInit = 2, LFX_Error_NoDevs = 3, LFX_Error_NoLights = 4 }

	public struct LFX_ColorStruct
	{
		public byte red, green, blue, brightness;
	}

	public interface ILightFXController
	{
		LFX_Result LFX_Initialize();
		LFX_Result LFX_Release();
		LFX_Result LFX_Update();
		LFX_Result LFX_GetNumDevices(ref uint numDevices);
		LFX_Result LFX_GetNumLights(uint devIndex, ref uint numLights);
		LFX_Result LFX_GetLightColor(uint devIndex, uint lightIndex, ref LFX_ColorStruct color);
		LFX_Result LFX_SetLightColor(uint devIndex, uint lightIndex, ref LFX_ColorStruct color);
	}

	public class LightFXController : ILightFXController
	{
		public static uint DeviceCount, LightsPerDevice;
		public static readonly Dictionary<(uint, uint), LFX_ColorStruct> Colors = new Dictionary<(uint, uint), LFX_ColorStruct>();
		public static int Updates;
		static readonly Dictionary<(uint, uint), LFX_ColorStruct> sPending = new Dictionary<(uint, uint), LFX_ColorStruct>();
		bool mOpen;

		static LightFXController()
		{
			UnityEngine.Engine.Resetting += () => { DeviceCount = LightsPerDevice = 0; Updates = 0; Colors.Clear(); sPending.Clear(); };
		}

		public LFX_Result LFX_Initialize()
		{
			if (DeviceCount == 0) return LFX_Result.LFX_Error_NoDevs;
			mOpen = true;
			return LFX_Result.LFX_Success;
		}

		public LFX_Result LFX_Release() { mOpen = false; return LFX_Result.LFX_Success; }

		// Colours set since the last update reach the lights here.
		public LFX_Result LFX_Update()
		{
			if (!mOpen) return LFX_Result.LFX_Error_NoInit;
			foreach (var kv in sPending) Colors[kv.Key] = kv.Value;
			sPending.Clear();
			Updates++;
			return LFX_Result.LFX_Success;
		}

		public LFX_Result LFX_GetNumDevices(ref uint numDevices)
		{
			if (!mOpen) return LFX_Result.LFX_Error_NoInit;
			numDevices = DeviceCount;
			return LFX_Result.LFX_Success;
		}

		public LFX_Result LFX_GetNumLights(uint devIndex, ref uint numLights)
		{
			if (!mOpen) return LFX_Result.LFX_Error_NoInit;
			numLights = devIndex < DeviceCount ? LightsPerDevice : 0;
			return LFX_Result.LFX_Success;
		}

		public LFX_Result LFX_GetLightColor(uint devIndex, uint lightIndex, ref LFX_ColorStruct color)
		{
			if (!mOpen) return LFX_Result.LFX_Error_NoInit;
			Colors.TryGetValue((devIndex, lightIndex), out color);
			return LFX_Result.LFX_Success;
		}

		public LFX_Result LFX_SetLightColor(uint devIndex, uint lightIndex, ref LFX_ColorStruct color)
		{
			if (!mOpen) return LFX_Result.LFX_Error_NoInit;
			if (devIndex >= DeviceCount || lightIndex >= LightsPerDevice) return LFX_Result.LFX_Error_NoLights;
			sPending[(devIndex, lightIndex)] = color;
			return LFX_Result.LFX_Success;
		}
	}
}
