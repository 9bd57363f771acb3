/*
 * Base weapon with the use cycle that subclasses build on. Use checks local control, availability
 * and the animation handler, then UseWrapper signals the network and calls DoUse. DoUse starts the
 * weapon animation with OnWeaponUsed as its callback, which marks reloading and frees the weapon
 * after mReloadTime. Initialize must supply the character before Start, which reads its scoring
 * component.
 */
using UnityEngine;
using SmoothMoves;

public class Weapon : ChainsawBehaviour {
	
	private const string ON_WEAPON_READY = "OnWeaponReady";
	private const string WEAPON_STR = "Weapon";
	
	protected bool mIsBeingUsed;
	protected bool mIsReloading;
	protected Character mCharacter;
	protected EPowerUp mWeaponType;
	protected AnimationHandler mAnimationHandler;
	protected AbstractScoring mScoring;
	
	protected bool mIsStandardWeapon;
	
	// upgradable weapon info
	protected int mMaxLevel = 3;
	/// <summary>
	/// Upgrade raises this by one up to mMaxLevel, and Reset sets it back to 1.
	/// </summary>
	protected int mLevel = 1;
	protected int mDamage = 1;
	
	// weapon behavior
	protected float mUseTime = 0.2f;
	protected float mReloadTime = 0.2f;
	
	
	public virtual void Initialize (Character aCharacter) {
		mCharacter = aCharacter;
		mAnimationHandler = aCharacter.GetComponentInChildren<AnimationHandler>();
	}
	
	protected virtual void Awake () {
		mIsStandardWeapon = true;
	}
	
	protected virtual void Start () {
		mScoring = mCharacter.GetComponent<AbstractScoring>();
	}
	
	protected virtual void FixedUpdate () {
	}

	protected virtual void Update () {
	}
	
	public virtual void Reset () {
		CancelInvoke ();
		DoStopUse();
		mIsBeingUsed = false;
		mLevel = 1;
	}
	
	public virtual void Upgrade () {
		// With the default maximum of 3, levels go 1, 2, 3, and further calls change nothing.
		if (mLevel < mMaxLevel) {
			mLevel++;
		}
	}
	
	public virtual bool Use () {
		// mIsBeingUsed stays true from a started animation until OnWeaponReady, so another Use
		// during the swing or the reload returns false.
		if (!mIsBeingUsed && mCharacter.IsCharacterIsHandledByMe && mAnimationHandler.CanPlayAnim()) {
			UseWrapper();
			return true;
		}
		return false;
	}
	
	protected virtual void UseWrapper () {
		if (mCharacter.IsCharacterIsHandledByMe) {
			SendUseNetwork();
		}
		// Mathf.Repeat wraps the yaw into [0, 360), so 360 becomes 0 and -90 becomes 270.
		DoUse (mCharacter.transform.position.XZ (), Mathf.Repeat (mCharacter.transform.rotation.eulerAngles.y, 360));
	}
	
	protected virtual void SendUseNetwork () {
		mCharacter.state.Attack();
	}
	
	public virtual bool DoUse (Vector2 aPosition, float aRotation) {

		if(mAnimationHandler.PlayWeaponAnim(mWeaponType.Stringify(), OnWeaponUsed)){
			mIsBeingUsed = true;
			return true;
		}
		
		return false;
	}

	public void StopUse () {
		if(mIsBeingUsed && mCharacter.IsCharacterIsHandledByMe){
			if (mCharacter.IsCharacterIsHandledByMe) {
				SendStopUseNetwork();
			}
			DoStopUse();
		}
	}

	protected virtual void SendStopUseNetwork () {

	}

	public virtual void DoStopUse () {

	}

	protected virtual void OnWeaponUsed () {
		mIsReloading = true;
		// Invoke finds OnWeaponReady by the name in ON_WEAPON_READY, and Reset's CancelInvoke can
		// drop this call.
		Invoke(ON_WEAPON_READY, mReloadTime);
	}

	protected virtual void OnWeaponReady () {
		mIsReloading = false;
		mIsBeingUsed = false;
	}
	
	public virtual bool HitTarget (GameObject aGameObject) {
		IHitable lHitable = aGameObject.GetInterface<IHitable>();
		if(lHitable != null){
			lHitable.OnHit( mCharacter, mWeaponType, mDamage );
			return true;
		}
		return false;
	}
	
	public virtual void AttachToVisual (BoneAnimation aVisual) {
		aVisual.AttachTransform (transform, WEAPON_STR);
	}
	
	public void SetDamage(int aDamage) {
		mDamage = aDamage;
	}
	
	public bool IsBeingUsed {
		get {
			return mIsBeingUsed;
		}
	}
	
	public bool IsReloading {
		get {
			return mIsReloading;
		}
	}
	
	/// <summary>
	/// Exposes the integer damage as a float.
	/// </summary>
	public float Damage {
		get {
			return mDamage;
		}
	}
	
	public int MaxLevel {
		get {
			return mMaxLevel;
		}
	}
	
	public int Level {
		get {
			return mLevel;
		}
	}
	
	public Character Character {
		get {
			return mCharacter;
		}
	}
	
	public EPowerUp WeaponType {
		get {
			return mWeaponType;
		}
	}
	
	public bool IsStandardWeapon {
		get {
			return mIsStandardWeapon;
		}
	}
}
