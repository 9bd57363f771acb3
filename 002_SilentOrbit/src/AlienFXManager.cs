/*
 * Drives the lighting of Alienware hardware from game events. Start initializes the LightFX
 * controller and records every device's lights with their current colors, then tweens all lights
 * toward a dim white. Once a ScoreUI singleton exists, Update subscribes once to its
 * leader-changed and destroyed events: a leader change tweens the lights to the leader's color,
 * and ScoreUI destruction clears the subscription flag and returns to dim white. Each tween is an
 * iTween ValueTo that calls OnColorUpdate every step to push one color to all lights, and
 * OnColorComplete at the end. If initialization fails, the component removes itself; otherwise
 * OnDestroy unsubscribes and releases the controller.
 */
using UnityEngine;
using System.Collections.Generic;


public class AlienFXManager : ChainsawBehaviour
{
    private const string COLOR_TWEEN = "COLOR_TWEEN";
    private const string ON_UPDATE_COLOR = "OnColorUpdate";
    private const string ON_COMPLETE_COLOR = "OnColorComplete";

    private bool mRegistered;
    private bool mAlienFXAvailable;
    private uint mNumDevices;

    private AlienFXManagedWrapper.ILightFXController mLightController;

    /// <summary>
    /// Holds a device index and the colors read from that device at startup; SetDeviceToColor uses
    /// only the list's count, to know how many lights to set.
    /// </summary>
    public struct DeviceColors
    {
        public uint index;
        public List<AlienFXManagedWrapper.LFX_ColorStruct> colors;

        public DeviceColors(uint aIndex)
        {
            index = aIndex;
            colors = new List<AlienFXManagedWrapper.LFX_ColorStruct>();   
        }
    }
    /// <summary>
    /// One entry per device, in device-index order, filled only when initialization succeeds.
    /// </summary>
    private List<DeviceColors> mOldColors;

    /// <summary>
    /// Start point of the next tween; it holds the default Color (all zero) until the first
    /// OnColorUpdate.
    /// </summary>
    private Color mCurrentColor;
    /// <summary>
    /// True between starting a tween and its completion callback, so a new tween can stop the
    /// running one first.
    /// </summary>
    private bool mTweening;

	private void Start()
	{
		InitializeAlienFX();
        // Keeps this GameObject alive across scene loads, so the lighting can follow the ScoreUI
        // of later scenes.
        AlienFXManager.DontDestroyOnLoad(this.gameObject);	
	}

    private void InitializeAlienFX()
    {
        // Save Initial Light State so it can be reapplied later
        mOldColors = new List<DeviceColors>();

        // Attempt to make connection to AlienFX.
        mLightController = new AlienFXManagedWrapper.LightFXController();
        AlienFXManagedWrapper.LFX_Result lLightResult = mLightController.LFX_Initialize();

        // if no result False, otherwise theres no Alienware hardware.
        if (lLightResult != AlienFXManagedWrapper.LFX_Result.LFX_Success)
        {
            mAlienFXAvailable = false;
            // Removes only this component. OnDestroy then sees mAlienFXAvailable false and skips
            // both unsubscribing and LFX_Release.
            Destroy(this);

            Debug.Log("No AlienFX Available.");
        }
        else
        {
            mAlienFXAvailable = true;

            // upload changes to the device.
            mLightController.LFX_Update();

            // Update device and light list
            mLightController.LFX_GetNumDevices(ref mNumDevices);

            // Reads the light count and each light's color for every device, building mOldColors.
            for (uint i = 0; i < mNumDevices; i++)
            {
                uint lNumLights = 0;
                mLightController.LFX_GetNumLights(i, ref lNumLights);

                // store the light information for future application
                DeviceColors lDeviceColors = new DeviceColors(i);

                for (uint j = 0; j < lNumLights; j++)
                {
                    AlienFXManagedWrapper.LFX_ColorStruct lLightColor = new AlienFXManagedWrapper.LFX_ColorStruct();

                    mLightController.LFX_GetLightColor(i, j, ref lLightColor);

                    lDeviceColors.colors.Add(lLightColor);
                }

                mOldColors.Add(lDeviceColors);
            }

            // Change light colors
            AnimateToColor(new Color(1f, 1f, 1f, 0.1f));
        }
    }

	protected override void OnDestroy()
	{
		if (mAlienFXAvailable)
		{
			// Removing a handler that was never added has no effect in C#, so this runs whether or
			// not Update ever subscribed.
			if (ScoreUI.Instance != null)
			{
				ChainsawSingleton<ScoreUI>.Instance.OnLeaderChanged -= OnLeaderChanged;
                ChainsawSingleton<ScoreUI>.Instance.OnScoreUIDestroyed -= OnScoreUIDestroyed;
			}

            ResetLightController();
		}
	}

	private void ResetLightController()
	{
		mLightController.LFX_Release();
	}

    private void Update()
    {
        if (!mAlienFXAvailable)
        {
            return;
        }

        // mRegistered makes this subscribe once per ScoreUI instead of adding the same handlers
        // every frame.
        if (ScoreUI.Instance != null && !mRegistered)
        {
            ChainsawSingleton<ScoreUI>.Instance.OnLeaderChanged += OnLeaderChanged;
            ChainsawSingleton<ScoreUI>.Instance.OnScoreUIDestroyed += OnScoreUIDestroyed;

            mRegistered = true;
        }
    }

    private void OnScoreUIDestroyed()
    {
		// Lets Update subscribe again when a new ScoreUI instance appears.
		mRegistered = false;

        // Alpha becomes brightness, so 0.1 maps to a brightness byte of 25.
        AnimateToColor(new Color(1f, 1f, 1f, 0.1f));
    }

    private void OnLeaderChanged(Color newLeaderColor)
    {
        AnimateToColor(newLeaderColor);
    }

    private void AnimateToColor(Color aColor)
    {
        if(this.gameObject == null)
            return;

        // Stops the running tween so two tweens don't both call OnColorUpdate with different
        // colors.
        if (mTweening)
        {
            iTween.StopByName(this.gameObject, COLOR_TWEEN);
        }

        // Tweens linearly from the last color pushed to aColor over 0.5 s; iTween calls the named
        // methods on this GameObject.
        iTween.ValueTo(this.gameObject, iTween.Hash("name", COLOR_TWEEN, "from", mCurrentColor, "to", aColor, "time", 0.5f, "easetype", iTween.EaseType.linear, "onupdate", ON_UPDATE_COLOR, "oncomplete", ON_COMPLETE_COLOR));

        mTweening = true;
    }
    
    private void OnColorUpdate(Color aValue)
    {
        SetAllToColor(aValue);
    }

    private void OnColorComplete()
    {
        mTweening = false;
    }


    public void SetAllToColor(Color aColor)
    {
        // Sets each light of each device, then commits them together with one LFX_Update.
        for (int i = 0; i < mOldColors.Count; i++)
        {
            SetDeviceToColor(aColor, mOldColors[i]);
        }

        mLightController.LFX_Update();

        // Stored so the next tween starts from the color currently shown.
        mCurrentColor = aColor;
    }

    private void SetDeviceToColor(Color aColor, DeviceColors aDevice)
    {
        for (uint j = 0; j < aDevice.colors.Count; j++)
        {
            AlienFXManagedWrapper.LFX_ColorStruct lNewColor = new AlienFXManagedWrapper.LFX_ColorStruct();

            lNewColor.blue = FloatColorToByte(aColor.b);
            lNewColor.green = FloatColorToByte(aColor.g);
            lNewColor.red = FloatColorToByte(aColor.r);
            // The alpha channel is used as the light's brightness.
            lNewColor.brightness = FloatColorToByte(aColor.a);

            mLightController.LFX_SetLightColor(aDevice.index, j, ref lNewColor);
        }
    }

    private byte FloatColorToByte(float aColor)
    {
        // Scales 0..1 to 0..255 and truncates the fraction: 1.0 gives 255, 0.5 gives 127.
        byte lR = (byte)(aColor * 255);

        return lR;
    }
}
