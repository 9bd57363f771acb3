using UnityEngine;

/// <summary>
/// Tracks the nearest player and times attacks by distance.
/// </summary>
public class CrystalorHead : ChainsawBehaviour {
	
	private Crystalor mCrystalor;

	private float mAttackTimer;
	private float mAttackDelay;

	private Character mTarget;

	// Start is called just before any of the Update methods is called the first time.
	private void Start () {
	}

	private void Shoot() {
		for (int i = 0; i < 3; i++) {
		}
	}
	
	// Update is called once per frame.
	private void Update () {
		if(LevelManager.Instance.GameStarted) {
			mTarget = CharacterManager.Instance.GetClosestTowerPlayerAlive(transform.position);
			if(mTarget != null) {
				// One second of delay per 4 units of distance, with at least 0.5 s.
				mAttackDelay = (transform.position - mTarget.transform.position).magnitude / 4;
				mAttackDelay = Mathf.Max(mAttackDelay, 0.5f);

				mAttackTimer += Time.deltaTime;
				// The timer is never reset, so once the delay passes, Shoot is called every frame.
				if(mAttackTimer >= mAttackDelay) {
					Shoot();
				}
			}
		}
	}
}
