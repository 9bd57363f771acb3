/*
 * Keyboard input as a controls scheme that always reports connected. Awake installs a
 * KeyboardData, and every Update polls: arrows, plus letter keys unless LimitedControls is set,
 * give the direction, and key presses are ORed into the snapshot flags so they stay set until the
 * snapshot is reset elsewhere. Space counts as confirm and attack, Return as confirm, Escape as
 * cancel, N and R as the lobby actions.
 */
using UnityEngine;

public class KeyboardControls : AbstractControls {

    private const string VERTICAL = "Vertical";
    private const string HORIZONTAL = "Horizontal";

    void Awake()
    {
        ControlsData = new KeyboardData();
    }

    protected override void Start()
    {
        base.Start();
        mInitialized = true;
    }

    protected override void Update()
    {
        PollKeys();
    }

    public override void PollKeys()
    {
        mCurrentSnapshot.lastDirection = mCurrentSnapshot.direction;
        // No dead zone or normalisation: a diagonal is (1, 1), length about 1.41.
        mCurrentSnapshot.direction = new Vector2(GetHorizontal(), GetVertical());
        mCurrentSnapshot.confirm = mCurrentSnapshot.confirm || Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return);
        mCurrentSnapshot.cancel = mCurrentSnapshot.cancel || Input.GetKeyDown(KeyCode.Escape);
        mCurrentSnapshot.attack = mCurrentSnapshot.attack || Input.GetKeyDown(KeyCode.Space);
        mCurrentSnapshot.releaseAttack = mCurrentSnapshot.releaseAttack || Input.GetKeyUp(KeyCode.Space);
        mCurrentSnapshot.holdConfirm = mCurrentSnapshot.holdConfirm || Input.GetKey(KeyCode.Space) || Input.GetKey(KeyCode.Return);
        mCurrentSnapshot.holdAttack = mCurrentSnapshot.holdAttack || Input.GetKey(KeyCode.Space);
        mCurrentSnapshot.holdCancel = mCurrentSnapshot.holdCancel || Input.GetKey(KeyCode.Escape);
        // Pause comes from the Cancel property rather than a key read here.
        mCurrentSnapshot.pause = mCurrentSnapshot.pause || Cancel;
        mCurrentSnapshot.newLobby = mCurrentSnapshot.newLobby || Input.GetKeyDown(KeyCode.N);
        mCurrentSnapshot.refreshLobbies = mCurrentSnapshot.refreshLobbies || Input.GetKeyDown(KeyCode.R);
    }

    private float GetHorizontal()
    {
        // && binds tighter than ||, so arrow keys count even with LimitedControls and letters only
        // without it; holding both directions gives -1 + 1 = 0.
        float input = 0
            + ((!LimitedControls && (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.Q)) || Input.GetKey(KeyCode.LeftArrow))? -1 : 0)
            + ((!LimitedControls && Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow)) ? 1 : 0);

        return input;
    }

    private float GetVertical()
    {
        float input = 0
            + ((!LimitedControls && (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.Z)) || Input.GetKey(KeyCode.UpArrow)) ? 1 : 0)
            + ((!LimitedControls && Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow)) ? -1 : 0);

        return input;
    }

    public override bool IsConnected()
    {
        return true;
    }
}

/// <summary>
/// Every KeyboardData equals every other, so data lookups match any keyboard controls.
/// </summary>
public class KeyboardData
{
    public override bool Equals(object obj)
    {
        return (obj is KeyboardData);
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
}
