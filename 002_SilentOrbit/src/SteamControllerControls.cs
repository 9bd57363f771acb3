/*
 * Reads a Steam controller, chosen by the index in SteamControllerData, each frame, keeping the
 * previous and current states. The left pad gives the direction through a dead zone; the right
 * pad's X axis gives everything else, with confirm and cancel as edges from near zero to beyond
 * plus or minus 500, holds as both frames beyond 500, and release as going from beyond 500 back
 * inside it. These input properties compute from the two states instead of snapshot flags.
 */
using UnityEngine;
using Steamworks;

public class SteamControllerControls : AbstractControls {

    private SteamControllerState_t mLastControllerState;
    private SteamControllerState_t mCurrentControllerState;

    protected override void Start()
    {
        base.Start();

        // The state struct still holds default values here, so the direction starts from them; the
        // first real read follows.
        mCurrentSnapshot.direction = new Vector2(mCurrentControllerState.sLeftPadX, mCurrentControllerState.sLeftPadY);
        SteamController.GetControllerState((uint) Data.gamepadIndex, out mCurrentControllerState);
        // Both states hold the first reading before Update starts shifting them.
        mLastControllerState = mCurrentControllerState;
        mInitialized = true;
    }

    protected override void Update()
    {
        mLastControllerState = mCurrentControllerState;
        SteamController.GetControllerState((uint)Data.gamepadIndex, out mCurrentControllerState);
        // Pad axes are divided by short.MaxValue to span about -1 to 1; 16384 gives about 0.5,
        // which the dead zone maps to about 0.333.
        mCurrentSnapshot.direction = ComputeJoystickInputs(mCurrentControllerState.sLeftPadX / (float) short.MaxValue, mCurrentControllerState.sLeftPadY / (float)short.MaxValue, 0.25f);
    }

    public override Vector2 Direction
    {
        get
        {
            return mCurrentSnapshot.direction;
        }
    }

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

        return result;
    }

    public override bool Confirm
    {
        get
        {
            // Previous X 3 and current 800 confirms; previous 600 does not. Each read that sees
            // the edge also sends a haptic pulse, including reads through HitAttack and
            // AnyButtonDown.
            bool confirm = Mathf.Abs(mLastControllerState.sRightPadX) < 10 && mCurrentControllerState.sRightPadX > 500;
            if (confirm)
            {
                SteamController.TriggerHapticPulse((uint) Data.gamepadIndex, ESteamControllerPad.k_ESteamControllerPad_Right, 500);
            }
            return confirm;
        }
    }

    public override bool Cancel
    {
        get
        {
            bool cancel = Mathf.Abs(mLastControllerState.sRightPadX) < 10 && mCurrentControllerState.sRightPadX < -500;
            if (cancel)
            {
                SteamController.TriggerHapticPulse((uint)Data.gamepadIndex, ESteamControllerPad.k_ESteamControllerPad_Right, 500);
            }
            return cancel;
        }
    }

    public override bool HitAttack
    {
        get
        {
            return Confirm || Cancel;
        }
    }

    public override bool HoldConfirm
    {
        get
        {
            // Abs on the previous value means a frame far left followed by one far right also
            // counts as holding confirm.
            return Mathf.Abs(mLastControllerState.sRightPadX) > 500 && mCurrentControllerState.sRightPadX > 500;
        }
    }

    public override bool HoldingCancel
    {
        get
        {
            return Mathf.Abs(mLastControllerState.sRightPadX) > 500 && mCurrentControllerState.sRightPadX < -500;
        }
    }

    public override bool HoldingAttack
    {
        get
        {
            return HoldingCancel || HoldConfirm;
        }
    }

    public override bool HitAttackUp
    {
        get
        {
            return Mathf.Abs(mLastControllerState.sRightPadX) > 500 && Mathf.Abs(mCurrentControllerState.sRightPadX) < 500;
        }
    }

    public override bool AnyButtonDown
    {
        get
        {
            return Cancel || Confirm || Direction.magnitude > 0;
        }
    }

    public SteamControllerData Data
    {
        get
        {
            return ControlsData as SteamControllerData;
        }
    }
}

public class SteamControllerData
{
    public int gamepadIndex;

    public SteamControllerData(int aIndex)
    {
        gamepadIndex = aIndex;
    }

    public override bool Equals(object obj)
    {
        bool isSameType = (obj is SteamControllerData);

        return isSameType && (obj as SteamControllerData).gamepadIndex == gamepadIndex;
    }
}
