/*
 * Runs one networked flame trap. Activate only schedules changes to the networked flags:
 * isPreactivating after the delay, then isActivated two seconds later. Update on every peer
 * compares those flags with the last values it saw and plays the prepare, fire and stop effects on
 * each change. While the trap is active, FixedUpdate widens the box trigger, and on the server
 * OnTriggerStay hits whatever is inside. The server later clears both flags, which shuts the flame
 * and resets the collider and position. A static counter numbers instances in Awake order, and
 * other code uses that number as a list index.
 */
using UnityEngine;
using SmoothMoves;
using Bolt;

public class Flamethrower : EntityBehaviour<IFlamethrowerState>
{
	private int mId;
	private static int mFlamethrowerCount = 0;

	private float mMaxSize = 5f;
	private float mMaxOffset = 3f;

	private ParticleSystem mFireFx;
	private ParticleSystem mSmokeFx;
	private BoxCollider mCollider;
	private float mActiveTime;
	private Character mCharacterActivator;
	private AudioObject mFireSound;
	private tk2dSprite mEyesTexture;
	private Color mEyesColor = Color.white;
	private Vector3 mStartPosition;

	private BoneAnimation mAnimation;

	private bool mLastPreactivating;
	private bool mLastActivated;

	private void Awake()
	{
		// Ids come out as 0, 1, 2… in Awake order across all instances, so the counter must be
		// reset before a new set of flamethrowers wakes, or their ids will not start at 0.
		mId = mFlamethrowerCount;
		mFlamethrowerCount ++;

		mAnimation = GetComponentInChildren<BoneAnimation>();
		mFireFx = gameObject.GetChildByName("FireFx").GetComponentInChildren<ParticleSystem>();
		mSmokeFx = gameObject.GetChildByName("SmokeFx").GetComponentInChildren<ParticleSystem>();
		mCollider = GetComponent<Collider>() as BoxCollider;
		mCollider.enabled = false;
		// The trigger starts with zero width and is disabled; FixedUpdate regrows it along x on
		// each activation.
		mCollider.size = new Vector3(0, 2, 0.8f);
		mCollider.center = Vector3.zero;

		mEyesTexture = gameObject.GetChildByName("Eyes").GetComponent<tk2dSprite>();
		// The eyes start fully transparent and fade in only while the trap is preactivating.
		mEyesColor.a = 0f;
		mEyesTexture.color = mEyesColor;

		mStartPosition = transform.position;
	}

	protected void CheckPreactivateChanged()
	{
		// Acts only on the false-to-true change; a return to false plays nothing here, and the eye
		// fade-out in FixedUpdate handles that case.
		if (state.isPreactivating && mLastPreactivating != state.isPreactivating)
		{
			IsPreactivated();
		}
		mLastPreactivating = state.isPreactivating;
	}

	protected void CheckActivateChanged()
	{
		if (state.isActivated && state.isActivated != mLastActivated)
		{
			IsNowActive();
		}
		else if (!state.isActivated && state.isActivated != mLastActivated)
		{
			IsNowInactive();
		}
		mLastActivated = state.isActivated;
	}

	protected void IsPreactivated()
	{
		mAnimation.Play("Prepare");
		mSmokeFx.Play();
	}

	protected void IsNowActive()
	{
		// Returning here also skips scheduling Deactivate, so state.isActivated stays true.
		if (LevelManager.Instance != null && LevelManager.Instance.GameFinished == true)
		{
			return;
		}

		mSmokeFx.Stop();
		mFireFx.Play();
		mCollider.enabled = true;
		mFireSound = AudioController.Play(ESound.Flamethrower.ToString(), transform, state.soundVolume, 0f, 0f);

		if (BoltNetwork.isServer)
		{
			// Only the server schedules the end; clearing the replicated flags is what makes the
			// other peers run IsNowInactive.
			Invoke("Deactivate", mActiveTime);
		}
	}

	protected void IsNowInactive()
	{
		if (mFireSound != null)
		{
			mFireSound.Stop(0.5f);
		}
		mFireFx.Stop();
		mCollider.enabled = false;
		mCollider.size = new Vector3(0, 2, 0.8f);
		mCollider.center = Vector3.zero;
		// Undoes the small downward drift that FixedUpdate adds on every step while the trap is
		// active.
		transform.position = mStartPosition; 
	}

	public int Id
	{
		get
		{
			return mId;
		}
	}

	public void ResetStaticCount()
	{
		mFlamethrowerCount = 0;
	}

	public void Activate(Character aCharacter, float aActiveTime, float aDelayBeforeActivation, float aSoundVolume)
	{
		mCharacterActivator = aCharacter;
		mActiveTime = aActiveTime;
		state.soundVolume = aSoundVolume;

		Invoke("PreActivate", aDelayBeforeActivation);
		// Fire always follows prepare by two seconds, e.g. a delay of 1.5 gives the prepare at 1.5
		// s and the flames at 3.5 s.
		Invoke("ActivateNow", aDelayBeforeActivation + 2);
	}

	private void PreActivate()
	{
		state.isPreactivating = true;
	}

	private void ActivateNow()
	{
		state.isActivated = true;
	}

	private void Deactivate()
	{
		state.isPreactivating = false;
		state.isActivated = false;
	}

	private void Update()
	{
		CheckPreactivateChanged();
		CheckActivateChanged();
	}

	private void FixedUpdate()
	{
		// The fade-in adds 0.025 per fixed step, about 40 steps to opaque; the fade-out takes
		// 0.05, about 20 steps.
		if (state.isPreactivating && mEyesColor.a < 1)
		{
			mEyesColor.a += 0.025f;
			mEyesTexture.color = mEyesColor;
		}
		else if (mEyesColor.a > 0)
		{
			mEyesColor.a -= 0.05f;
			mEyesTexture.color = mEyesColor;
		}

		if (state.isActivated)
		{
			transform.position += new Vector3(0, -0.0001f, 0);
			// Each step adds 0.25 to width and 0.15 to center, so after 20 steps the box is 5 wide
			// and centered at x = 3, then it stops growing.
			if (mCollider.size.x < mMaxSize)
			{
				mCollider.size += new Vector3(mMaxSize / 20, 0, 0);
				mCollider.center += new Vector3(mMaxOffset / 20, 0, 0);
			}
		}
	}

	private void OnTriggerStay(Collider aCollider)
	{
		if (BoltNetwork.isServer == false)
		{
			return;
		}

		IHitable lHit = aCollider.gameObject.GetInterface<IHitable>();
		if (lHit != null)
		{
			// Runs on every physics step for each overlapping hitable; the manager passes a null
			// activator.
			lHit.OnHit(mCharacterActivator, EPowerUp.Kamikaze, 1);
		}
	}
}
