/*
 * Turns an InControl device held in GamepadData into the shared input snapshot. Each Update with a
 * device attached polls: stick, d-pad and extra analog axes are summed, clamped and passed through
 * a dead zone to give the direction, and the button flags are ORed in, so a flag once set stays
 * set across polls until the snapshot is reset outside this method. Connection is simply whether a
 * device is assigned, which ControlsManager sets and clears as devices attach and detach.
 */
using UnityEngine;
using InControl;


public class GamepadControls : AbstractControls {

    protected override void Start()
    {
        base.Start();
        mInitialized = true;
    }

    public override bool IsConnected()
    {
        return (Data.gamepadDevice != null);
    }

    /// <summary>
    /// The base rumble call runs even with no device; vibration is only sent when one is attached.
    /// </summary>
    public override void StartRumble()
    {
        base.StartRumble();
        if (IsConnected())
        {
            Data.gamepadDevice.Vibrate(1f);
        }
    }

    public override void StopRumble()
    {
        base.StopRumble();
        if (IsConnected())
        {
            Data.gamepadDevice.StopVibration();
        }
    }

    /// <summary>
    /// These key helpers return false with no device, so callers need no null check; IsPressed is
    /// the held state, WasPressed and WasReleased the edges of this update.
    /// </summary>
    protected bool GetKey(InputControlType aControl)
    {
        if (!IsConnected())
        {
            return false;
        }

        return Data.gamepadDevice.GetControl(aControl).IsPressed;
    }

    protected bool GetKeyDown(InputControlType aControl)
    {
        if (!IsConnected())
        {
            return false;
        }

        return Data.gamepadDevice.GetControl(aControl).WasPressed;
    }

    protected bool GetKeyUp(InputControlType aControl)
    {
        if (!IsConnected())
        {
            return false;
        }

        return Data.gamepadDevice.GetControl(aControl).WasReleased;
    }

    protected override void Update()
    {
        // Without a device the snapshot is left as is; calling PollKeys directly with no device
        // clears it instead.
        if (!IsConnected())
        {
            return;
        }

        PollKeys();
    }

    public override void PollKeys()
    {
        InputDevice device = Data.gamepadDevice;
        if (device == null)
        {
            ClearControls();
            return;
        }
        // Read inControl value
        {
            // Sources add before clamping: stick 0.6 plus d-pad right 1 gives 1.6, clamped to 1.
            // On Y the two extra analog axes are subtracted, so they push downwards.
            float xInput = Mathf.Clamp(device.LeftStickX.Value +
                                       (-device.DPadLeft.Value + device.DPadRight.Value) +
                                        device.GetControl(InputControlType.Analog2).Value +
                                        device.GetControl(InputControlType.Analog8).Value,
                                        -1, 1);
            float yInput = Mathf.Clamp(device.LeftStickY.Value +
                                       (-device.DPadDown.Value + device.DPadUp.Value) -
                                        device.GetControl(InputControlType.Analog3).Value -
                                        device.GetControl(InputControlType.Analog9).Value,
                                        -1, 1);

            // Keeps the previous poll's direction so direction changes can be detected.
            mCurrentSnapshot.lastDirection = mCurrentSnapshot.direction;
            mCurrentSnapshot.direction = ComputeJoystickInputs(xInput, yInput, 0.25f);
        }

        mCurrentSnapshot.attack         = GetAttack();
        mCurrentSnapshot.releaseAttack  = GetReleasedAttack();
        mCurrentSnapshot.confirm        = GetConfirm();
        // Action1 and Button3 serve as confirm, Action2 and Button4 as cancel, and eight buttons,
        // including both of those pairs, as attack.
        mCurrentSnapshot.holdConfirm    = mCurrentSnapshot.holdConfirm || GetKey(InputControlType.Action1) || GetKey(InputControlType.Button3);
        mCurrentSnapshot.holdAttack     = mCurrentSnapshot.holdAttack || GetKey(InputControlType.Action1) || GetKey(InputControlType.Action2)
                                          || GetKey(InputControlType.Action3) || GetKey(InputControlType.Action4) || GetKey(InputControlType.Button2)
                                          || GetKey(InputControlType.Button3) || GetKey(InputControlType.Button4) || GetKey(InputControlType.Button5);
        mCurrentSnapshot.cancel         = mCurrentSnapshot.cancel || GetKeyDown(InputControlType.Action2) || GetKeyDown(InputControlType.Button4);
        mCurrentSnapshot.holdCancel     = mCurrentSnapshot.holdCancel || GetKey(InputControlType.Action2) || GetKey(InputControlType.Button4);
        mCurrentSnapshot.pause          = mCurrentSnapshot.pause || GetKeyDown(InputControlType.Start) || GetKeyDown(InputControlType.Back);
        mCurrentSnapshot.newLobby       = mCurrentSnapshot.newLobby || GetKeyDown(InputControlType.Action3) || GetKeyDown(InputControlType.Button5);
        mCurrentSnapshot.refreshLobbies = mCurrentSnapshot.refreshLobbies || GetKeyDown(InputControlType.Action4) || GetKeyDown(InputControlType.Button6);
    }

    private bool GetAttack()
    {
        return mCurrentSnapshot.attack || GetKeyDown(InputControlType.Action1) || GetKeyDown(InputControlType.Action2)
                || GetKeyDown(InputControlType.Action3) || GetKeyDown(InputControlType.Action4) || GetKeyDown(InputControlType.Button2)
                || GetKeyDown(InputControlType.Button3) || GetKeyDown(InputControlType.Button4) || GetKeyDown(InputControlType.Button5);
    }

    private bool GetReleasedAttack()
    {
        return mCurrentSnapshot.releaseAttack || GetKeyUp(InputControlType.Action1) || GetKeyUp(InputControlType.Action2)
                || GetKeyUp(InputControlType.Action3) || GetKeyUp(InputControlType.Action4) || GetKeyUp(InputControlType.Button2)
                || GetKeyUp(InputControlType.Button3) || GetKeyUp(InputControlType.Button4) || GetKeyUp(InputControlType.Button5);
    }

    private bool GetConfirm()
    {
        return mCurrentSnapshot.confirm || GetKeyDown(InputControlType.Action1) || GetKeyDown(InputControlType.Button3);
    }

    /// <summary>
    /// Inputs shorter than the dead zone become zero; longer ones are rescaled so magnitude counts
    /// from the zone's edge: (0.5, 0) gives (0.5 - 0.25) / 0.75 = 0.3333. A clamped diagonal (1, 1)
    /// comes out near 1.55, so the result can exceed 1. Rounding to four decimals drops float
    /// noise.
    /// </summary>
    private Vector2 ComputeJoystickInputs(float aXInput, float aYInput, float aDeadZone)
    {
        Vector2 result = new Vector2(aXInput, aYInput);

        if (result.sqrMagnitude < (aDeadZone * aDeadZone)) 
        {
            result = Vector2.zero;
        }
        else
        {
            result = result.normalized * ((result.magnitude - aDeadZone) / (1 - aDeadZone));
        }

        result.x = (float)System.Math.Round(result.x, 4);
        result.y = (float)System.Math.Round(result.y, 4);

        return result;
    }

    /// <summary>
    /// Null when ControlsData is not GamepadData, so the members here need GamepadData to be
    /// assigned.
    /// </summary>
    public GamepadData Data
    {
        get
        {
            return ControlsData as GamepadData;
        }
    }
}
