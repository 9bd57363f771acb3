/*
 * Hunts the single target that the SerialKillerLevelObjective assigns to this AI, and drops
 * secondary goals once that target is within 6 units.
 */
using UnityEngine;

public class PG_SerialKiller : PG_KillEnemy {
	protected override void FindTarget()
	{
		mTarget = (LevelManager.Instance.Objective as SerialKillerLevelObjective).GetTarget(mGoalManager.CharacterAI);
	}

	// -- about sleep
	//----------------------------------------------------------
	public override void UpdateSleepState()
	{
		base.UpdateSleepState();
		
		if((mTarget.transform.position - transform.position).sqrMagnitude <= 6.0f * 6.0f) {
			mGoalManager.ClearSecondaryGoals();
		}
	}
}
