using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Carries souls the local player has collected and resolves them when the player reaches their own
/// spawn, dies near an enemy, or dies alone.
/// </summary>
public class SoulHunter : ChainsawBehaviour {

    private List<Soul>      mSouls;

    private Vector3         mSpawnPosition;
    private bool            mIsReadyForCaptureSound;
    private Color           mFxColor;

    private ParticleSystem[] mTempFXs;

    //======================================================================================================
    // FUNCTIONS
    //======================================================================================================

    void Awake() {
        mSouls = new List<Soul>();
        mIsReadyForCaptureSound = true;
    }

    /// <summary>
    /// The spawn position is flattened to y = 0 so the arrival check in Update compares ground
    /// positions only.
    /// </summary>
    public void Init(Vector3 aSpawnPosition, Color aColor) {
        mFxColor = aColor;
        mSpawnPosition = aSpawnPosition;
        mSpawnPosition.y = 0;
    }

    //Only used by local player. Slaves do not receive this.
    public void AddSoul(Soul aSoul) {
        mSouls.Add(aSoul);
    }
	

	void Update () {
	
        // Arrival is tested only while souls are carried; with none, standing on the spawn does
        // nothing.
        if (mSouls.Count > 0) {
            Vector3 p = transform.position;
            p.y = 0;
            // A squared distance of 0.4 is a radius of about 0.63 units around the flattened spawn
            // point.
            if ((p - mSpawnPosition).sqrMagnitude <= 0.4f ) {

                // The sound and effect are throttled to once per 0.5 s, but souls are still
                // delivered and cleared on every arrival.
                if (mIsReadyForCaptureSound)
                {
                    CaptureSouls();

                }

                for (int i = 0; i < mSouls.Count; i++) {
                    mSouls[i].PlayerHasReachedSpawn();
                }
                
                // Clearing stops the same souls being delivered again on the next frame while the
                // player stays on the spawn.
                mSouls.Clear();

            }
        }
	}

    private void CaptureSouls()
    {
        mIsReadyForCaptureSound = false;

        AudioController.Play(ESound.CaptureSoul.ToString(),transform.position);
        // The flag is reset by name through Invoke, so renaming ResetReadyForCaptureSound silently
        // breaks the throttle.
        Invoke("ResetReadyForCaptureSound", 0.5f);

        mTempFXs = FXSpawner.Instance.RequestFX(EFX.CAPTURE_SOULS_FX.Name, transform.position + new Vector3(0f, 2f, 0f)).GetComponentsInChildren<ParticleSystem>();

        // Index 0 is skipped, so the first particle system found keeps its own colour and only the
        // ones after it take the player colour.
        for (int i = 1; i < mTempFXs.Length; i++)
        {
            mTempFXs[i].startColor = mFxColor;
        }
    }

    void ResetReadyForCaptureSound()
    {
        mIsReadyForCaptureSound = true;
    }





    /// <summary>
    /// Souls transfer when the player dies without bringing the souls to his spawn. The souls will be "picked up" by the enemy
    /// </summary>
    public void TransferSouls(Character aNewOwner) {
        // With no souls carried, nothing plays and no owner changes.
        if (mSouls.Count > 0) {
            AudioController.Play(ESound.TransferSouls.ToString(),transform.position);
            for (int i = 0; i < mSouls.Count; i++) {
                mSouls[i].ChangeOwner(aNewOwner);
            }

            mSouls.Clear();
        }
    }

    /// <summary>
    /// Souls are killed when the player dies without bringing the souls to his spawn. No enemy nearby to pick the souls up.
    /// </summary>
    public void KillSouls() {
        // With no souls carried, no sound plays.
        if (mSouls.Count > 0) {
            AudioController.Play(ESound.SoulsKilled.ToString(),transform.position);
            for (int i = 0; i < mSouls.Count; i++) {
                mSouls[i].Kill();
            }

            mSouls.Clear();
        }
    }

    //======================================================================================================
    // GETTERS N SETTERS
    //======================================================================================================
    public int SoulCount {
        get {
            return mSouls.Count;
        }
    }
}
