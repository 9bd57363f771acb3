/*
 * Runs a power-up state on a character. Activate plays a hit effect, sound, music and glow and
 * spawns a rainbow trail. While active, Update keeps the trail one unit up and to the character's
 * left, and FixedUpdate sweeps a sphere 1.3 times the capsule radius, asking WallManager to
 * destroy any layer-8 object it touches. Deactivate stops the music and effects and destroys the
 * trail one second later.
 */
using System;
using UnityEngine;
using Bolt;
using Chainsaw;
using Pathfinding;
using Random = UnityEngine.Random;

public class Unicorn : ChainsawBehaviour
{
	public GameObject mRainbowTrailFxPrefab;
	public GameObject mRainbowGlowFxPrefab;

	/// <summary>
	/// Gates Update, FixedUpdate and Deactivate.
	/// </summary>
	private bool mIsActive = false;

	private Collider[] mColliders;
	private Character mCharacter;
	private CapsuleCollider mCharacterCollider;

	private ParticleSystem mRainbowTrailFx;
	private ParticleSystem mRainbowGlowFx;

	private void Awake ()
	{
		mCharacter = GetComponent<Character> ();
		mCharacterCollider = GetComponent<CapsuleCollider> ();
	}

	void Start ()
	{
		// The glow is created once, attached 2 units above the character and stopped until
		// Activate plays it.
		mRainbowGlowFx = (GameObject.Instantiate (mRainbowGlowFxPrefab, transform.position, Quaternion.identity) as GameObject).GetComponent<ParticleSystem>();
		mRainbowGlowFx.transform.parent = this.transform;
		mRainbowGlowFx.transform.localPosition = new Vector3 (0, 2, 0);
		mRainbowGlowFx.Stop();
	}

    public void Activate()
    {
		Vector3 spawnPoint = transform.position;
		// The hit effect spawns at a fixed height of 4 under the character.
		spawnPoint.y = 4;
		FXSpawner.Instance.RequestFX(EFX.RAINBOW_HIT.Name, spawnPoint).transform.rotation = Quaternion.identity;

		AudioController.Play (ESound.PickupUnicorn.ToString (), transform);
		mIsActive = true;
		LevelManager.Instance.PlayUnicornMusic();
		mRainbowGlowFx.Play();

		Vector3 trailSpawnPoint = transform.position;
		trailSpawnPoint.y += 0.5f;
		// Cancels a removal still pending from Deactivate and drops any existing trail now;
		// without this, that pending call would destroy the new trail a second later.
		CancelInvoke ("RemoveTrailFx");
		RemoveTrailFx ();
		mRainbowTrailFx = (GameObject.Instantiate (mRainbowTrailFxPrefab, trailSpawnPoint, Quaternion.identity) as GameObject).GetComponent<ParticleSystem>();
		mRainbowTrailFx.Play();
	}

    public void Deactivate()
	{
	    // The guard makes repeated calls stop the music and effects only once.
	    if (mIsActive)
	    {
		    LevelManager.Instance.StopUnicornMusic();
			mIsActive = false;
			mRainbowGlowFx.Stop();

			mRainbowTrailFx.Stop ();
			mRainbowTrailFx.Clear ();
			// The trail is destroyed one second later; Invoke finds the method by name, so
			// renaming RemoveTrailFx breaks this.
			Invoke ("RemoveTrailFx", 1);
		}
    }

	void RemoveTrailFx ()
	{
		// Safe to run twice: the trail may already be gone when the delayed call fires.
		if (mRainbowTrailFx != null)
			Destroy (mRainbowTrailFx.gameObject);
		mRainbowTrailFx = null;
	}

	void Update ()
	{
		if (mIsActive)
		{
			// Place trail particles
			Vector3 fxPos = transform.position;
			fxPos.y++;
			// One unit above the character and one unit to its left, since transform.right is
			// subtracted.
			mRainbowTrailFx.transform.position = fxPos - transform.right;
			// The particle start rotation follows the character's yaw, converted from degrees to
			// radians.
			mRainbowTrailFx.startRotation = transform.rotation.eulerAngles.y * Mathf.Deg2Rad;
		}
	}

	void FixedUpdate ()
	{
		if (!mIsActive)
			return;

		// Uses a sphere slightly larger than the capsule radius, so walls just beyond the collider
		// are reached; a new array is returned on each physics step.
		mColliders = Physics.OverlapSphere(transform.position,  mCharacterCollider.radius * 1.3f);

		for (int i = 0; i < mColliders.Length; i++)
		{
			// Skips the character's own collider.
			if (mColliders[i].gameObject != gameObject)
			{
				DoCollision(mColliders[i]);
			}
		}
	}
	
	private void DoCollision (Collider aCollider)
	{
		// Only layer 8 counts, and only while IsCharacterIsHandledByMe holds for this character.
		if (aCollider.gameObject.layer == 8 && mCharacter.IsCharacterIsHandledByMe) // Wall
		{
			WallManager.Instance.DestroyWall(aCollider.gameObject, mCharacter);
		}
	}
}
