/*
 * A team crystal that loses life only to Drill hits. The owner subtracts the damage and writes the
 * remaining count to the networked hitsLeft state. Each peer's callback copies that into mLife,
 * picks one of five sprite states and runs Die once life reaches zero. The owner also broadcasts a
 * destroyed notification naming the attacker, and every peer plays the hit effect and sound.
 */
using UnityEngine;
using System.Collections;

public class MobaCrystal : Bolt.EntityBehaviour<ICrystalState>, IHitable {
    private const string BLUE_CRYSTAL_HIT = "BlueCrystalHit";
    private const string RED_CRYSTAL_HIT = "RedCrystalHit";
    private const string BLUE_CRYSTAL_EXPLOSION = "BlueCrystalExplosion";
    private const string RED_CRYSTAL_EXPLOSION = "RedCrystalExplosion";

    private const string HITS_LEFT_CALLBACK = "hitsLeft";

    private const string STATE_1 = "State1";
    private const string STATE_2 = "State2";
    private const string STATE_3 = "State3";
    private const string STATE_4 = "State4";
    private const string STATE_5 = "State5";

    private bool mIsAlive = true;
    public int mTeamId;
    private tk2dSpriteAnimator mVisualStates;
    private bool mInitialized;
    /// <summary>
    /// Overwritten from hitsLeft in OnHitsLeftChanged; the real starting value comes from the
    /// objective's CrystalLife.
    /// </summary>
    private int mLife = 24;
    private MobaLevelObjective mLevelObjective;
    private ParticleSystem mFog;


    public override void Attached() {
        base.Attached();

        mFog = GetComponentInChildren<ParticleSystem>();

        StartCoroutine(WaitForLevelManager());
    }

    protected void OnDead() {
    }

    protected IEnumerator WaitForLevelManager() {
        // Waits in 0.2 second steps until both the manager and its objective exist, because
        // SetVisualState divides by the objective's CrystalLife.
        while (LevelManager.Instance == null || LevelManager.Instance.Objective == null) {
            yield return new WaitForSeconds(0.2f);
        }

        mLevelObjective = LevelManager.Instance.Objective as MobaLevelObjective;

        // Only the owner seeds hitsLeft; other peers receive it through state replication.
        if (this.entity.isOwner) {
            state.hitsLeft = mLevelObjective.CrystalLife;
        }

        state.AddCallback(HITS_LEFT_CALLBACK, OnHitsLeftChanged);
    }

    protected void OnHitsLeftChanged() {
        mLife = state.hitsLeft;

        SetVisualState();

        // mInitialized becomes true only after a positive life has been seen, so a zero or unset
        // value arriving first cannot destroy the crystal.
        if (mLife > 0 && !mInitialized) {
            mInitialized = true;
        }

        if (mLife <= 0 && mInitialized) {
            Die();
        }
    }

    public void OnHit(Character aCharacter, EPowerUp aType, int aDamage) {
        if (mIsAlive && aType == EPowerUp.Drill) {
            if (this.entity.isOwner) {
                mLife -= aDamage;
                state.hitsLeft = mLife;

                // The zero check runs on the owner only, so the destroyed notification is sent
                // from a single place.
                if (mLife <= 0) {
                    MobaCrystalDestroyedNotification lNotification = MobaCrystalDestroyedNotification.Create(Bolt.GlobalTargets.Everyone);
                    lNotification.destroyer = aCharacter.entity;
                    lNotification.Send();
                }
            }

            // Team 1 uses the blue effect and any other id the red; the effect spawns at height 3,
            // nudged 0.4 along the crystal's up axis.
            FXSpawner.Instance.RequestFX(mTeamId == 1 ? BLUE_CRYSTAL_HIT : RED_CRYSTAL_HIT, new Vector3(transform.position.x, 3.0f, transform.position.z) + transform.up * 0.4f);
            AudioController.Play(ESound.CrystalHit.ToString(), transform);
        }
    }

    private void SetVisualState() {
        if (mVisualStates == null) {
            mVisualStates = GetComponentInChildren<tk2dSpriteAnimator>();
        }

        // Example with CrystalLife 24: 13 left gives 0.54 and State2. 6 left gives exactly 0.25,
        // which fails the > 0.25 test and plays State4. 0 or less plays State5.
        float lProgress = (float)mLife / (float)mLevelObjective.CrystalLife;
        if (lProgress > 0.75f) {
            mVisualStates.Play(STATE_1);
        }
        else if (lProgress > 0.5f) {
            mVisualStates.Play(STATE_2);
        }
        else if (lProgress > 0.25f) {
            mVisualStates.Play(STATE_3);
        }
        else if (lProgress > 0.0f) {
            mVisualStates.Play(STATE_4);
        }
        else {
            mVisualStates.Play(STATE_5);
        }
    }

    private void Die() {
        mFog.Stop();

        AudioController.Play(ESound.CrystalExplosion.ToString(), transform);
        if (mTeamId == 1) {
            AudioController.Play(ESound.BlueCrystalDestroyed.ToString(), 1.0f, 0.3f, 0.0f);
            FXSpawner.Instance.RequestFX(BLUE_CRYSTAL_EXPLOSION, new Vector3(transform.position.x, 3.0f, transform.position.z) + transform.up * 0.4f);
        }
        else {
            AudioController.Play(ESound.RedCrystalDestroyed.ToString(), 1.0f, 0.3f, 0.0f);
            FXSpawner.Instance.RequestFX(RED_CRYSTAL_EXPLOSION, new Vector3(transform.position.x, 3.0f, transform.position.z) + transform.up * 0.4f);
        }

        // With mIsAlive false OnHit ignores all later hits, and the collider is switched off as
        // well.
        mIsAlive = false;
        GetComponent<Collider>().enabled = false;
    }

    public bool IsAlive {
        get { return mIsAlive; }
    }
}
