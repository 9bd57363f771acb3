/*
 * Spawns pooled creatures near players and absorbs hits until it dies. Start fills a pool of three
 * inactive creatures. FixedUpdate waits out a random delay and starts SpawnCoroutine, which
 * activates one creature, and CreatureKilled puts it back. A static counter shared by all nests
 * caps spawns at CreatureManager.MaxCreatureCount. Registration as a hittable waits for
 * LevelManager's game-loaded event, and Die removes the nest from NestManager.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Nest : ChainsawBehaviour, IHitable
{ 
	// references
	public GameObject mEnemyPrefab;
	
	private bool mIsInit;
	
	// characteristics
	private int mLife = 5;	
	private float mSpawnDelay = 2.5f;
	/// <summary>
	/// Compared with a squared distance, so spawning needs a player within about 44.7 units (the
	/// square root of 2000).
	/// </summary>
	private float mSpawnDistanceFromPlayerSqr = 2000f;
    private bool mIsAlive = true;
    /// <summary>
    /// Static, so it counts the creatures out from all nests together; Start on each nest sets it
    /// back to zero.
    /// </summary>
    private static int mCreatureCount;
    private float mRandomizedSpawnDelay;

	// cache
	private Transform mSpawnTransform;
    private ParticleSystem mSpawnFx;
    private ParticleSystem mFogFx;
	private tk2dSprite mVisualOn;
	private tk2dSprite mVisualOff;
	private Color mFogColor;
	
	// misc
	private List<Creature> mCreaturePool;
	private float mSpawnTimer;
	private Creature mTempCreature;

	void Start()
	{
        mCreatureCount = 0;
		NestManager.Instance.AddNest(this);
        // The first spawn waits between 0 and mSpawnDelay, which staggers nests that start
        // together; later waits are drawn in FixedUpdate.
        mRandomizedSpawnDelay = UnityEngine.Random.Range(0f, mSpawnDelay);

		// populate caches
        mSpawnTransform = gameObject.GetChildByName("SpawnPosition").transform;
        mSpawnFx = gameObject.GetChildByName("SpawnFx").GetComponent<ParticleSystem>();
        mFogFx = gameObject.GetChildByName("FogFx").GetComponent<ParticleSystem>();
        mVisualOn = gameObject.GetChildByName("VisualOn").GetComponent<tk2dSprite>();
		mVisualOff = gameObject.GetChildByName("VisualOff").GetComponent<tk2dSprite>();
		mVisualOff.gameObject.SetActive(false);
		
		// init pool
		mCreaturePool = new List<Creature>();
		
		mFogColor = mFogFx.startColor;

		for(int i=0; i < 3; i++)
		{
			mTempCreature = (Instantiate(mEnemyPrefab, transform.position, Quaternion.Euler(new Vector3(0, transform.rotation.eulerAngles.y,0)))as GameObject).GetComponent<Creature>();
			mTempCreature.transform.position = mSpawnTransform.position;
			mTempCreature.transform.rotation = Quaternion.Euler(new Vector3(0, transform.rotation.eulerAngles.y,0));
			
			mTempCreature.SetParentNest(this);
			mTempCreature.gameObject.SetActive(false);
			mCreaturePool.Add(mTempCreature);
		}
	}
	
	void OnGameLoaded()
	{
		LevelManager.Instance.OnGameLoaded -= OnGameLoaded;
		HittableManager.Instance.RegisterHittable(this);
	}
	
    public virtual void OnHit(Character aCharacter, EPowerUp aType, int aDamage)
    {
        // A null character is ignored, and hits after death do nothing. With mLife at 5, a hit of
        // 2 leaves 3 and flashes the sprite; a later hit of 3 or more reaches 0 and calls Die.
        if (aCharacter != null && mIsAlive)
        {
            mLife -= aDamage;

            if (mLife <= 0)
            {
                Die();
            }
			else
            {
                AudioController.Play(ESound.NestHit.ToString(), transform);
                mVisualOn.color = Color.black;           
                // Restores white after 0.05 s, which gives a brief black flash.
                Invoke("ResumeAfterHit", 0.05f);
            }
        }
    }
	
	void Die()
	{
        CancelInvoke();
        HittableManager.Instance.UnregisterHittable(this);
        AudioController.Play(ESound.NestDie.ToString(), transform);

        mSpawnFx.Stop();
        mFogFx.Stop();
        
        collider.enabled = false;
        mVisualOff.gameObject.SetActive(true);
        mVisualOn.gameObject.SetActive(false);
		// Clearing mIsAlive stops both further hits and further spawning.
		mIsAlive = false;
		PlayDieFx();
		NestManager.Instance.RemoveNest(this);
		
		BossLeaderboardData.Instance.UpdateData(ELeaderboardData.Kills, 1);
	}
	
	private void PlayDieFx()
	{
		var pos = transform.position;
		pos.y = 3f;
		var fx = FXSpawner.Instance.RequestFX(EFX.NEST_EXPLOSION.Name, pos);
		var particles = fx.GetComponentsInChildren<ParticleSystem>();
		for(int i = 0; i < particles.Length; i++)
		{
			particles[i].startColor = mFogColor;
		}
		particles[0].Play();
	}
	
	private void ResumeAfterHit()
	{
        mVisualOn.color = Color.white;
	}
	

	void FixedUpdate()
	{	
		if(PauseManager.Instance != null && PauseManager.Instance.IsGamePaused == false)
		{
		if(LevelManager.Instance != null && CreatureManager.Instance != null)
		{
		
		// Subscribes to the game-loaded event only once, on the first step where both managers
		// exist and the game is unpaused.
		if(mIsInit == false)
		{
			mIsInit = true;
			LevelManager.Instance.OnGameLoaded += OnGameLoaded;
		}
		
	    if (mIsAlive && LevelManager.Instance.GameStarted && mCreatureCount < CreatureManager.Instance.MaxCreatureCount)
	    {
		    if (mCreaturePool.Count > 0 && CharacterManager.Instance.GetClosestPlayerDistanceSqr(transform.position) < mSpawnDistanceFromPlayerSqr)
		    {
		        // Time only builds up while a player is in range and a pooled creature is free.
		        mSpawnTimer += Time.fixedDeltaTime;
		        if (mSpawnTimer >= mRandomizedSpawnDelay)
		        {
		            mSpawnTimer = 0;
		            // For mSpawnDelay 2.5, later delays fall between 1.25 and 3.75 s; the floor of
		            // 1 only takes effect when mSpawnDelay is below 2.
		            mRandomizedSpawnDelay = UnityEngine.Random.Range(mSpawnDelay - mSpawnDelay / 2, mSpawnDelay + mSpawnDelay / 2);
                    mRandomizedSpawnDelay = Mathf.Max(1f, mRandomizedSpawnDelay);
		            StartCoroutine("SpawnCoroutine");
		        }    
		    }  
	    }
		}
		}
	}
		
    private IEnumerator SpawnCoroutine()
    {
        if (mIsAlive && mCreaturePool.Count > 0)
        {
            AudioController.Play(ESound.NestSpawn.ToString(), transform);

            // The shared count goes up before the one-second wait, so the cap also counts
            // creatures that are still appearing.
            mCreatureCount++;
            mSpawnFx.Play();
            yield return new WaitForSeconds(1f);
            mTempCreature = mCreaturePool[0];
            mCreaturePool.RemoveAt(0);
            mTempCreature.gameObject.SetActive(true);
            mTempCreature.transform.position = mSpawnTransform.position;
            mTempCreature.transform.rotation = Quaternion.Euler(new Vector3(0, transform.rotation.eulerAngles.y, 0));
            mTempCreature.Activate();
            mTempCreature.SetParentNest(this); 
            CreatureManager.Instance.AddCreature(mTempCreature);
        }
    }
	
	public void CreatureKilled(Creature aCreature)
	{
        // Balances the increment in SpawnCoroutine and puts the creature back in the pool for
        // reuse.
        mCreatureCount--;
		CreatureManager.Instance.RemoveCreature(aCreature);
		mCreaturePool.Add(aCreature);
	}
}
