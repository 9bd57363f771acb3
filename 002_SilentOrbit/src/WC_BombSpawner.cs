/*
 * Fires the bomb weapon whenever it is not already in use and a living enemy of the AI's team is
 * within a range of 9 of the AI.
 */
using UnityEngine;

public class WC_BombSpawner : WeaponController {
	
	public WC_BombSpawner() : base() { }
	protected override void Awake() {
		base.Awake();
	}
	
	protected override void Start() {
		base.Start();
	}

	protected override void UpdateController() {
		if (!mWeapon.IsBeingUsed && CharacterManager.Instance.GetClosestEnemyInRangeAlive(mGoalManager.CharacterAI.TeamId, 9f, mGoalManager.transform.position) != null)
			UseWeapon();
	}
}
