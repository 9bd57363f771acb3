/*
 * A held healing beam that links its wielder to a nearby teammate. While the button is held, the
 * server picks the closest living friendly within range and broadcasts hit and stop notifications
 * to everyone. BeamActivated and BeamDeactivated show or hide the beam and set ProtectedByGun on
 * the target. Non-server peers skip targeting and run only the animation and colour logic.
 */
using UnityEngine;
using Bolt;
using Smooth.Delegates;

public class MedicGun : HoldButtonWeapon {

    private MedicGunBeam mBeam;
    private Character mTarget;
    /// <summary>
    /// The range is in units and compared as a squared distance, so 8 becomes 64.
    /// </summary>
    private float mRange = 8;
    private bool mColorSet;

    protected override void Awake() {
        base.Awake();
        mWeaponType = EPowerUp.MedicGun;
    }

    protected override void Start() {
        base.Start();
        mBeam = GetComponentInChildren<MedicGunBeam>();
    }

    public override bool DoUse(Vector2 aPosition, float aRotation) {
        CheckToSetColor();

        // A repeated use while the beam is already held is refused.
        if (mIsBeingUsed) {
            return false;
        }

        mAnimationHandler.PlayWeaponLoop(GetType().Name);
        mIsBeingUsed = true;

        return true;
    }

    private void CheckToSetColor() {
        // This is retried from DoUse and every FixedUpdate until the team is known (non-zero).
        // Team 1 gets blue, and every other team gets red.
        if(!mColorSet && mCharacter != null && mCharacter.mTeamId != 0) {
            mBeam.SetColor(mCharacter.mTeamId == 1 ? new Color(0.0f, 0.4f, 1.0f) : Color.red);
            mColorSet = true;
        }
    }

    public override void DoStopUse() {
        if (mIsBeingUsed) {
            mAnimationHandler.StopWeaponAnimLoop(GetType().Name);

            mBeam.Deactivate();

            // Only the server announces the end of a link, and only when a target was linked.
            if (mTarget != null && BoltNetwork.isServer) {
                ProtectorGunStopHitNotification aNotification = ProtectorGunStopHitNotification.Create(GlobalTargets.Everyone);
                aNotification.gunHolder = mCharacter.entity;
                aNotification.target = mTarget.entity;
                aNotification.Send();
            }

            mTarget = null;
            mIsBeingUsed = false;
        }
    }

    protected override void FixedUpdate() {
        base.FixedUpdate();

        CheckToSetColor();

        if(!BoltNetwork.isServer) {
            return;
        }

        // The search repeats each physics step until someone is found, and one notification goes
        // out per new target.
        if(mIsBeingUsed && mTarget == null) {
            mTarget = CharacterManager.Instance.GetClosestFriendlyAliveInRange(mCharacter, mRange);
            if(mTarget != null) {
                ProtectorGunHitSomeoneNotification aNotification = ProtectorGunHitSomeoneNotification.Create(GlobalTargets.Everyone);
                aNotification.gunHolder = mCharacter.entity;
                aNotification.target = mTarget.entity;
                aNotification.Send();
                
            }
        }

        if (mTarget != null) {
            // The link drops when the target dies or moves out of range; for example, 9 units
            // apart gives 81 > 64.
            if (!mTarget.IsAlive || (mCharacter.transform.position - mTarget.transform.position).sqrMagnitude > mRange * mRange) {
                ProtectorGunStopHitNotification aNotification = ProtectorGunStopHitNotification.Create(GlobalTargets.Everyone);
                aNotification.gunHolder = mCharacter.entity;
                aNotification.target = mTarget.entity;
                aNotification.Send();
                mTarget = null;
                mBeam.Deactivate();
            }
        }
    }

    public void BeamActivated(Transform aTarget) {
        mBeam.Activate(aTarget);
        aTarget.GetComponent<Character>().ProtectedByGun = true;
    }

    public void BeamDeactivated(Character aTarget) {
        mBeam.Deactivate();
        aTarget.ProtectedByGun = false;
    }
    
}
