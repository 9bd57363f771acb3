/// <summary>
/// On entry, sets the target to the team's capture point. Capture switches the manager to the
/// TakeCapturableObject goal.
/// </summary>
public class PG_CaptureObject : PG_GoToTarget{
	public override void Initialize (GoalManager aGoalManager){
		base.Initialize (aGoalManager);
		mGoalType = EPrimaryGoal.CaptureObject;
	}

	public override void Enter (){
		base.Enter ();
		mTargetPosition = CapturePointManager.Instance.GetCapturePointPosition(mGoalManager.CharacterAI.TeamId);
	}

	public virtual void Capture(){
		mGoalManager.ChangePrimaryGoal(EPrimaryGoal.TakeCapturableObject);
	}
}
