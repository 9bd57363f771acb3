/*
 * Walks toward the team's own flag while it is away from base, and switches to CaptureObject once
 * the flag is back.
 */
using UnityEngine;

public class PG_BringBackOurFlag : PG_GoToTarget {
	private	Flag				mTeamFlag;

	public override void Initialize (GoalManager aGoalManager){
		base.Initialize (aGoalManager);
		mGoalType = EPrimaryGoal.BringBackOurFlag;
	}

	public override void Enter (){
		base.Enter ();
		mTeamFlag = mGoalManager.TeamCapturable as Flag;
	}

	public override void Execute(){
		base.Execute();

		if( !mGoalManager.TeamCapturable.IsAtBase ){
			mTargetPosition = mTeamFlag.transform.position;
		}else{
			mGoalManager.ChangePrimaryGoal(EPrimaryGoal.CaptureObject);
		}
	}
}
