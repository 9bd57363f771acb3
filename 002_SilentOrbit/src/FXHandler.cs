using UnityEngine;

/// <summary>
/// Plays a pooled particle effect and returns it to the pool once all its particles have died.
/// </summary>
public class FXHandler : ChainsawBehaviour
{
	public FXHandler()
	{
	}

	ParticleSystem mParticles;

    bool mIsPlaying;

    bool mRequiresPlaying;
    bool mStarted;

    FXSpawner mSpawner;

    float mStartTime;
    float mParticlesDuration;

    private void Start() {
        mParticles = GetComponent<ParticleSystem>();

        // FXSpawner is reload every scene, because it is different in Knight Saga
        mSpawner = FXSpawner.Instance;
        
        mStarted = true;
        // Play calls made before Start are deferred until mParticles is set.
        if(mRequiresPlaying) {
            Play();
            mRequiresPlaying = false;
        }
    }

    private void Update() {

        // Check and see if the particle system should be returned for pooling
        if (mStartTime + mParticlesDuration >= Time.time)
        {
            return;
        }

        if (!mParticles.IsAlive(true) && mIsPlaying) {
            //This particle system has effectively died, return it to the pool can be recycled
            ReturnParticle();
            mIsPlaying = false;
        } 
    }

    public void Play() {
        if(!mStarted) {
            mRequiresPlaying = true;
            return;
        }

        mStartTime = Time.time;
        mParticlesDuration = mParticles.duration;
        mParticles.Play(true);
        mIsPlaying = true;
        // Lets other components on the same object react to the effect playing.
        SendMessage("PlayFX", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Return the particlesystem to its pool
    /// </summary>
    private void ReturnParticle()
    {
        //Re use this particle system
        gameObject.SetActive(false);
        // Without a spawner the effect is destroyed instead of pooled.
        if (mSpawner != null)
            mSpawner.DespawnFX(transform);
        else
            Destroy(gameObject);
    }
}
