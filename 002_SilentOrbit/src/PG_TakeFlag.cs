/*
 * Adds flag-mode rules to the capturable chase. Every 0.5 s, the AI nearest its own flag checks
 * whether to defend it. It switches to BringBackOurFlag when its own flag is loose nearby, and to
 * CaptureObject once the enemy flag is taken.
 */
using UnityEngine;
using System.Collections.Generic;

public class PG_TakeFlag : PG_TakeCapturableObject {
	private Character mTempEnemy;
	private bool mIsCheckingForCloseEnemy;
	private List<CharacterAI> mTeamAI;
	private CharacterAI mTempCharacterAi;

	//---------------------------------------------------------------------
	public override void Enter()
	{
		base.Enter();
		// Setting the flag here makes the defend check run on the first Execute.
		mIsCheckingForCloseEnemy = true;
	}

	//---------------------------------------------------------------------
	public override void Execute()
	{
		if(mIsCheckingForCloseEnemy) {
			mIsCheckingForCloseEnemy = false;
			// Defends only when this AI is the friendly nearest its own flag and the enemy flag is
			// more than about 26.5 units away. An enemy must also be within about 14.1 units of
			// the home flag.
			if(mGoalManager.CharacterAI == CharacterManager.Instance.GetClosestFriendlyAIAlive(mGoalManager.CharacterAI.TeamId, mGoalManager.TeamCapturable.transform.position)) {
				if((mGoalManager.transform.position - mGoalManager.EnemyCapturable.transform.position).sqrMagnitude > 700.0f) {
					mTempEnemy = CharacterManager.Instance.GetClosestEnemyAlive(mGoalManager.CharacterAI.TeamId, mGoalManager.TeamCapturable.transform.position);
					if(mTempEnemy != null) {
						if((mTempEnemy.transform.position - mGoalManager.TeamCapturable.transform.position).sqrMagnitude < 200.0f) {
							mGoalManager.AddSecondaryGoal(ESecondaryGoal.KillEnemy);
						}
					}
				}
			}
			// The flag stays false until ResetEnemyCheck runs, so the check repeats every 0.5 s at
			// most.
			Invoke("ResetEnemyCheck", 0.5f);
		}
	
		if(!mGoalManager.TeamCapturable.IsAtBase) {
			if((mGoalManager.TeamCapturable.transform.position - mGoalManager.transform.position).sqrMagnitude < 10.0f * 10.0f) {
				mGoalManager.ChangePrimaryGoal(EPrimaryGoal.BringBackOurFlag);
				return;
			}
		}

		if(mGoalManager.EnemyCapturable.IsTaken) {
			// Cancels the pending ResetEnemyCheck before the goal changes.
			CancelInvoke();
			mGoalManager.ChangePrimaryGoal(EPrimaryGoal.CaptureObject);
			return;
		}
		base.Execute();
	}
	
	private void ResetEnemyCheck()
	{
		mIsCheckingForCloseEnemy = true;
	}
}
