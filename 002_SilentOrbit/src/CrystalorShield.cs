/*
 * Controls the boss's two shield particle effects. The boss sets a charge flag with
 * PrepareToShootLaser and clears it with OnLaserShot, and Update fades the second effect's
 * start-colour alpha in while charging and out otherwise. SetFxAlpha gives the first set of
 * effects a white start colour at the given alpha.
 */
using UnityEngine;

public class CrystalorShield : ChainsawBehaviour {

	private bool mIsPreparingToShootLaser;

	private ParticleSystem[] mShieldFxs1;
	private ParticleSystem mShieldFx2;

	private Color mTempColor;

	// Awake is called when the script instance is being loaded.
	private void Awake() {
		mShieldFxs1 = gameObject.GetChildByName("ShieldFx").GetComponentsInChildren<ParticleSystem>();
		mShieldFx2 = gameObject.GetChildByName("ShieldFx2").GetComponentInChildren<ParticleSystem>();

		mTempColor = new Color(1, 1, 1, 0);
	}

	public void PrepareToShootLaser() {
		mIsPreparingToShootLaser = true;
	}

	public void OnLaserShot() {
		mIsPreparingToShootLaser = false;
	}
	
	// Update is called once per frame.
	private void Update () {
		if(mIsPreparingToShootLaser && mTempColor.a < 1) {
			// Fades in over about 0.1 s and out ten times faster.
			mTempColor.a += Time.deltaTime * 10;
			mShieldFx2.startColor = mTempColor;
		} else if(!mIsPreparingToShootLaser && mTempColor.a > 0) {
			mTempColor.a -= Time.deltaTime * 100;
			mShieldFx2.startColor = mTempColor;
		}
	}

	public void SetFxAlpha(float aAlpha) {
		Color lColor = Color.white;
		lColor.a = aAlpha;

		for (int i = 0; i < mShieldFxs1.Length; i++) {
			mShieldFxs1[i].startColor = lColor;
		}
	}
}
