/*
 * Runs a two-phase boss fight. While eyes remain, the boss idles, fires a charged laser at the
 * nearest live tower player after a random delay, and now and then spins a full turn while every
 * eye fires projectile volleys. Invoke timers schedule the charge-up and the start of each spin.
 * Once the last eye has called RemoveEye, the boss stops its oscillator, cancels pending timers
 * and, one second later, slides diagonally, rebounds off walls, kills players on contact and fires
 * ten-way rings. Only in that final phase do hits lower its life; at zero it plays an explosion
 * sequence, disables itself and triggers the level win.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using SmoothMoves;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

public class Crystalor : ChainsawBehaviour, IHitable {

	public GameObject mProjectilePrefab;
	public GameObject mLaserPrefab;

	private bool mIsRotating;
	private bool mIsInit;
	private bool mHasShotProjectile;
	/// <summary>
	/// The first state lasts while eyes remain. The final state is set only by StartFinalState, one
	/// second after the first state ends, so for that second neither state update runs.
	/// </summary>
	private bool mIsOnFirstState = true;
	private bool mIsOnFinalState;
	private bool mIsAlive = true;

	private int mRotateSide;

	/// <summary>
	/// Hits the boss absorbs in the final state: starting at 4 and decrementing once per hit, the
	/// fourth hit kills it.
	/// </summary>
	private int mLife = 4;
	/// <summary>
	/// Divisor for the shield effect alpha in RemoveEye; it is fixed and not taken from the number
	/// of eyes found in Awake.
	/// </summary>
	private int mTotalEyeCount = 8;

	private float mRotateSpeed = 100;
	private float mRotation;
	private float mLaserShootDelay;
	/// <summary>
	/// Seconds between the charge-up and the spin start: PrepareForRotate is scheduled this much
	/// earlier than StartRotate.
	/// </summary>
	private float mProjectileShootPrepareDelay = 2;
	/// <summary>
	/// Shared timer: it counts toward the 0.75 s eye volleys while spinning and toward the 1 s/2 s
	/// ring cycle in the final state. Starting at 10 makes the first spin fire a volley on its
	/// first frame.
	/// </summary>
	private float mProjectileShootTimer = 10;
	/// <summary>
	/// Starting at 10 exceeds the 4–5 s delay set on init, so the first laser charge begins on the
	/// very first active frame.
	/// </summary>
	private float mLaserShootTimer = 10;
	private float mFinalStateSpeed = 7;

	private Vector3 mDirection;

	private List<CrystalorEye> mEyes;

	private CrystalorShield mShield;

	private CharacterController mCharacterController;

	private Oscillator mOscillator;

	private Collider[] mTempColliders;

	/// <summary>
	/// Pool of projectiles that deactivated themselves. Eyes take from its front and instantiate
	/// new ones when it is empty.
	/// </summary>
	private List<CrystalorProjectile> mInactiveProjectiles;
	
	private BoneAnimation mAnimation;
	private BoneAnimation mShadow;

	private AudioObject mMoveLoopSound;

	private Character mTempCharacter;

	private CrystalorProjectile mTempProjectile;

	// Awake is called when the script instance is being loaded.
	private void Awake() {
		// Every child eye gets a back reference before being tracked, so that its Kill can report
		// back through RemoveEye.
		mEyes = new List<CrystalorEye>();
		CrystalorEye[] lEyes = GetComponentsInChildren<CrystalorEye>();
		for (int i = 0; i < lEyes.Length; i++) {
			lEyes[i].Init(this);
			mEyes.Add(lEyes[i]);
		}

		mOscillator = GetComponent<Oscillator>();
		mCharacterController = GetComponent<CharacterController>();
		mShield = GetComponentInChildren<CrystalorShield>();

		mInactiveProjectiles = new List<CrystalorProjectile>();

		mAnimation = gameObject.GetChildByName("Animation_Center").GetComponent<BoneAnimation>();
		mAnimation.updateColors = true;

		mShadow = gameObject.GetChildByName("Shadow").GetComponent<BoneAnimation>();
		mShadow.updateColors = true;
		mShadow.mMeshColor = new Color(0, 0, 0, 0.38f);
	}
	
	// Update is called once per frame.
	private void Update() {
		if(LevelManager.Instance != null && LevelManager.Instance.GameStarted && mIsAlive && !LevelManager.Instance.GameFinished) {
			// First active frame: register as hittable, disable power-ups and schedule the first
			// spin 7–9 s out, with the charge-up 2 s before it. For example, a spin at 8 s means
			// the charge-up starts at 6 s.
			if(!mIsInit) {
				mIsInit = true;
				HittableManager.Instance.RegisterHittable(this);
				PowerUpManager.Instance.DisableAllPowerups();

				AudioController.Play(ESound.CrystalorIdle.ToString(), transform);
				float lRotateDelay = Random.Range(7f, 9f);
				Invoke("PrepareForRotate", lRotateDelay - mProjectileShootPrepareDelay);
				Invoke("StartRotate", lRotateDelay);

				mLaserShootDelay = Random.Range(4f, 5f);
			}

			// Checked only while not spinning, so a spin in progress completes first. CancelInvoke
			// then drops the next-spin timers that Rotate scheduled when the spin ended.
			if(!mIsRotating && mIsOnFirstState && mEyes.Count == 0) {
				mIsOnFirstState = false;
				mProjectileShootTimer = 0;

				// The diagonal (-1,0,1) is not normalised, so the actual speed is about 7 × 1.41 ≈
				// 9.9 units per second. Wall hits flip one component.
				mDirection = new Vector3(-1, 0, 1);
				mOscillator.Deactivate();
				CancelInvoke();

				AudioController.Play(ESound.CrystalorFinal.ToString(), transform);
				Invoke("StartFinalState", 1);
			}

			if(mIsOnFinalState) {
				UpdateFinalState();
			} else if(mIsOnFirstState) {
				UpdateFirstState();
			}

			// Keeps the shadow at a fixed world-space offset whatever the body's rotation, by
			// converting the offset point into local space every frame.
			mShadow.transform.localPosition = transform.InverseTransformPoint(transform.position + new Vector3(-0.2f, -0.2f, 0.2f));
		}
	}

	/// <summary>
	/// Charges for one second with the shield glow raised, then fires and lets the glow fade.
	/// mHasShotProjectile stays true afterwards, so only one laser fires per idle period; Rotate
	/// clears it when a spin ends.
	/// </summary>
	private IEnumerator ShootLaserCoroutine() {
		AudioController.Play(ESound.CrystalorChargeLaser.ToString(), transform);

		mShield.PrepareToShootLaser();
		yield return new WaitForSeconds(1);

		AudioController.Play(ESound.CrystalorShootLaser.ToString(), transform);
		ShootLaser();

		mShield.OnLaserShot();
	}

	private void ShootLaser() {
		mTempCharacter = CharacterManager.Instance.GetClosestTowerPlayerAlive(transform.position);
		// With no live tower player, the laser aims at the point (-20,0,0).
		Vector3 lDir = new Vector3(-20, 0, 0) - transform.position;
		if(mTempCharacter != null) {
			lDir = mTempCharacter.transform.position - transform.position;
		}

		// Flattened to the ground plane before normalising so the laser travels horizontally at
		// full speed. It spawns one unit above the body.
		lDir.y = 0;
		lDir.Normalize();

		Vector3 lPos = transform.position;
		lPos.y += 1;
		mTempProjectile = (Instantiate(mLaserPrefab, lPos, Quaternion.identity) as GameObject)
			.GetComponent<CrystalorProjectile>();
		// Lasers are always new instances and never go back to the pool; the true flag marks them
		// as lasers.
		mTempProjectile.Activate(this, lDir, true);
	}

	/// <summary>
	/// While spinning only Rotate runs. Otherwise the laser timer advances until it reaches the
	/// next delay, drawn as 4–6 s after each laser.
	/// </summary>
	private void UpdateFirstState() {
		if(mIsInit && !LevelManager.Instance.GameFinished) {
			if(mIsRotating) {
				Rotate();
			} else if(!mHasShotProjectile) {
				mLaserShootTimer += Time.deltaTime;
				if(mLaserShootTimer >= mLaserShootDelay) {
					mHasShotProjectile = true;
					mLaserShootTimer = 0;
					mLaserShootDelay = Random.Range(4f, 6f);

					StartCoroutine(ShootLaserCoroutine());
				}
			}
		}
	}

	private void UpdateFinalState() {
		// Wall rebounds in OnControllerColliderHit flip mDirection during this Move.
		mCharacterController.Move(mDirection * mFinalStateSpeed * Time.deltaTime);
		mAnimation.transform.Rotate(0, 0, 40 * Time.deltaTime);
		mShadow.transform.Rotate(0, 0, 40 * Time.deltaTime);

		mProjectileShootTimer += Time.deltaTime;
		// Two-second cycle: from 1 s the shield glow ramps up, and at 2 s it fades and a ring
		// fires. For example, timer 1.3 only charges, while timer 2.01 fires and resets to 0.
		if(mProjectileShootTimer >= 1) {
			mShield.PrepareToShootLaser();
			if(mProjectileShootTimer >= 2) {
				mShield.OnLaserShot();
				mProjectileShootTimer = 0;
				ShootProjectiles();
			}
		}
	}

	// FixedUpdate is called once per physics ticks.
	private void FixedUpdate() {
		if(mIsOnFinalState) {
			// Kill any player touching the boss.
			mTempColliders = Physics.OverlapSphere(transform.position, mCharacterController.radius * 1.5f);
			for (int i = 0; i < mTempColliders.Length; i++) {
				if(mTempColliders[i].tag == Enums.Stringify(ETag.Player)) {
					mTempColliders[i].GetComponent<Character>().Kill(true);
				}
			}
		}
	}

	// OnControllerColliderHit is called when the controller hits a collider while performing a Move.
	private void OnControllerColliderHit(ControllerColliderHit aHit) {
		if(aHit.gameObject.tag == Enums.Stringify(ETag.Player)) {
			aHit.gameObject.GetComponent<Character>().Kill(true);
		} else if(aHit.gameObject.tag == Enums.Stringify(ETag.Wall)) {
			AudioController.Play(ESound.CrystalorRebound.ToString(), transform);
			// A normal with |z| > 0.3 reverses z; any flatter normal reverses x. For example,
			// normal (0,0,-1) flips z and (0.9,0,0.2) flips x.
			if(Mathf.Abs(aHit.normal.z) > 0.3f) {
				mDirection.z *= -1;
			} else {
				mDirection.x *= -1;
			}
		}
	}

	private void Rotate() {
		mProjectileShootTimer += Time.deltaTime;
		if(mProjectileShootTimer >= 0.75f) {
			mProjectileShootTimer = 0;
			// The shoot sound plays once per eye, so several eyes stack it within one volley.
			for (int i = 0; i < mEyes.Count; i++) {
				AudioController.Play(ESound.CrystalorShootProjectile.ToString(), transform);
				mEyes[i].ActivateShootProjectiles();
			}
		}

		// The angle accumulates with its sign. At 100 degrees per second a full turn takes 3.6 s;
		// speeds of 80–119 give roughly 3–4.5 s.
		mRotation += mRotateSide * mRotateSpeed * Time.deltaTime;
		transform.rotation = Quaternion.Euler(0, mRotation, 0);

		// A full turn in either direction ends the spin: the angle and flags reset, the volley
		// timer is primed again, and the next spin is scheduled 10–14 s out with its charge-up 2 s
		// earlier.
		if(Mathf.Abs(mRotation) >= 360) {
			for (int i = 0; i < mEyes.Count; i++) {
				mEyes[i].StopRotating();
			}

			mHasShotProjectile = false;
			mIsRotating = false;
			mProjectileShootTimer = 10;
			mRotation = 0;
			transform.rotation = Quaternion.Euler(0, 0, 0);

			float lRotateDelay = Random.Range(10f, 14f);
			AudioController.Play(ESound.CrystalorIdle.ToString(), transform);
			Invoke("PrepareForRotate", lRotateDelay - mProjectileShootPrepareDelay);
			Invoke("StartRotate", lRotateDelay);
		}
	}

	private void PrepareForRotate() {
		// A timer that fires after the fight ended or the boss died cancels all pending invokes
		// instead of charging.
		if(LevelManager.Instance == null || !LevelManager.Instance.GameStarted || !mIsAlive || LevelManager.Instance.GameFinished) {
			CancelInvoke();
			return;
		}
		
		AudioController.Play(ESound.CrystalorChargeProjectile.ToString(), transform);
		for (int i = 0; i < mEyes.Count; i++) {
			// Eyes open their crystal 1.5 s after this, that is 0.5 s before StartRotate.
			mEyes[i].PrepareToShootProjectiles(1.5f);
		}
	}

	private void StartFinalState() {
		mIsOnFinalState = true;

		// Kept so the loop can be stopped on death.
		mMoveLoopSound = AudioController.Play(ESound.CrystalorMoveLoop.ToString(), transform);
	}

	private void StartRotate() {
		for (int i = 0; i < mEyes.Count; i++) {
			mEyes[i].StartRotating();
		}

		// Integer Random.Range excludes its upper bound, so the speed is 80–119.
		mRotateSpeed = Random.Range(80, 120);
		mIsRotating = true;
		mRotateSide = 1;
		// Only values 51–99 of 0–99 choose -1, so the negative direction has 49 chances in 100.
		if(Random.Range(0, 100) > 50) {
			mRotateSide = -1;
		}
	}

	private void ShootProjectiles() {
		AudioController.Play(ESound.CrystalorShootLaser.ToString(), transform);
		// Ten lasers at 36-degree steps cover the full circle, starting along +x from the body's
		// position.
		for (int i = 0; i < 10; i++) {
			Vector3 lDir = Quaternion.Euler(0, 36 * i, 0) * new Vector3(1, 0, 0);
			lDir.Normalize();

			mTempProjectile = (Instantiate(mLaserPrefab, transform.position, Quaternion.identity) as GameObject)
				.GetComponent<CrystalorProjectile>();
			mTempProjectile.Activate(this, lDir, true);
		}
	}

	public void RemoveEye(CrystalorEye aEye) {
		// Each lost eye speeds both animations up by 5 fps and detaches the eye so it no longer
		// follows the body.
		mAnimation[0].fps += 5;
		mShadow[0].fps += 5;
		aEye.transform.parent = null;
		mEyes.Remove(aEye);
		// The effect alpha follows the remaining share: 6 of 8 eyes left gives 0.75, and none left
		// gives 0.
		mShield.SetFxAlpha((float) mEyes.Count / (float) mTotalEyeCount);
	}
	
	public void OnHit(Character aCharacter, EPowerUp aType, int aDamage) {
		// Hits before the final state do nothing, since the eyes shield the boss, nor do hits once it died.
		if(mIsOnFinalState && mIsAlive) {
			mLife--;
			AudioController.Play(ESound.CrystalorHit.ToString(), transform);
			if(mLife <= 0) {
				// Death cancels pending invokes, including the hit-flash reset, and clears
				// mIsAlive, so later hits and timers do nothing.
				CancelInvoke();
				mIsAlive = false;
				HittableManager.Instance.UnregisterHittable(this);

				if(mMoveLoopSound != null) {
					mMoveLoopSound.Stop();
				}

				StartCoroutine("DieCoroutine");
			} else {
				// Non-lethal hits flash the body red for 0.05 s.
				mAnimation.SetMeshColor(Color.red);
				Invoke("ResumeHit", 0.05f);
			}
		}
	}

	private void ResumeHit() {
		mAnimation.SetMeshColor(Color.white);
	}

	/// <summary>
	/// Four explosions 0.25 s apart at random offsets four units up, then a large one at the
	/// centre, before the boss is hidden.
	/// </summary>
	private IEnumerator DieCoroutine() {
		BossLevelObjective.Instance.ChallengeCompleteAchievement(EChallenges.CRYSTALOR);

		Vector3 lOffset = new Vector3(Random.Range(-1.0f, 1.0f), 4, Random.Range(-1.0f, 1.0f));
		FXSpawner.Instance.RequestFX(EFX.BERSERKER_EXPLOSION.Name, transform.position + lOffset);
		AudioController.Play(ESound.BombExplosion.ToString(), transform.position, null);

		yield return new WaitForSeconds(0.25f);

		lOffset = new Vector3(Random.Range(-1.0f, 1.0f), 4, Random.Range(-1.0f, 1.0f));
		FXSpawner.Instance.RequestFX(EFX.BERSERKER_EXPLOSION.Name, transform.position + lOffset);
		AudioController.Play(ESound.BombExplosion.ToString(), transform.position, null);

		yield return new WaitForSeconds(0.25f);

		lOffset = new Vector3(Random.Range(-1.0f, 1.0f), 4, Random.Range(-1.0f, 1.0f));
		FXSpawner.Instance.RequestFX(EFX.BERSERKER_EXPLOSION.Name, transform.position + lOffset);
		AudioController.Play(ESound.BombExplosion.ToString(), transform.position, null);
		AudioController.Play(ESound.CrystalorDie.ToString(), transform.position, null);

		yield return new WaitForSeconds(0.25f);

		lOffset = new Vector3(Random.Range(-1.0f, 1.0f), 4, Random.Range(-1.0f, 1.0f));
		FXSpawner.Instance.RequestFX(EFX.BERSERKER_EXPLOSION.Name, transform.position + lOffset);
		AudioController.Play(ESound.BombExplosion.ToString(), transform.position, null);

		yield return new WaitForSeconds(0.25f);

		lOffset = new Vector3(0, 4, 0);
		FXSpawner.Instance.RequestFX(EFX.MEGA_EXPLOSION.Name, transform.position + lOffset);
		AudioController.Play(ESound.KamikazeExplosion.ToString(), transform.position, null);

		gameObject.SetActive(false);

		BossLeaderboardData.Instance.UpdateData(ELeaderboardData.Kills, 1);

		Invoke("WinGame", 1.5f);
	}

	private void WinGame() {
		BossLevelObjective.Instance.Win();
	}

	/// <summary>
	/// Shared pool used by eyes and projectiles; callers add and remove items directly.
	/// </summary>
	public List<CrystalorProjectile> InactiveProjectiles {
		get {
			return mInactiveProjectiles;
		}
	}
}
