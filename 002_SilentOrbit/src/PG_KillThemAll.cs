/*
 * Specializes the kill-enemy goal for a bot holding the juggernaut. FindTarget keeps the bot near
 * JuggernautStartPosition unless an enemy is close enough, and it switches the primary goal to
 * TakeJuggernaut once the bot no longer holds the juggernaut. While the bot is returning, updates
 * run every 0.05 s and only path to the start position.
 */
using UnityEngine;

public class PG_KillThemAll : PG_KillEnemy {
	
	private bool mIsMovingToStartPosition;
	
	public PG_KillThemAll()
	{
	}
	
	protected override void Awake()
	{
		base.Awake();
		
		mGoalType = EPrimaryGoal.KillThemAll;
	}
	
	public override void Enter()
	{
		base.Enter();
	}
	
	protected override void UpdateUpdateDelay()
	{
		if (mIsMovingToStartPosition)
		{
			mUpdateTargetDelay = 0.05f;
		}
		else
		{
			base.UpdateUpdateDelay();
		}
	}
	
	protected override void UpdateMoveAndAttack ()
	{
		if (mIsMovingToStartPosition)
		{
			FindTarget();
			mGoalManager.Pathfinding.MoveTo(mGoalManager.JuggernautStartPosition);
		}
		else
		{
			base.UpdateMoveAndAttack();
		}
	}
	
	protected override void FindTarget()
	{
		if (mGoalManager.CharacterAI.IsJuggernautActive)
		{
			float sqrDist = (transform.position - mGoalManager.JuggernautStartPosition).sqrMagnitude;
			Character closestEnemy = mGoalManager.ClosestEnemy;
			
			if (closestEnemy != null)
			{
				float enemySqrDist = (closestEnemy.transform.position - transform.position).sqrMagnitude;
				
				// The farther the bot has strayed, the closer an enemy must be for it to keep
				// fighting. Beyond sqrt 2 units it returns unless an enemy is within 10 units,
				// beyond sqrt 50 within 6, and beyond 10 within 4.
				if ((enemySqrDist > 100f && sqrDist > 2f) ||
				    (enemySqrDist > 36f && sqrDist > 50f) || 
					(enemySqrDist > 16f && sqrDist > 100f))
				{
					mIsMovingToStartPosition = true;
				}
				else
				{
					mIsMovingToStartPosition = false;
					// A negative squared distance makes the base class's flee test never pass.
					mFleeDistanceSqr = -1;
					base.FindTarget();
				}
			}
			else
			{
				mIsMovingToStartPosition = true;
			}
		}
		else
		{
			mGoalManager.ChangePrimaryGoal(EPrimaryGoal.TakeJuggernaut);
		}
	}
}
