using UnityEngine;

public class FreezeEffect : ChainsawBehaviour
{

    // The visual representation of the ice block that holds the player
    private GameObject mIceBlockVisual;

    // Particle system that explodes when the ice blocks
    private ParticleSystem mIceExplosionFx;

    // Particle system that smokes around the ice block
    private ParticleSystem mIceSmokeFx;

    // Is freeze effect active
    private bool mIsActive;

    // Is pulsing/shaking while about to break
    private bool mIsShaking;

    // Current timer for the ice shake
    private float mShakeTimer = 10;

    void Awake()
    {
        mIceBlockVisual = gameObject.GetChildByName("Sprite");
        mIceBlockVisual.gameObject.SetActive(false);

        mIceExplosionFx = gameObject.GetChildByName("IceExplosion").GetComponent<ParticleSystem>();
        mIceSmokeFx = gameObject.GetChildByName("IceSmoke").GetComponent<ParticleSystem>();
        // The explosion is detached so it stays where it was placed and does not follow the frozen
        // player.
        mIceExplosionFx.transform.parent = null;
    }

    public void Activate()
    {
        mIsActive = true;
        // Only the visual is skipped when the ice block is missing; the freeze still counts as
        // active.
        if (mIceBlockVisual == null) {
            return;
        }

        mIceBlockVisual.SetActive(true);
        mIceSmokeFx.Play();
        Vector3 p = transform.position;
        p.y = 4;
        mIceExplosionFx.transform.position = p;
        mIceExplosionFx.Play();
    }

    public void Deactivate()
    {
        mIsActive = false;
        mIceBlockVisual.SetActive(false);
        mIceSmokeFx.Stop();

        Vector3 p = transform.position;
        p.y = 4;
        mIceExplosionFx.transform.position = p;
        mIceExplosionFx.Play();

        //Extra time to be sure se smoke fx stop being stuck on the map
        mIceExplosionFx.Play();
    }

    void Update() {
        if (mIsShaking) {
            mShakeTimer += Time.deltaTime;

            // The shake timer is never reset and starts at 10, so every frame of a shake moves the
            // block.
            if (mShakeTimer >= 0.065f) {
                Vector3 v = Random.insideUnitSphere * 0.1f;
                // The offset is kept in the local X/Y plane, up to 0.1 units.
                v.z = 0;
                mIceBlockVisual.transform.localPosition = Vector3.zero + v;
            }
        }

    }

    public void Shake() {
        if (!mIsShaking) {
            AudioController.Play(ESound.BreakIce.ToString(), transform);
            mIsShaking = true;
            // Further Shake calls during these 0.12 s are ignored.
            Invoke("StopShake", 0.12f);
        }
    }

    void StopShake() {
        mIsShaking = false;
        mIceBlockVisual.transform.localPosition = Vector3.zero;
    }

 
    //=======================================================================
    // PROPERTIES
    //=======================================================================
    public bool IsActive {
        get {
            return mIsActive;
        }
    }
}
