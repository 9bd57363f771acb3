/*
 * A held automatic gun: while the button is held, the peer handling the wielder spawns a networked
 * bullet every 0.07 s of server time. Each bullet is turned by the next offset from a fixed cycle.
 * Every peer runs the looping sound and colour logic. Freezing ends the hold, so the weapon must
 * be used again. Two muzzle effects attached to the character alternate through PlayShootEffect.
 */
using SmoothMoves;
using UnityEngine;
using Bolt;

public class Minigun : HoldButtonWeapon {
    private const string MINIGUN = "Minigun";
    private const string MINIGUN_SHOOT_FX_1 = "MinigunShootFx1";
    private const string MINIGUN_SHOOT_FX_2 = "MinigunShootFx2";

    private float mShootTimer;
    private ParticleSystem mShootFx1;
    private ParticleSystem mShootFx2;
    private bool mIsColorSet;
    private int mShootFxId = 1;
    private float mShootDelay = 0.07f;
    /// <summary>
    /// There are fifteen yaw offsets in degrees, read in order and repeated, so the spread pattern
    /// is the same every cycle.
    /// </summary>
    private readonly float[] randomValues = {0, 4, -3.4f, -4, 2.5f, 3, -2, 4.1f, -4, 5, 3.2f, -3, -2, 5, -3};
    private int mCurrentIndex = 0;
    private AudioObject mShootSound;

    protected override void Awake() {
        base.Awake();
        mWeaponType = EPowerUp.Minigun;
        mShootFx1 = gameObject.GetChildByName(MINIGUN_SHOOT_FX_1).GetComponent<ParticleSystem>();
        mShootFx2 = gameObject.GetChildByName(MINIGUN_SHOOT_FX_2).GetComponent<ParticleSystem>();
        // The effects are reparented to the character at a fixed local offset, so mCharacter must
        // already be set when Awake runs.
        mShootFx1.transform.parent = mCharacter.transform;
        mShootFx2.transform.parent = mCharacter.transform;
        mShootFx1.transform.localPosition = new Vector3(1.75f, 2f, -0.2f);
        mShootFx2.transform.localPosition = new Vector3(1.75f, 2f, -0.2f);
    }

    public override bool DoUse(Vector2 aPosition, float aRotation) {
        if (!mIsBeingUsed && !mCharacter.IsFrozen) {
            mShootFx1.startColor = ColorUtil.GetColor(mCharacter);
            mShootFx2.startColor = ColorUtil.GetColor(mCharacter);
            mAnimationHandler.PlayWeaponLoop(MINIGUN);
            // The first check is against 0.07 + 0.07 = 0.14, which a running session's server time
            // normally exceeds, so the first bullet fires on the next owner update.
            mShootTimer = mShootDelay;
            mIsBeingUsed = true;
            return true;
        }

        return false;
    }

    protected override void Update() {
        base.Update();

        // Neither the shared nor the owner update runs until the Bolt session is up.
        if (!BoltGameStarter.Instance.BoltRunning) {
            return;
        }

        MinigunAllUpdate();

        if (!mCharacter.IsCharacterIsHandledByMe) {
            return;
        }

        MinigunOwnerUpdate();
    }

    protected void MinigunAllUpdate() {
        if (mIsBeingUsed && !mCharacter.IsFrozen) {
            // The loop clip restarts whenever it finishes, but not while the game is paused.
            if (mShootSound == null || (!mShootSound.IsPlaying() && !PauseManager.Instance.IsGamePaused)) {
                if (!mIsColorSet) {
                    mIsColorSet = true;
                    mShootFx1.startColor = ColorUtil.GetColor(mCharacter);
                    mShootFx2.startColor = ColorUtil.GetColor(mCharacter);
                }
                mShootSound = AudioController.Play(ESound.MinigunShotLoop.ToString(), transform);
            }
        }
        else {
            // When the gun is released or frozen, the hold is cleared here as well as the sound,
            // so after a freeze the weapon must be used again.
            mIsBeingUsed = false;
            if (mShootSound != null) {
                mShootSound.Stop();
                mShootSound = null;
            }
        }
    }

    protected void MinigunOwnerUpdate() {
        // For example, a last shot at 10.00 means the next fires at or after 10.07.
        if (mIsBeingUsed && !mCharacter.IsFrozen && mShootTimer + mShootDelay <= BoltNetwork.serverTime) {
            ShootBullet();
            mShootTimer = BoltNetwork.serverTime;
        }
    }

    protected float GetRotationOffset() {
        float aOffset = randomValues[mCurrentIndex];
        // The index wraps after the last entry, so 14 becomes 0.
        mCurrentIndex = (mCurrentIndex + 1) % randomValues.Length;
        return aOffset;
    }

    public void PlayShootEffect() {
        if (mShootFxId == 1) {
            mShootFxId = 2;
            mShootFx1.Play();
        }
        else {
            mShootFxId = 1;
            mShootFx2.Play();
        }
    }

    protected void ShootBullet() {
        var aToken = new ProjectileToken();
        aToken.weaponPlayer =  mCharacter.entity;
        var aRotation = transform.rotation.eulerAngles;
        aRotation.x = 0;
        // Bullets leave at the weapon's yaw plus 90 degrees plus the offset, with pitch zeroed.
        aRotation.y += 90 + GetRotationOffset();
        BoltNetwork.Instantiate(BoltPrefabs.MinigunBullet, aToken, transform.position, Quaternion.Euler(aRotation));
    }

    public override void DoStopUse() {
        if (mIsBeingUsed) {
            mAnimationHandler.StopWeaponAnimLoop(GetType().Name);
            mIsBeingUsed = false;
        }
    }
}
