/*
 * Runs one networked minigun bullet from spawn to removal. When Bolt attaches the entity, Attached
 * reads the shooter from the ProjectileToken, finds that player's Minigun, colours the sprite and
 * launches the rigidbody along the bullet's right axis. OnTriggerEnter decides what a contact
 * means: another character is damaged through the Minigun and reported to the server, and any
 * non-character contact ends the bullet locally. OnHit, reached directly or through
 * OnProjectileHit, plays effects, freezes physics and hides the sprite, and mIsActive then blocks
 * further trigger handling.
 */
using UnityEngine;

public class MinigunBullet : Bolt.EntityBehaviour<ISimpleProjectileState>, ISimpleProjectile {
	
	private const string DESTROY_DELAYED = "DestroyDelayed";
	
	private Transform mTransform;
	private Minigun mMinigun;
	private Character mTempCharacter;
	private bool mIsActive;
	private Collider mCollider;
	private GameObject mTempFx;
	private ParticleSystem[] mTempHitFx;
	private Rigidbody mRigidBody;
	/// <summary>
	/// Speed in units per second: a bullet facing world +X starts at velocity (32, 0, 0).
	/// </summary>
	private int mSpeed = 32;
	private tk2dSprite mSprite;
	
	private bool mWasInit;
	
	
	private void Init () {
		mTransform = transform;
		mRigidBody = GetComponent<Rigidbody>();
		mCollider  = mRigidBody.GetComponent<Collider>();
		mSprite    = GetComponentsInChildren<tk2dSprite>(true)[0];
	}
	
	public override void Attached () {
		Init ();
		mSprite.gameObject.SetActive (true);
		ProjectileToken lToken = this.entity.attachToken as ProjectileToken;
		// Takes the first Minigun under the shooter, inactive children included; an empty result
		// throws here.
		mMinigun = lToken.weaponPlayer.GetComponentsInChildren<Minigun>(true)[0];
		mRigidBody.isKinematic = false;
		mMinigun.PlayShootEffect();
		mCollider.enabled = true;
		mIsActive = true;
		mRigidBody.velocity = mTransform.right * mSpeed;
		
		mSprite.color = ColorUtil.GetColor(mMinigun.Character);
	}
	
	private void OnTriggerEnter(Collider aCollider){
		if(!mIsActive){
			return;
		}
		mTempCharacter = aCollider.gameObject.GetComponent<Character>();
		// Character contacts are handled only on the machine controlling the shooter, so one peer
		// reports each hit. Contacts with a character while the shooter is controlled elsewhere do
		// nothing here.
		if (mTempCharacter != null && mMinigun.Character.IsCharacterIsHandledByMe) {
			if (mTempCharacter != mMinigun.Character) {
				bool isOnSameTeam = (mMinigun.Character != null && mTempCharacter.TeamId == mMinigun.Character.TeamId);
				if (!isOnSameTeam) {
					mMinigun.HitTarget (aCollider.gameObject);
				}
				// Sent for any other character, teammates included, so the server hears that the
				// bullet stopped even when no damage was dealt.
				DispatchCollisionEventWithScenario (ESimpleProjectileHitScenario.HitWall);
			}
		}
		else if (mTempCharacter == null) {
			OnHit ();
		}
	}
	
	private void DispatchCollisionEventWithScenario (ESimpleProjectileHitScenario aScenario) {
		SimpleProjectileHitEvent lSimpleProjectileHitEvent = SimpleProjectileHitEvent.Create(Bolt.GlobalTargets.OnlyServer, Bolt.ReliabilityModes.Unreliable);
		lSimpleProjectileHitEvent.projectileId = this.entity.networkId;
		lSimpleProjectileHitEvent.scenario = (int)aScenario;
		lSimpleProjectileHitEvent.Send();
	}

	
	public void OnProjectileHit( ProjectileHitInfo aEvent ){
		OnHit ();
	}
	
	private void PlayHitFx(){
		Vector3 lPosition = mTransform.position;
		lPosition.y = 2;
		mTempFx = FXSpawner.Instance.RequestFX(EFX.MINIGUN_BULLET_HIT.Name, lPosition);
		mTempHitFx = mTempFx.GetComponentsInChildren<ParticleSystem>();
		
		for (int i = 0; i < mTempHitFx.Length; i++) {
			mTempHitFx[i].startColor = ColorUtil.GetColor(mMinigun.Character);
		}
		
		mTempHitFx[0].Play();
	}
	
	protected void OnHit(){
		PlayHitFx();
		AudioController.Play(ESound.MinigunBulletHit.ToString(), mTransform.position, null);

		mRigidBody.velocity = Vector3.zero;
		mRigidBody.isKinematic = true;
		mCollider.enabled = false;
		mIsActive = false;
		mSprite.gameObject.SetActive (false);
		
		if (this.entity.isAttachedAndOwner()) {
			// Only the owner schedules removal, and DestroyDelayed checks ownership again when the
			// half-second delay ends.
			Invoke(DESTROY_DELAYED, 0.5f);
		}
	}

	private void DestroyDelayed () {
		if (this.entity.isAttachedAndOwner()) {
			BoltNetwork.Destroy(this.entity.gameObject);
		}
	}

	
	public bool IsActive{
		get{
			return mIsActive;
		}
	}
}
