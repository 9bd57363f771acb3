/*
 * Chases the enemy team's capturable object. While the object is away from its base, the aim point
 * leads it sideways, and TakeCapturable switches the goal to CaptureObject.
 */
using UnityEngine;

public class PG_TakeCapturableObject : PG_GoToTarget {
	protected float mDistanceFromMovingTarget;
	protected float mDiffRatio;
	
	public override void Initialize(GoalManager aGoalManager)
	{
		base.Initialize(aGoalManager);
	
		mGoalType = EPrimaryGoal.TakeCapturableObject;
		
		// Integer difficulty plus 3; a larger value gives a shorter sideways lead.
		mDiffRatio = (int)DataManager.Instance.AIDifficulty + 3;
	}
	
	public override void Enter()
	{
		base.Enter();
	}
	
	public override void Execute()
	{
		if(mGoalManager.EnemyCapturable != null) {
			if(!mGoalManager.EnemyCapturable.IsAtBase) {
				mDistanceFromMovingTarget = (mGoalManager.EnemyCapturable.transform.position - mGoalManager.transform.position).magnitude;
				// Leads along the object's right axis by distance divided by the ratio: at 12
				// units and a ratio of 4 the lead is 3 units.
				mTargetPosition = mGoalManager.EnemyCapturable.transform.position + mGoalManager.EnemyCapturable.transform.right * (mDistanceFromMovingTarget / mDiffRatio);
			} else {
				mTargetPosition = mGoalManager.EnemyCapturable.transform.position;
			}
		}
		
		base.Execute();
	}

	public virtual void TakeCapturable()
	{
		mGoalManager.ChangePrimaryGoal(EPrimaryGoal.CaptureObject);
	}
}
