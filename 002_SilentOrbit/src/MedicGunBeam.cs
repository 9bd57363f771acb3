/*
 * A particle beam that steers its particles toward a target transform each physics step, so the
 * stream flows from the gun to the linked character. Activate starts emission and the sounds.
 * Deactivate stops them and hides the live particles at once.
 */
using UnityEngine;

public class MedicGunBeam : ChainsawBehaviour {

    private ParticleSystem mParticleSystem;
    /// <summary>
    /// The buffer size matches the maxParticles of 1000 set in Awake.
    /// </summary>
    private ParticleSystem.Particle[] mParticles = new ParticleSystem.Particle[1000];
    private int mParticleCount;
    private Transform mTarget;
    private AudioObject mLoopSound;

    private Vector3 mVelocity;
    private Vector3 mDirection;

    private float mParticleSpeed = 4f;

    void Awake() {
        mParticleSystem = GetComponentInChildren<ParticleSystem>();
        mParticleSystem.emissionRate = 80;
        mParticleSystem.startLifetime = 1f;
        mParticleSystem.maxParticles = 1000;
        mParticleSystem.startSize = 0.6f;
    }

    public void SetColor(Color aColor) {
        aColor.a = 0.65f;
        mParticleSystem.startColor = aColor;
    }

    public void Activate(Transform aTarget) {
        mTarget = aTarget;
        mParticleSystem.Play();
        AudioController.Play(ESound.MedicGun.ToString(), transform);
        mLoopSound = AudioController.Play(ESound.MedicGunLoop.ToString(), transform);
    }

    public void Deactivate() {
        if(mLoopSound != null) {
            mLoopSound.Stop(0.5f);
        }

        mParticleSystem.Stop();

        // Live particles are made transparent immediately instead of fading out over their
        // remaining lifetime.
        mParticleCount = mParticleSystem.GetParticles(mParticles);
  
        if(mParticles != null) {
            for (int i = 0; i < mParticleCount; i++) {
                mParticles[i].color = Color.clear;
            }
            
            mParticleSystem.SetParticles(mParticles, mParticleCount);
        }
    }

    void FixedUpdate() {
        if (mParticleSystem.isPlaying) {
            mParticleCount = mParticleSystem.GetParticles(mParticles);

            if (mParticles != null) {
                for (int i = 0; i < mParticleCount; i++) {

                    mDirection = mTarget.position - mParticles[i].position;
                    mDirection.y = 0;
                    float aDist = mDirection.sqrMagnitude;

                    // Lifetime here is the time remaining of a 1 s life. For about the first 0.05
                    // s particles move along -transform.up; after that, the pull toward the target
                    // grows as they age.
                    if (mParticles[i].lifetime >= 0.95f) {
                        mVelocity = -transform.up;
                    }
                    else {
                        mVelocity = mParticles[i].velocity;
                        // For example, a remaining lifetime of 0.5 and a direction of (4,0,0) add
                        // (10,0,0) before normalising.
                        mVelocity += (1 - mParticles[i].lifetime) * mDirection * 5;
                    }

                    mVelocity.Normalize();
                    // The speed is mParticleSpeed squared, so 4 gives 16. y is cleared after
                    // normalising, which keeps motion in the ground plane.
                    mVelocity *= (mParticleSpeed * mParticleSpeed);
                    mVelocity.y = 0;
                    

                    mParticles[i].velocity = mVelocity;

                    // Particles within 1 unit of the target are hidden and killed.
                    if(aDist <= 1) {
                        mParticles[i].color = Color.clear;
                        mParticles[i].lifetime = 0;
                    }
                }

                mParticleSystem.SetParticles(mParticles, mParticleCount);
            }
        }
    }

    /// <summary>
    /// FixedUpdate squares this value, so changing it changes the speed quadratically.
    /// </summary>
    public float MaxParticleSpeed { get { return mParticleSpeed; } set { mParticleSpeed = value; } } 

}
