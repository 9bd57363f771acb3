/*
 * Tracks the game's control schemes as components on one GameObject and keeps InControl devices
 * paired with gamepad slots. Start builds the gamepad and all-controls lists and subscribes to
 * device attach and detach events, which fill or empty a GamepadData slot rather than adding or
 * removing components. Lookups by user UID, controls data or instance id, and the usage and
 * connection counts, read the lists built in Start, so they need Start to have run.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/**
 * @brief Manager the different types of inputs our game supports
 */
public class ControlsManager : MonoBehaviour
{

    /// <summary>
    /// Assigned in Awake; if several managers exist, the last to wake is the one Instance and
    /// FirstUserId use.
    /// </summary>
    private static ControlsManager mInstance;
    private List<GamepadControls> mGamepads;
    private AbstractControls mFirstControl;
    private List<AbstractControls> mAllControls;

    public event Action OnControllerDisconnect;

    #region Public Interface
    public static ControlsManager Instance
    {
        get
        {
            return mInstance;
        }
    }

    #endregion

    #region Unity lifecycle

    void Awake()
    {
        mInstance = this;
    }

    void Start()
    {
        ControlsHelper.AddAllPossibleControlsToGameObject(gameObject);
        InControl.InputManager.OnDeviceAttached += OnInControlDeviceAttached;
        InControl.InputManager.OnDeviceDetached += OnInControlDeviceDetached;

        // Both lists are snapshots taken after ControlsHelper.AddAllPossibleControlsToGameObject,
        // so they hold the controls components present at that point; components added later are
        // not tracked.
        mGamepads = new List<GamepadControls>(GetComponents<GamepadControls>());
        mAllControls = new List<AbstractControls>(GetComponents<AbstractControls>());
    }
    #endregion

    /// <summary>
    /// A new device goes into the first gamepad slot with no device: with slots [device A, empty,
    /// empty] it lands in the second, and with all slots full it is ignored.
    /// </summary>
    private void OnInControlDeviceAttached(InControl.InputDevice aDevice)
    {
        for (int i = 0; i < mGamepads.Count; i++)
        {
            if (mGamepads[i].Data.gamepadDevice == null)
            {
                mGamepads[i].Data.gamepadDevice = aDevice;
                break;
            }
        }
    }

    /// <summary>
    /// Only the first slot holding this device is cleared, so that GamepadControls stays listed and
    /// reports disconnected until another device attaches.
    /// </summary>
    private void OnInControlDeviceDetached(InControl.InputDevice aDevice)
    {
        // Find which GamepadControl was using the device
        for (int i = 0; i < mGamepads.Count; i++)
        {
            if (mGamepads[i].Data.gamepadDevice == aDevice)
            {
                mGamepads[i].Data.gamepadDevice = null;
                break;
            }
        }
    }

    /// <summary>
    /// Controls without a user are skipped; returns the first match, or null.
    /// </summary>
    public AbstractControls GetControlsFromUID(string aUID)
    {
        for (int i = 0; i < mAllControls.Count; i++)
        {
            if (mAllControls[i].User != null
                && mAllControls[i].User.UID == aUID)
            {
                return mAllControls[i];
            }
        }

        return null;
    }

    public static int FirstUserId
    {
        get
        {
            // -1 when no first control is set or it has no user.
            if (mInstance.FirstControl == null
                || mInstance.FirstControl.User == null)
            {
                return -1;
            }

            return (int) mInstance.FirstControl.User.Id;
        }
    }

    public AbstractControls GetControlsForData(object aData)
    {
        // Matching uses the data class's Equals: gamepad data matches on its device, and any
        // KeyboardData equals any other.
        return mAllControls.Find(control => control.ControlsData.Equals(aData));
    }

    public AbstractControls GetControlsByInstanceId(int aInstanceId)
    {
        return mAllControls.Find(control => control.GetInstanceID() == aInstanceId);
    }



    /**
     * @brief Return all available control schemes so we can poll inputs from controls that do not
     * have a playing character.
     */
    public List<AbstractControls> AllControls
    {
        get
        {
            return mAllControls;
        }
    }

    public void SetAllAutoClear(bool aAutoClear)
    {
        for (int i = 0; i < mAllControls.Count; i++)
        {
            mAllControls[i].AutoClear = aAutoClear;
        }
    }

    /**
     * @brief Check if there is already a character playing with the given controls
     * @param aControls The controls to check
     * @return True if there is already a playing character controlled by these controls
     */
    public bool IsControlsInUse(AbstractControls aControls)
    {
        // A null character list counts as no characters; matching compares Unity instance ids.
        List<PlayingCharacterData> playingCharacters = DataManager.Instance.PlayingCharacters;
        int count = playingCharacters != null ? playingCharacters.Count : 0;
        for (int i = 0; i < count; i++)
        {
            if (playingCharacters[i].inputInstanceId == aControls.GetInstanceID())
            {
                return true;
            }
        }

        return false;
    }

    public int NumberOfActiveControllers
    {
        get
        {
            int counter = 0;

            for (int i = 0; i < AllControls.Count; i++)
            {
                if (AllControls[i].IsConnected())
                {
                    counter++;
                }
            }

            return counter;
        }
    }

    public AbstractControls FirstControl
    {
        get { return mFirstControl; }
        set { mFirstControl = value; }
    }
}
