/*
 * Kamikaze turns a character into a timed bomb. Activate attaches a trail, adds 3 speed, plays a
 * looping sound and schedules Explode after 3 s. While active on the peer that handles the
 * character, FixedUpdate rams nearby walls and enemies. Explode kills the character and plays FX.
 * On the handling peer it also destroys walls and hits every non-teammate hittable within
 * mExplosionRadius. ForceExplode skips the wait. Explode does not clear mIsActive; Reset does.
 */
using UnityEngine;
using System.Collections.Generic;

public class Kamikaze : ChainsawBehaviour {

    //======================================================================================================
    // PROPERTIES
    //======================================================================================================
    public GameObject berserkerTrailFx;
    private Character mCharacter;
    private float mExplosionRadius = 5;

    /// <summary>
    /// Explosion targets come from HittableManager.GetAllHittablesInRange.
    /// </summary>
    private List<Character> mExplosionHits;

    //======================================================================================================
    // PROPERTIES
    //======================================================================================================
    private AudioObject mKamikazeSound;
    private bool mIsActive;
    private ParticleSystem mTrailFx;
    private Character mTempCharacter;

    private CapsuleCollider mCharacterCollider;
    private Collider[] mColliders;

    //======================================================================================================
    // FUNCTIONS
    //======================================================================================================
    void Awake() {
        mCharacter = GetComponent<Character>();
        mCharacterCollider = GetComponent<CapsuleCollider>();
    }

    public void Reset() {
        mIsActive = false;
    }

    public void Activate() {
	    Vector3 p = transform.position;
        p.y = -2;
        // The trail is spawned 2 below the character and then parented to it so it follows while
        // active.
        mTrailFx = ((GameObject) Instantiate(berserkerTrailFx, p, berserkerTrailFx.transform.rotation)).GetComponent<ParticleSystem>();
        mTrailFx.transform.parent = transform;
	    mTrailFx.Play();

	    mIsActive = true;

        mKamikazeSound = AudioController.Play(ESound.Kamikaze.ToString(), transform);
        mCharacter.AddSpeed(3);

        // Explode runs after 3 s unless ForceExplode cancels it first.
        Invoke("Explode", 3);
    }

    public void ForceExplode() {
        // CancelInvoke with no arguments cancels every pending Invoke on this behaviour, not only
        // Explode.
        CancelInvoke();
        Explode();
    }

    private void Explode() {

        // After the game ends the explosion is skipped entirely, so the trail and sound are left
        // as they are.
        if (LevelManager.Instance.GameFinished) {
            return;
        }

	    mCharacter.Suicide(true);

        // The trail is unparented so it no longer moves with the dead character; ClearTrailFX
        // removes it one second later.
        mTrailFx.transform.parent = null;
        Invoke("ClearTrailFX", 1);

        mTrailFx.gameObject.GetChildByName("InnerFlame").SetActive(false);

        Vector3 p = transform.position;
        p.y = 3;

        FXSpawner.Instance.RequestFX(EFX.BERSERKER_EXPLOSION.Name, p);

        if (mKamikazeSound != null) {
            mKamikazeSound.Stop();
        }

        AudioController.Play(ESound.KamikazeExplosion.ToString(), transform.position);

        // Only the peer handling this character applies damage and wall destruction, so each hit
        // is applied once.
        if (mCharacter.IsCharacterIsHandledByMe) {
            WallManager.Instance.DestroyWalls(transform.position, mExplosionRadius, mCharacter);

            List<IHitable> hittables = HittableManager.Instance.GetAllHittablesInRange(mExplosionRadius, transform.position);
            for (int i = 0; i < hittables.Count; i++) {
                // Non-character hittables are always hit, while characters are hit only if their
                // TeamId differs. For example, the exploding character shares its own TeamId and
                // is skipped.
                if ((hittables[i] as Character) == null || (hittables[i] as Character).TeamId != mCharacter.TeamId) {
                    // This cast assumes every registered IHitable is a MonoBehaviour.
                    HitTarget((hittables[i] as MonoBehaviour).gameObject);
                }
            }
        }

        if (DataManager.Instance.OptionsData.CameraShake) {
            ChainsawSingleton<CameraShaker>.Instance.ShakeCamera(ShakeValues.STRONG);
        }
    }

    private void ClearTrailFX() {
        mTrailFx.Stop();
        mTrailFx.Clear();
        Destroy(mTrailFx);
        mTrailFx = null;
    }

    private void HitTarget(GameObject aGameObject) {
        IHitable target = aGameObject.GetInterface<IHitable>();
        if (target != null) {
            // The explosion passes 3 to OnHit, while a collision during the run passes 1.
            target.OnHit(mCharacter, EPowerUp.Kamikaze, 3);
        }
    }

    void FixedUpdate() {
        if (!mIsActive || !mCharacter.IsCharacterIsHandledByMe) {
            return;
        }

        // The contact sphere is 1.5 times the capsule radius, for example 0.75 for a radius of
        // 0.5, checked every physics step.
        mColliders = Physics.OverlapSphere(transform.position, mCharacterCollider.radius * 1.5f);
        for (int i = 0; i < mColliders.Length; i++) {
            // The overlap includes the character's own collider, so it is excluded here.
            if (mColliders[i].gameObject != gameObject) {
                DoCollision(mColliders[i]);
            }
        }
    }

    private void DoCollision(Collider aCollider) {

        //Envi
        if (aCollider.gameObject.layer == 8) {
            if (mCharacter.IsCharacterIsHandledByMe) {
                WallManager.Instance.DestroyWall(aCollider.gameObject, mCharacter);
            }
        } else if (aCollider.gameObject.layer == 10) {
            // Layer 10 colliders are expected to carry a Character component.
            mTempCharacter = aCollider.GetComponent<Character>();
            if (mTempCharacter.TeamId != mCharacter.TeamId) {
                mTempCharacter.OnHit(mCharacter, EPowerUp.Kamikaze, 1);
            }
        }
    }

    //======================================================================================================
    // GETTERS N SETTERS
    //======================================================================================================
    public bool IsActive {
        get {
            return mIsActive;
        }
    }
}
