/*
 * Keeps a worm segment trailing its target and brings it back after a hit. Normally Update places
 * it just behind the target every frame. OnHit switches to FixedUpdate, which steers the rigidbody
 * toward the target. Once the segment reaches it, or three seconds pass, Update waits for the gap
 * to reopen before normal following resumes.
 */
using UnityEngine;

public class WormFollowingObject : ChainsawBehaviour 
{
	// references
	public WormFollowedObject mTarget;
	
	// movement related
	private float mDistanceFromTargetSqr;
	private Vector3 mDirection;
	private Vector3 mNewPosition;
	
	private bool mIsHit;
	private bool mIsResumingFromHit;
	private bool mHasReachedHead;
	
	private Worm mWorm;
	private float mRadius;
	
	void Awake()
	{
		mRadius = (collider as CapsuleCollider).radius;
		mWorm = transform.parent.GetComponentInChildren<Worm>();
	}
	
	public void OnHit()
	{
		mIsHit = true;
		Invoke("TimeOutReachHead", 3f);
	}
	
	/// <summary>
	/// Fallback after three seconds: snaps onto the target exactly as the in-range branch of
	/// FixedUpdate does.
	/// </summary>
	void TimeOutReachHead()
	{
		transform.position = mTarget.transform.position;
		mHasReachedHead = true;
		rigidbody.velocity = Vector3.zero;
		mIsResumingFromHit = true;
	}
	
	
	void FixedUpdate()
	{
		if(mIsHit && mIsResumingFromHit == false)
		{
			mDirection = mTarget.transform.position - transform.position;
			// Closer than the square root of 0.05, about 0.22 units, counts as reached.
			if(mDirection.sqrMagnitude > 0.05f)
			{
				mDirection.Normalize();
				mDirection.y = 0;
				rigidbody.velocity = mDirection * mWorm.Speed;
				transform.forward = mDirection;
			}
			else
			{
				CancelInvoke("TimeOutReachHead");
				transform.position = mTarget.transform.position;
				mHasReachedHead = true;
				rigidbody.velocity = Vector3.zero;
				mIsResumingFromHit = true;
			}
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(mTarget != null && (PauseManager.Instance.IsGamePaused == false))
		{
			if(mIsResumingFromHit == true)
			{
				mDirection = this.transform.position - mTarget.transform.position;
				mDistanceFromTargetSqr = mDirection.sqrMagnitude;
				mDirection -= mTarget.transform.forward / 16f;
				mDirection.Normalize();
				mDirection.y = 0;
				transform.forward = -mDirection;
				mNewPosition  = mTarget.transform.position + mDirection * mTarget.Radius + mDirection * mRadius + mDirection * 0.2f;
				// The segment sits still on the target, so this waits until the target has moved
				// away by at least the normal spacing.
				if(mDistanceFromTargetSqr >= (mTarget.transform.position - mNewPosition).sqrMagnitude)
				{
					mIsHit = false;
					mIsResumingFromHit = false;
				}
			}
			if(mIsHit == false)
			{
				mDirection = this.transform.position - mTarget.transform.position;
				// Subtracting a sixteenth of the target's forward pulls the segment behind it; the
				// gap is the target's radius plus its own radius plus 0.2.
				mDirection -= mTarget.transform.forward / 16f;
				mDirection.Normalize();
				mDirection.y = 0;
				mNewPosition = mTarget.transform.position + mDirection * mTarget.Radius + mDirection * mRadius + mDirection * 0.2f;
				transform.position = mNewPosition;
				transform.forward = -mDirection;
			}
			
		}
	}
	
	public bool IsHit
	{
		get
		{
			return mIsHit;
		}	
	}
	
	public bool HasReachedHead
	{
		get
		{
			return mHasReachedHead;
		}
		set
		{
			mHasReachedHead = value;
		}
	}
	
}
