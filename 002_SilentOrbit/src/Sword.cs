/*
 * Melee weapon whose box collider is enabled only between a successful DoUse and OnWeaponUsed.
 * While it is on, OnTriggerStay filters contacts and HitTarget damages each object at most once
 * per swing. SetSize and SetSwordFx scale the hit box and slash effect per level, and Update turns
 * the effect with the character's yaw. InitSwordFx must run before any swing, since DoUse and
 * OnWeaponUsed use mSwordFx without a null check.
 */
using UnityEngine;
using System.Collections.Generic;

public class Sword : Weapon {

	public ParticleSystem mSwordFxPrefab;
	public ParticleSystem mSwordCrystalFxPrefab;
	
	private List<GameObject>	mTargetHit;
	
	private bool mIsOnSameTeam;
	private IHitable mHitable;
	private ParticleSystem mSwordFx;

	protected override void Awake () {
		base.Awake ();
		mWeaponType = EPowerUp.Sword;
		mTargetHit = new List<GameObject>();
		mUseTime = 0.2f;
		mReloadTime = 0.15f;
	}

	protected override void Start () {
		// Disabled before base.Start so the blade cannot hit anything until a swing begins.
		collider.enabled = false;
		base.Start ();
	}

	public void InitSwordFx(){
		if(mCharacter.SkinId == 11){
			//crystal
			mSwordFx = Instantiate( mSwordCrystalFxPrefab ) as ParticleSystem;
		} else {
			mSwordFx = Instantiate( mSwordFxPrefab ) as ParticleSystem;
		}
		mSwordFx.transform.parent = transform;
		mSwordFx.startColor = mCharacter.SkinColor;
		mSwordFx.Clear();
		mSwordFx.Stop();
		SetSwordFx();
	}

	protected virtual void SetSize(){
		Vector3 lCenter = new Vector3(-0.1f, 0.5f, 0);
		Vector3 lSize = new Vector3(0.4f, 1.2f, 1);

		// Any level other than 2 or 3, including 1, keeps the defaults set above.
		if (mLevel == 2) {
			lCenter.Set(-0.1f, 0.6f, 0);
			lSize.Set (0.4f, 1.7f, 1);
		} else if (mLevel == 3) {
			lCenter.Set(-0.08f, 0.9f, 0);
			lSize.Set (0.4f, 2f, 1);
		}

		SetSwordFx();
		
		BoxCollider lBoxCollider = collider as BoxCollider;
		lBoxCollider.center = lCenter;
		lBoxCollider.size = lSize;
		
	}

	private void SetSwordFx () {
		if (mSwordFx != null) {
			if (mLevel == 2) {
				mSwordFx.transform.localPosition = new Vector3(0, 0.85f, -1);
				mSwordFx.startSize = 1.3f;
			} else if (mLevel == 3) {
				mSwordFx.transform.localPosition = new Vector3(0, 1.4f, -1);
				mSwordFx.startSize = 1.75f;
			} else {
				mSwordFx.transform.localPosition = new Vector3(0, 0.75f, -1);
				mSwordFx.startSize = 1;
			}
			
			// Applied after the level branch, so this skin gets size 0.8 at every level.
			if(mCharacter.SkinId == 11){
				mSwordFx.startSize = 0.8f;
			}
		}
	}

	public override void Reset () {
		base.Reset ();
		collider.enabled = false;
		SetSize ();
	}
	
	public override void Upgrade () {
		base.Upgrade ();
		SetSize();
	}
	
	protected override void Update () {
		base.Update ();
		
		if (mSwordFx != null) {
			// Converted to radians: a yaw of 90 degrees gives about 1.571.
			mSwordFx.startRotation = (0 + mCharacter.transform.rotation.eulerAngles.y) * Mathf.Deg2Rad;
		}
	}

	public override bool DoUse (Vector2 aPosition, float aRotation) {
		if(base.DoUse (aPosition, aRotation)){
			mSwordFx.startColor = mCharacter.SkinColor;
			mSwordFx.Clear();
			// Advances the cleared effect by 2 seconds before playing it.
			mSwordFx.Simulate(2);
			mSwordFx.Play();
			mTargetHit.Clear();
			// The level is appended to the sound name, so level 2 plays SwordSwing2.
			AudioController.Play(ESound.SwordSwing.ToString() + mLevel.ToString(), transform);
			collider.enabled = true;
			
			StatsTracker.Instance.UpdateStateWithPlayer(mCharacter, ETrackedStat.SwordHit, 1);
			return true;
		}
		return false;
	}
	
	protected override void OnWeaponUsed () {
		collider.enabled = false;
		mSwordFx.Stop();
		base.OnWeaponUsed ();
	}
	
	private void OnTriggerStay(Collider aCollider){

		mHitable = aCollider.gameObject.GetInterface<IHitable>();
		
		
		
		bool lHitTarget = mHitable != null;
		
		// Only objects on the Player layer get the team check, and each is expected to carry a
		// Character.
		if (aCollider.gameObject.layer == (int)ELayer.Player) {
			mIsOnSameTeam = aCollider.gameObject.GetComponent<Character>().TeamId == this.Character.TeamId;
			lHitTarget = lHitTarget && !mIsOnSameTeam;
		}
		if (lHitTarget) {
			HitTarget (aCollider.gameObject);
		}

	}
	
	public override bool HitTarget (GameObject aGameObject) {
		if(!mTargetHit.Contains(aGameObject)){
			mHitable = aGameObject.GetInterface<IHitable>();
			if(mHitable != null){
				AudioController.Play(ESound.SwordHit.ToString(), transform.position);
				mTargetHit.Add(aGameObject);
				// Damage here is mLevel, not mDamage.
				mHitable.OnHit( mCharacter, mWeaponType, mLevel );
				return true;
			}
		}
		return false;
	}
}
