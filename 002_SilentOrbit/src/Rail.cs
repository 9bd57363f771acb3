/*
 * Runs one rail shot from launch to destruction. Activate colours the tracer, sends the rail off
 * at speed 80, and stores in mIndestructibleHit the first indestructible wall ahead. Hits are
 * found both by OnTriggerEnter and by the forward raycast in FixedUpdate that CheckHit tests. Both
 * paths go through OnCollision, and RailGun.HitTarget keeps a target from being hit twice.
 * Reaching the indestructible wall stops the rail and sets mIsHitDone, and Deactivate later hands
 * it to RailManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class Rail : ChainsawBehaviour {
	
	private const string DEACTIVATE_FUNC = "Deactivate";
	private const string RAIL_HIT_FX = "RailHitFx";
	private const string FIRST_RAYCAST_POS	= "FirstRaycastPos";
	private const string TRACER_FX = "TracerFx";
	
	protected RailGun mRailGun;
	protected List<Character> mExplosionHits;
	protected bool mIsInit;
	protected bool mIsHitDone;
	protected ParticleSystem mTracerFx;
	protected float mExplosionRadius = 2;
	
	private int mHitCount = 0;
	private	RaycastHit mHitInfo;
	private RaycastHit mIndestructibleHit;
	private int mLayerMask;
	private Character mTempCharacter;
	private Vector3 mTempVector3_1;
	/// <summary>
	/// Character hits in one shot needed for the achievement; mHitCount is reset to zero on every
	/// Activate.
	/// </summary>
	private int mHitCountAchivementCondition = 3;
	
	private void Init () {
		int lLayerCharacter	= 1 << (int)ELayer.Player;
		int lLayerWall 		= 1 << (int)ELayer.DestructibleWall;
		int lLayerIndestructible	= (1 << 19) | (1 << 25);
		mLayerMask = lLayerCharacter | lLayerWall | lLayerIndestructible;
		
		mTracerFx = gameObject.GetChildByName (TRACER_FX).GetComponent<ParticleSystem>();
	}
	
	public void Activate(RailGun aRailGun, Vector3 aPosition, Quaternion aRotation){
		mRailGun = aRailGun;
		if (!mIsInit) {
			Init ();
			mIsInit = true;
		}
		
		mHitCount = 0;
		
		AudioController.Play(ESound.RailTrail.ToString(), transform);
		Color lColor;
		if (DataManager.Instance.CurrentMap.teamGame) {
			lColor = ColorUtil.GetColorFromTeamId(mRailGun.Character.TeamId - 1);
		} else {
			lColor = ColorUtil.GetColorFromSkinId(mRailGun.Character.SkinId);
		}
		
		collider.enabled = true;
		// Parenting with identity local rotation makes the rail take the gun's rotation, and
		// unparenting later keeps that world pose.
		transform.parent = mRailGun.transform;
		mTempVector3_1.Set(0, 0, 0);
		transform.position = aPosition;
		transform.localRotation = Quaternion.identity;
		
		mTracerFx.transform.parent = transform;
		mTracerFx.transform.localPosition = Vector3.zero;
		mTracerFx.transform.localRotation = Quaternion.identity;
		mTracerFx.startColor = lColor;
		
		// The direction comes from aRotation, not the transform. A 90-degree yaw turns (1,0,0)
		// into (0,0,-1) in Unity's left-handed frame.
		Vector3 lRight = aRotation * new Vector3(1, 0, 0);
		rigidbody.velocity = lRight * 80;
		
		transform.parent = null;
		mIsHitDone = false;

		if (FirstRaycastTest (aPosition, lRight)) {
			CheckHit ();
		}

		else {
			Debug.LogError ("The raycast is not long enough to catch an indestructible wall, fix this");
		}

		StartTrailFx ();
		// Fallback end after 3 seconds. Deactivate cancels every pending Invoke, so whichever
		// fires first wins: this one or the 2-second one from PreDeactivate.
		Invoke(DEACTIVATE_FUNC, 3);
	}

	private bool FirstRaycastTest (Vector3 aRailPosition, Vector3 aRight) {
		// Starts 1.12 units behind the spawn point and looks 60 units ahead, against layers 19 and
		// 25 only.
		Vector3 lFirstRaycastPos	= aRailPosition - aRight * 1.12f;
		
		int mIndestructibleMask = (1 << 19) | (1 << 25);
		bool lHit			= Physics.Raycast (lFirstRaycastPos, aRight, out mIndestructibleHit, 60f, mIndestructibleMask);
		return lHit;
	}
	
	private void StartTrailFx () {
		mTracerFx.Play();
		mTracerFx.enableEmission = true;
	}
	
	private void FixedUpdate(){
		if (!mIsHitDone) {
			Physics.Raycast (transform.position, transform.right, out mHitInfo, 60f, mLayerMask);
			CheckHit ();
		}
	}

	private void CheckHit(){
		if(mRailGun == null || mRailGun.Character == null || transform == null){
			return;
		}
		// A stored hit counts once the rail is within the square root of 3, about 1.73 units. A
		// point 1.5 units away gives 2.25 and passes; one 2 units away gives 4 and does not.
		if ( ((transform.position - mHitInfo.point).sqrMagnitude <= 3)
		    && mHitInfo.collider != null && mHitInfo.collider.gameObject != mRailGun.Character.gameObject ) {
			OnCollision(mHitInfo.collider);
		}
		if ( ((transform.position - mIndestructibleHit.point).sqrMagnitude <= 3) 
		    && mIndestructibleHit.collider != null) {
			transform.position = mIndestructibleHit.point;
			rigidbody.velocity = Vector3.zero;
			PlayHitFx(mIndestructibleHit.point);
			PreDeactivate();
		}
	}

	private void OnTriggerEnter(Collider aCollider){
		
		// Teleporter colliders are passed through without any effect.
		if (aCollider.HasComponent<Teleporter>()) {
			return;
		}
		
		if(aCollider.gameObject != mRailGun.Character.gameObject && !mIsHitDone){
			OnCollision(aCollider);
		}
	}

	private void OnCollision(Collider aCollider){
		IHitable lHitable = aCollider.gameObject.GetInterface<IHitable>();
		mTempCharacter = aCollider.gameObject.GetComponent<Character>();
		bool lHitTarget = lHitable != null;
		if (mTempCharacter != null) {
			// Teammates are never damaged; characters of other teams stay targets only if they
			// implement IHitable.
			bool lSameTeam = (mTempCharacter.TeamId == mRailGun.Character.TeamId);
			lHitTarget = lHitTarget && !lSameTeam;
		}
		else if (aCollider.gameObject.layer == (int)ELayer.DestructibleWall) {
			PlayHitFx(transform.position);
			// Only the machine controlling the shooter asks WallManager to destroy the wall; every
			// machine plays the effect.
			if (mRailGun.Character.IsCharacterIsHandledByMe) {
				WallManager.Instance.DestroyWall(aCollider.gameObject, mRailGun.Character);
			}
		}
		
		if (lHitTarget && mRailGun.HitTarget(aCollider.gameObject)) {
			PlayHitFx(transform.position);
			if(mTempCharacter != null){
				mHitCount++;
				// Uses >=, so the achievement call repeats on the third and every later character
				// hit of the same shot.
				if(mHitCount >= mHitCountAchivementCondition) {
					mRailGun.RailgunAchievement();
				}
			}
			
			
		}
	}
	
	private void PlayHitFx(Vector3 aPosition){
		// The effect is always placed at height -2, whatever the rail's height.
		aPosition.y = -2;
		GameObject lHitFx = FXSpawner.Instance.RequestFX(RAIL_HIT_FX, aPosition);
		ParticleSystem lRailHitFx = lHitFx.GetComponent<ParticleSystem>();
		
		Color lColor;
		if (DataManager.Instance.CurrentMap.teamGame) {
			lColor = ColorUtil.GetColorFromTeamId(mRailGun.Character.TeamId - 1);
		} else {
			lColor = ColorUtil.GetColorFromSkinId(mRailGun.Character.SkinId);
		}
		
		lRailHitFx.startColor = lColor;
		lRailHitFx.Play();
	}
	
	private void PreDeactivate() {
		AudioController.Play(ESound.RailHit.ToString(), transform);
		rigidbody.velocity = Vector3.zero;
		// Stops the FixedUpdate raycasts and further trigger handling for this rail.
		mIsHitDone = true;
		rigidbody.GetComponent<Collider>().enabled = false;
		Invoke(DEACTIVATE_FUNC, 2);
	}
	
	private void Deactivate(){
		CancelInvoke();
		RailManager.Instance.DeactivateRail(this);
	}
}
