/*
 * A melee drill whose behaviour depends on its level. At level 1, each accepted use turns on the
 * trigger collider for one swing. During that swing every IHitable it touches is damaged at most
 * once, and OnWeaponUsed then turns the collider off and clears the hit list. At level 2, holding
 * the button keeps the collider on and loops the animation and sound, and overlapping targets are
 * hit on every physics step until DoStopUse. OnTriggerStay routes each collider by layer
 * (characters, walls, grind sound, crystals) before HitTarget and DoHit apply damage.
 */
using System.Collections.Generic;
using UnityEngine;
using SmoothMoves;
using System;

public class Drill : HoldButtonWeapon{
    /// <summary>
    /// This is the method name passed to Invoke, so it must match ResetAutoDrillForMobaCrystal
    /// exactly or the crystal cooldown never ends.
    /// </summary>
    private const string RESET_AUTO_DRILL_FOR_MOBA_CRYSTAL = "ResetAutoDrillForMobaCrystal";
    private const string CRYSTALOR_EYE = "CrystalorEye";

    private List<GameObject> mTargetHit;
    private AudioObject mDrillLoopSound;
    private bool mIsOnSameTeam;
    /// <summary>
    /// This is false for 0.25 s after a crystal is struck, which limits crystal damage to one hit
    /// per window.
    /// </summary>
    private bool mCanHitMobaCrystalWithAutoDrill;
    /// <summary>
    /// This holds the server time when the level 2 loop started, and is used for the AutoDrillTime
    /// stat.
    /// </summary>
    private float mStartTime;

    protected override void Awake() {
        base.Awake();
        mWeaponType = EPowerUp.Drill;
        mTargetHit = new List<GameObject>();
        mUseTime = 0.05f;
        mReloadTime = 0.2f;
        mMaxLevel = 2;
        mDamage = 1;
    }

    protected override void Start() {
        // The collider is disabled before base.Start, so the drill damages nothing until it is
        // used.
        collider.enabled = false;
        base.Start();
    }

    public override bool DoUse(Vector2 aPosition, float aRotation) {
        // Level 1 goes through the base DoUse check. Level 2 skips that check and starts a loop
        // that lasts until DoStopUse.
        if (mLevel == 1) {
            if(base.DoUse(aPosition, aRotation)) {
                AudioController.Play(ESound.DrillSingle.ToString(), transform);
                collider.enabled = true;
                StatsTracker.Instance.UpdateStateWithPlayer(mCharacter, ETrackedStat.DrillUsed, 1);
                return true;
            }
        }
        else if(mLevel == 2) {
            mAnimationHandler.PlayWeaponLoop(GetType().Name);
            mDrillLoopSound = AudioController.Play(ESound.DrillLoop.ToString(), transform);
            mIsBeingUsed = true;
            collider.enabled = true;
            // DoStopUse reports the loop length from this value; for example, a start of 10.0 and
            // a stop of 13.5 reports 3.5 seconds.
            mStartTime = BoltNetwork.serverTime;
            return true;
        }

        return false;
    }

    protected override void SendUseNetwork() {
        // Level 1 sends a one-off Attack on the synced state, while level 2 sets the held flag
        // from HoldButtonWeapon; any other level sends nothing.
        if(mLevel == 1) {
            mCharacter.state.Attack();
        }
        else if (mLevel == 2) {
            base.SendUseNetwork();
        }
    }

    protected override void SendStopUseNetwork() {
        // Only level 2 has a held state to clear.
        if(mLevel == 2) {
            base.SendStopUseNetwork();
        }
    }

    public override void Reset() {
        base.Reset();
        // This ends any running level 2 loop before the collider is forced off and crystal hits
        // are allowed again.
        DoStopUse();
        collider.enabled = false;
        mCanHitMobaCrystalWithAutoDrill = true;
        mIsStandardWeapon = true;
    }

    public override void Upgrade() {
        base.Upgrade();
        // An upgraded drill is no longer the standard weapon; Reset restores that.
        mIsStandardWeapon = false;
    }

    public override void DoStopUse() {
        // The guard makes repeat calls and level 1 calls do nothing, so the stat is reported once
        // per loop.
        if (mIsBeingUsed && mLevel == 2) {
            mAnimationHandler.StopWeaponAnimLoop(GetType().Name);
            if(mDrillLoopSound != null) {
                mDrillLoopSound.Stop(0.1f);
            }
            mIsBeingUsed = false;
            collider.enabled = false;
            // This cancels any pending crystal reset from OnTriggerStay, then schedules a fresh
            // one 0.25 s from now.
            CancelInvoke();
            Invoke(RESET_AUTO_DRILL_FOR_MOBA_CRYSTAL, 0.25f);
            StatsTracker.Instance.UpdateStateWithPlayer(mCharacter, ETrackedStat.AutoDrillTime, BoltNetwork.serverTime - mStartTime);
        }
    }

    protected override void OnWeaponUsed() {
        base.OnWeaponUsed();
        // This ends a level 1 swing: the collider goes off and the hit list is cleared, so the
        // next swing can strike the same targets again.
        collider.enabled = false;
        mTargetHit.Clear();
    }

    private void OnTriggerStay(Collider aCollider) {

        // While the game is paused the drill deals no damage, destroys no walls and plays no
        // sounds.
        if(PauseManager.Instance.IsGamePaused) {
            return;
        }

        var aHitable = aCollider.gameObject.GetInterface<IHitable>();
        var aShouldHit = aHitable != null;

        // Colliders on layer 10 carry a Character. The wielder itself and any teammate are never
        // hit.
        if (aCollider.gameObject.layer.Equals(10)) {

            if (aCollider.gameObject.Equals(mCharacter.gameObject)) {
                aShouldHit = false;
            }
            else {
                mIsOnSameTeam = aCollider.gameObject.GetComponent<Character>().TeamId == Character.TeamId;
                aShouldHit = aShouldHit && !mIsOnSameTeam;
            }
        }
        else if(aCollider.gameObject.layer.Equals(8)) {
            // Only the machine that handles this character asks WallManager to destroy the wall,
            // so the request does not come from every peer.
            if(mCharacter.IsCharacterIsHandledByMe) {
                WallManager.Instance.DestroyWall(aCollider.gameObject, mCharacter);
            }
        }
        else if (aCollider.gameObject.layer.Equals(9)) {
            // This sound plays on every physics step that the contact lasts.
            AudioController.Play(ESound.DrillGrind.ToString(), transform);
        }
        else if (aCollider.gameObject.layer.Equals(25)) {
            // The first contact clears the flag, and any later crystal contact within 0.25 s is
            // ignored.
            if (!mCanHitMobaCrystalWithAutoDrill) {
                aShouldHit = false;
            }
            else {
                mCanHitMobaCrystalWithAutoDrill = false;
                Invoke(RESET_AUTO_DRILL_FOR_MOBA_CRYSTAL, 0.25f);
                var aCrystal = aCollider.gameObject.GetComponent<MobaCrystal>();
                // The crystal is hit unless it and the wielder are both team 1 or both team 2. For
                // example, crystal 1 with wielder 2 is a hit, and team 0 on either side is also a
                // hit.
                aShouldHit = !((aCrystal.mTeamId == 1 && mCharacter.TeamId == 1) || (aCrystal.mTeamId == 2 && mCharacter.TeamId == 2));
            }
        }

        if (aShouldHit) {
            HitTarget(aCollider.gameObject);
        }
    }

    private void ResetAutoDrillForMobaCrystal() {
        mCanHitMobaCrystalWithAutoDrill = true;
    }

    public override bool HitTarget(GameObject aGameObject) {

        // Level 1 skips targets already struck this swing. Other levels hit on every call, so a
        // level 2 drill damages each overlapping target on every physics step.
        if (mLevel == 1) {
            if (!mTargetHit.Contains(aGameObject)) {
                return DoHit(aGameObject);
            }
        }
        else {
            return DoHit(aGameObject);
        }

        return false;
    }

    private bool DoHit(GameObject aGameObject) {
        var aHitable = aGameObject.GetInterface<IHitable>();

        if(aHitable != null) {
            // Objects whose name contains CrystalorEye take damage but get no hit sound.
            if(!aGameObject.name.Contains(CRYSTALOR_EYE)) {
                AudioController.Play(ESound.SwordHit.ToString(), transform.position, null);
            }
            // Recording the target makes level 1 HitTarget ignore it until OnWeaponUsed clears the
            // list.
            mTargetHit.Add(aGameObject);
            aHitable.OnHit(mCharacter, mWeaponType, mDamage);
            return true;
        }

        return false;
    }

    public override void AttachToVisual(BoneAnimation aVisual) {
        // A missing DrillMesh bone is only logged, and the attach is still attempted.
        if(null == aVisual.GetBoneTransform("DrillMesh")) {
            Debug.Log("DRILL PROBLEM!!!", gameObject);
        }
        aVisual.AttachTransform(transform, "DrillMesh");
    }
}
