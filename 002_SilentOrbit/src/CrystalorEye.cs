/*
 * Drives one eye of the boss. A crystal shield must first be worn down by drill hits only; once it
 * breaks, the eye takes three non-drill hits to die. The boss calls PrepareToShootProjectiles,
 * then StartRotating, then ActivateShootProjectiles for each volley, and StopRotating at the end
 * of a spin. While the eye is preparing, its lightning arc grows every frame; otherwise it eases
 * back. On death it detaches its skeleton, reports to the boss through RemoveEye and disables
 * itself.
 */
using UnityEngine;
using SmoothMoves;
using Random = UnityEngine.Random;
using Debug = UnityEngine.Debug;

public class CrystalorEye : ChainsawBehaviour, IHitable {

	private bool mIsShieldActive = true;
	private bool mIsRotating;
	private bool mIsAlive = true;
	private bool mIsPreparingToShootProjectile;

	/// <summary>
	/// Drill hits needed to break the crystal: life starts at 32, so the 32nd hit breaks it.
	/// </summary>
	private int mMaxShieldLife = 32;
	private int mShieldLife;
	/// <summary>
	/// Non-drill hits needed once the crystal is gone; the third one kills.
	/// </summary>
	private int mLife = 3;

	private Vector3 mLastShootDirection;

	private Color mStartColor;

	private Crystalor mCrystalor;

	private BoneAnimation mCrystalAnimation;
	private BoneAnimation mPoissonAnimation;
	private BoneAnimation mShadow;

	private LightningArc mLightningArc;

	private GameObject mStuff;
	private GameObject mSkeleton;

	private CrystalorProjectile mTempProjectile;

	private Character mTempCharacter;

	// Awake is called when the script instance is being loaded.
	private void Awake() {
		mShieldLife = mMaxShieldLife;
		mLightningArc = GetComponentInChildren<LightningArc>();

		mStuff = gameObject.GetChildByName("Stuff");
		mPoissonAnimation = mStuff.GetChildByName("Stuff2").GetChildByName("PoissonAnimation").GetComponent<BoneAnimation>();
		mPoissonAnimation.Play("Idle");

		mCrystalAnimation = mStuff.GetChildByName("Stuff2").GetChildByName("CrystalShield").GetComponentInChildren<BoneAnimation>();
		mCrystalAnimation.Play("Idle");
		mCrystalAnimation.transform.position += new Vector3(0, Random.Range(0.0f, 0.5f), 0);

		mShadow = mStuff.GetChildByName("Stuff2").GetChildByName("Shadow").GetComponent<BoneAnimation>();
		mShadow.updateColors = true;
		mShadow.mMeshColor = new Color(0, 0, 0, 0.38f);
		mShadow.Play("Idle");

		mSkeleton = mStuff.GetChildByName("Stuff2").GetChildByName("Skeleton");
		// The skeleton stays hidden until Kill shows it and detaches it.
		mSkeleton.SetActive(false);

		mPoissonAnimation.updateColors = true;
	}

	/// <summary>
	/// Must be called before any volley or kill, since both use the boss reference.
	/// </summary>
	public void Init(Crystalor aCrystalor) {
		mCrystalor = aCrystalor;
	}

	public void StartRotating() {
		mIsRotating = true;
		mPoissonAnimation.CrossFade("Shoot");

		mShadow.CrossFade("Shoot");
	}

	public void StopRotating() {
		mIsRotating = false;
		mCrystalAnimation.CrossFade("Idle");
		mPoissonAnimation.CrossFade("Idle");

		mShadow.CrossFade("Idle");
	}

	public void PrepareToShootProjectiles(float aDelay) {
		mIsPreparingToShootProjectile = true;
		// The crystal opens after the delay, while the lightning keeps growing until
		// ActivateShootProjectiles clears the flag.
		Invoke("Open", aDelay);
	}

	private void Open() {
		mCrystalAnimation.CrossFade("Open");
	}
	
	// Update is called once per frame.
	private void Update() {
		mShadow.transform.localPosition = transform.InverseTransformPoint(transform.position + new Vector3(-0.2f, -0.2f, 0.2f));

		if(mIsPreparingToShootProjectile) {
			// Over the 2 s charge-up, size rises by 1.5; UpdateReset later lowers it at 0.4 per
			// second.
			mLightningArc.speed += 0.03f * Time.deltaTime;
			mLightningArc.scale += 0.25f * Time.deltaTime;
			mLightningArc.size += 0.75f * Time.deltaTime;
		} else {
			mLightningArc.UpdateReset();
		}
	}

	public void ActivateShootProjectiles() {
		mIsPreparingToShootProjectile = false;
		ShootProjectiles();
	}

	private void ShootProjectiles() {
		mTempCharacter = CharacterManager.Instance.GetClosestTowerPlayerAlive(transform.position);
		// With no live target, the previous volley's direction is reused.
		Vector3 lDir = mLastShootDirection;
		if(mTempCharacter != null) {
			lDir = mTempCharacter.transform.position - transform.position;
			lDir.y = 0;
		}

		// The spawn point is 1.5 units ahead along the Stuff child's local z, raised one unit.
		Vector3 lPos = mStuff.transform.TransformPoint(new Vector3(0, 0, 1.5f));
		lPos.y += 1;
		// i = -1, 0 and 1 give a fan at -30, 0 and +30 degrees around the aim.
		for (int i = -1; i < 2; i++) {
			Vector3 lCurrDir = Quaternion.Euler(0, 30 * i, 0) * lDir;
			lCurrDir.Normalize();

			// Reuses the oldest pooled projectile when one is available, repositioning and
			// reactivating it; otherwise it instantiates the boss's projectile prefab.
			if(mCrystalor.InactiveProjectiles.Count > 0) {
				mTempProjectile = mCrystalor.InactiveProjectiles[0];
				mCrystalor.InactiveProjectiles.RemoveAt(0);
				mTempProjectile.transform.position = lPos;
				mTempProjectile.gameObject.SetActive(true);
			} else {
				mTempProjectile = (Instantiate(mCrystalor.mProjectilePrefab, lPos, Quaternion.identity) as GameObject)
					.GetComponent<CrystalorProjectile>();
			}

			mTempProjectile.Activate(mCrystalor, lCurrDir, false);
		}

		mLastShootDirection = lDir;
	}

	// OnControllerColliderHit is called when the controller hits a collider while performing a Move.
	private void OnControllerColliderHit(ControllerColliderHit aHit) {
		// Contact kills happen only while spinning.
		if(mIsRotating && aHit.gameObject.tag == Enums.Stringify(ETag.Player)) {
			aHit.gameObject.GetComponent<Character>().Kill(true);
		}
	}
	
	public void OnHit(Character aCharacter, EPowerUp aType, int aDamage) {
		// With the crystal up, only drill hits count and other types are ignored. Once it is down,
		// drill hits only grind and any other type damages the eye.
		if(mIsShieldActive) {
			if(aType == EPowerUp.Drill) {
				HitShield();
				AudioController.Play(ESound.CrystalHit.ToString(), aCharacter.transform.position, null);
				Vector3 lPos = aCharacter.transform.position;
				lPos.y = 3;
				lPos += aCharacter.transform.right * 0.5f;
				FXSpawner.Instance.RequestFX(EFX.RED_CRYSTAL_HIT.Name, lPos);
			}
		} else {
			if(aType == EPowerUp.Drill) {
				AudioController.Play(ESound.DrillGrind.ToString(), aCharacter.transform.position, null);
			} else {
				Hit();
				AudioController.Play(ESound.ArrowHitPlayer.ToString(), aCharacter.transform.position, null);
			}
		}
	}

	private void HitShield() {
		mShieldLife--;
		if(mShieldLife <= 0) {
			mIsShieldActive = false;
			mCrystalAnimation.gameObject.SetActive(false);
		} else {
			// Maps the remaining shield life to a bone name 1–8. For example, 20 of 32 left gives
			// 0.625 × 8 = 5, so bone "3" is cleared; 31 left gives floor(7.75) = 7, so "1"; 1 left
			// gives 0, so "8".
			float lCrystalAnimFrame = mShieldLife / (float) mMaxShieldLife;
			lCrystalAnimFrame *= 8f;
			lCrystalAnimFrame = 8 - Mathf.FloorToInt(lCrystalAnimFrame);

			mCrystalAnimation.SetBoneColor(lCrystalAnimFrame.ToString(), Color.clear, 1);
		}
	}

	private void Hit() {
		mLife--;
		if(mLife <= 0) {
			Kill();
		} else {
			mPoissonAnimation.SetMeshColor(Color.red);
			AudioController.Play(ESound.CrystalorPoissonHit.ToString(), transform);
			mPoissonAnimation.Play("Hit");
			mShadow.Play("Hit");
			// The colour resets after 0.05 s and the animation returns to idle after 0.35 s.
			Invoke("ResumeIdle", 0.35f);
			Invoke("ResumeFromHit", 0.05f);
		}
	}

	private void ResumeFromHit() {
		mPoissonAnimation.SetMeshColor(Color.white);
	}

	private void ResumeIdle() {
		mPoissonAnimation.CrossFade("Idle");
		mShadow.CrossFade("Idle");
	}

	private void Kill() {
		mSkeleton.SetActive(true);
		mSkeleton.transform.parent = null;

		FXSpawner.Instance.RequestFX(EFX.BERSERKER_EXPLOSION.Name, transform.position);
		AudioController.Play(ESound.KamikazeExplosion.ToString(), transform.position, null);
		AudioController.Play(ESound.CrystalorPoissonDie.ToString(), transform.position, null);

		// Reported before disabling, so the boss sees the eye count drop and detaches this object.
		mCrystalor.RemoveEye(this);
		gameObject.SetActive(false);
		mIsAlive = false;

		BossLeaderboardData.Instance.UpdateData(ELeaderboardData.Kills, 1);
	}

	public bool IsAlive {
		get {
			return mIsAlive;
		}
	}

	public bool IsShieldActive {
		get {
			return mIsShieldActive;
		}
	}
}
