using UnityEngine;

/// <summary>
/// AbstractControls encapsulates the operations of reading the state of a physical or virtual control
/// for the game.  To use the AbstractControls, Pollkeys must be invoked to sample the state of the physical
/// controller. The AbstractControls will retain the state until PollKeys is invoked again.
/// The virtual controls used for character control will clear after a frame,
/// since press/release events will session. The state of directional control
/// will not be cleared since these may be used for button mashing.
/// </summary>
public class AbstractControls : ChainsawBehaviour
{
    #region Protected Attributes

    protected bool mInitialized = false;
    protected bool mRumbling = false;

    protected bool mLimitedControls = false;
    protected bool mOverriddenControls = false;

    /// <summary>
    /// When true, one-shot commands are cleared in every LateUpdate.
    /// </summary>
    protected bool mAutoClear = true;

    private PlatformUser mPlatformUser;

    protected ControlsSnapshot mCurrentSnapshot = new ControlsSnapshot();
    protected ControlsSnapshot mBackupSnapshot = new ControlsSnapshot();

    #endregion

    #region Public Methods

    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {
    }

	/// <summary>
	/// Poll for input commands. These will be cleared in a LateUpdate call.
	/// </summary>
	public virtual void PollKeys()
    {
    }

	/// <summary>
	/// Clears control commands that should only be one-shots
	/// </summary>
    public virtual void ClearControls()
    {
        // Hold flags are cleared too, so a held button must be polled again each frame to stay
        // true.
        mCurrentSnapshot.holdAttack = false;
        mCurrentSnapshot.holdCancel = false;
        mCurrentSnapshot.holdConfirm = false;

        mCurrentSnapshot.cancel = false;
        mCurrentSnapshot.attack = false;
        mCurrentSnapshot.releaseAttack = false;
        mCurrentSnapshot.pause = false;
        mCurrentSnapshot.confirm = false;
        
        mCurrentSnapshot.refreshLobbies = false;
        mCurrentSnapshot.newLobby = false;

        mCurrentSnapshot.leftShoulderButton = false;
        mCurrentSnapshot.rightShoulderButton = false;
    }

    public virtual void ClearMovement()
    {
        // Movement is cleared only here, never by ClearControls.
        mCurrentSnapshot.direction.Set(0, 0);

        mCurrentSnapshot.lastDirection.Set(0, 0);
    }

    // Called after all commands have been processed

    private void LateUpdate()
    {
        // LateUpdate comes after every Update, so this frame's readers see the commands before
        // they clear.
        if (mAutoClear)
        {
            ClearControls();
        }
    }

    public void SetUser(PlatformUser aUser)
    {
        mPlatformUser = aUser;
    }

    public virtual bool IsConnected()
    {
        return false;
    }

    protected void OnInputRemoved()
    {

    }

    public PlatformUser User
    {
        get
        {
            return mPlatformUser;
        }
    }

    /// <summary>
    /// Auto-property with no backing logic; subclasses may hold platform data here.
    /// </summary>
    public virtual object ControlsData
    {
        get; set;
    }

    // Can be used with animations that accept -1 to 1 values

    public virtual Vector2 Direction
    {
        get
        {
            // Overriding hides the value but keeps it stored.
            if (mOverriddenControls)
            {
                return Vector2.zero;
            }

            return mCurrentSnapshot.direction;
        }
        set
        {
            // The old value moves into lastDirection first, which lets a fresh push be detected as
            // zero-to-nonzero.
            mCurrentSnapshot.lastDirection.Set(mCurrentSnapshot.direction.x, mCurrentSnapshot.direction.y);
            // Each axis is clamped to -1..1.
            mCurrentSnapshot.direction.Set(Mathf.Clamp(value.x, -1.0f, 1.0f), Mathf.Clamp(value.y, -1.0f, 1.0f));
        }
    }

    public virtual Vector2 LastDirection
    {
        get
        {
            if (mOverriddenControls)
            {
                return Vector2.zero;
            }

            return mCurrentSnapshot.lastDirection;
        }
    }

    /// <summary>
    /// Get the new lobby control
    /// </summary>
    public virtual bool NewLobbyPressed
    {
        get
        {
            return mCurrentSnapshot.newLobby && !mOverriddenControls;
        }
        set
        {
            mCurrentSnapshot.newLobby = value;
        }
    }

    /// <summary>
    /// Get the refresh lobby control
    /// </summary>
    public virtual bool RefreshLobbyPressed
    {
        get
        {
            return mCurrentSnapshot.refreshLobbies && !mOverriddenControls;
        }
        set
        {
            mCurrentSnapshot.refreshLobbies = value;
        }
    }

    /// <summary>
    /// Get the attacking control. 
    /// </summary>
    public virtual bool HoldingAttack
    {
        get
        {
            return mCurrentSnapshot.holdAttack && !mOverriddenControls;
        }
        set
        {
            mCurrentSnapshot.holdAttack = value;
        }
    }

	public virtual bool HitAttack
	{
		get
		{
            return mCurrentSnapshot.attack && !mOverriddenControls;
		}
		set
		{
            mCurrentSnapshot.attack = value;
		}
	}

    public virtual bool HitAttackUp
    {
        get
        {
            return mCurrentSnapshot.releaseAttack && !mOverriddenControls;
        }
        set
        {
            mCurrentSnapshot.releaseAttack = value;
        }
    }

    public virtual bool AnyButtonDown
    {
        get
        {
            return IsAnythingDownTouched;
        }
    }

    /// <summary>
    /// Get the confirm(accept) control
    /// </summary>
    public virtual bool Confirm
    {
        get
        {
            return mCurrentSnapshot.confirm && !mOverriddenControls;
        }
        set
        {
            mCurrentSnapshot.confirm = value;
        }
    }

    /// <summary>
    /// Get the confirm(accept) control
    /// </summary>
    public virtual bool HoldConfirm
    {
        get
        {
            return mCurrentSnapshot.holdConfirm && !mOverriddenControls;
        }
        set
        {
            mCurrentSnapshot.holdConfirm = value;
        }
    }

    /// <summary>
    /// Get the cancel(back) control
    /// </summary>
    public virtual bool Cancel
    {
        get
        {
            return mCurrentSnapshot.cancel && !mOverriddenControls;
        }
        set
        {
            mCurrentSnapshot.cancel = value;
        }
    }

    public virtual bool HoldingCancel
    {
        get
        {
            return mCurrentSnapshot.holdCancel && !mOverriddenControls;
        }
        set
        {
            mCurrentSnapshot.holdCancel = value;
        }
    }

    /// <summary>
    /// Read the type of pause selected (router or game) from this controller
    /// </summary>
    public virtual bool PauseGame
    {
        get
        {
            return mCurrentSnapshot.pause && !mOverriddenControls;
        }
    }

    public void DoSnapshot()
    {
        // A copy by value, so later changes to the current snapshot leave the backup intact.
        mBackupSnapshot.CopySnapshot(mCurrentSnapshot);
    }

    public void RevertSnapshot()
    {
        mCurrentSnapshot.CopySnapshot(mBackupSnapshot);
    }

    public bool Initialized
    {
        get
        {
            return mInitialized;
        }
    }

    public virtual void StartRumble()
    {
        mRumbling = true;
    }

    public virtual void StopRumble()
    {
        mRumbling = false;
    }

    public bool IsAnythingDownTouched
    {
        get
        {
            // A stick counts only on the frame it leaves rest. Example: last (0,0) and now (1,0).
            // Pause and shoulder buttons are not included.
            return (Cancel || Confirm || HitAttack || (Direction.sqrMagnitude != 0 && LastDirection.sqrMagnitude == 0)) && !mOverriddenControls;
        }
    }

    #endregion

    #region Public Attributes

    public bool Rumbling
    {
        get
        {
            return mRumbling;
        }
    }

    public bool LimitedControls
    {
        get
        {
            return mLimitedControls;
        }
        set
        {
            mLimitedControls = value;
        }
    }

    public bool OverriddenControls
    {
        get
        {
            return mOverriddenControls;
        }
        set
        {
            mOverriddenControls = value;
        }
    }

    public bool AutoClear
    {
        get
        {
            return mAutoClear;
        }
        set
        {
            mAutoClear = value;
        }
    }

    public bool LeftShoulderDown
    {
        get
        {
            // Shoulder buttons ignore the override flag.
            return mCurrentSnapshot.leftShoulderButton;
        }
    }

    public bool RightShoulderDown
    {
        get
        {
            return mCurrentSnapshot.rightShoulderButton;
        }
    }

    #endregion
}

/// <summary>
/// This class represents the controls at a given moment in time
/// </summary>
public class ControlsSnapshot
{
    #region Public Methods
    public ControlsSnapshot()
    {
        // clear the snapshot
        direction = new Vector2();
        // Vectors are allocated once; CopySnapshot writes into them in place.
        lastDirection = new Vector2();

        holdConfirm = false;
        confirm = false;
        holdCancel = false;
        cancel = false;
        attack = false;
        holdAttack = false;
        releaseAttack = false;
        pause = false;
        newLobby = false;
        refreshLobbies = false;
        leftShoulderButton = false;
        rightShoulderButton = false;
    }

    public void CopySnapshot(ControlsSnapshot aSnapshot)
    {
        direction.Set(aSnapshot.direction.x, aSnapshot.direction.y);
        lastDirection.Set(aSnapshot.lastDirection.x, aSnapshot.lastDirection.y);

        holdConfirm = aSnapshot.holdConfirm;
        confirm = aSnapshot.confirm;
        holdCancel = aSnapshot.holdCancel;
        cancel = aSnapshot.cancel;
        attack = aSnapshot.attack;
        holdAttack = aSnapshot.holdAttack;
        releaseAttack = aSnapshot.releaseAttack;
        pause = aSnapshot.pause;
        newLobby = aSnapshot.newLobby;
        refreshLobbies = aSnapshot.refreshLobbies;
        leftShoulderButton = aSnapshot.leftShoulderButton;
        rightShoulderButton = aSnapshot.rightShoulderButton;
    }

    #endregion

    #region Public Attributes

    public Vector2 direction;

    public Vector2 lastDirection;

    public bool holdConfirm;

    public bool confirm;

    public bool holdCancel;

    public bool cancel;

    public bool attack;

    public bool holdAttack;

    public bool releaseAttack;

    public bool pause;

    public bool newLobby;

    public bool refreshLobbies;

    public bool leftShoulderButton;

    public bool rightShoulderButton;

    #endregion
}

public class ControlsEvent
{
    /// <summary>
    /// Event name strings for controller connection changes.
    /// </summary>
    public const string CONTROLLER_DISCONNECT = "controller_disconnected";
    public const string CONTROLLER_CONNECT = "controller_connected";
}
