/*
 * Base for goals that move toward mTargetPosition, which subclasses set. While a drill is equipped
 * or kamikaze is active, UpdateDrillMove runs every frame. Otherwise pathfinding gets the target
 * at most once per delay of 0.5 s.
 */
using UnityEngine;

public class PG_GoToTarget : PrimaryGoal {
	protected Vector3 mTargetPosition;

	public override void Initialize (GoalManager aGoalManager){
		base.Initialize (aGoalManager);
	}

	public override void Enter (){
		base.Enter ();
		mUpdateTargetDelay = 0.5f;
		// Starting the timer at the delay makes the first Execute issue MoveTo immediately.
		mUpdateTargetTimer = mUpdateTargetDelay;
	}

	public override void Execute(){
		base.Execute();
		UpdateMove();
	}

	protected virtual void UpdateMove(){
		if( mGoalManager.PowerUpControllerAI.CurrentWeaponController.Weapon.WeaponType == EPowerUp.Drill || mGoalManager.PowerUpControllerAI.IsKamikazeActive ){
			UpdateDrillMove(mTargetPosition);
		}else{
			mUpdateTargetTimer += Time.deltaTime;
			if( mUpdateTargetTimer >= mUpdateTargetDelay ){
				mUpdateTargetTimer = 0;
				mGoalManager.Pathfinding.MoveTo(mTargetPosition);
			}
		}
	}

	public override void UpdateSleepState (){
		base.UpdateSleepState();

		// Once the delay has passed, a character within about 3.2 units (squared 10) of the enemy
		// capturable and not carrying one drops any secondary goal other than DefendFromAttacker.
		if( mGoalManager.EnemyCapturable != null && !mGoalManager.CharacterAI.HasCapturable ){
			mUpdateTargetTimer += Time.deltaTime;
			if( mUpdateTargetTimer >= mUpdateTargetDelay ){
				if( (mGoalManager.EnemyCapturable.transform.position - mGoalManager.transform.position).sqrMagnitude < 10f ){
					if( mGoalManager.CurrentSecondaryGoal != null && mGoalManager.CurrentSecondaryGoal.GoalType != ESecondaryGoal.DefendFromAttacker ){
						mGoalManager.ClearSecondaryGoals();
					}
				}
			}
		}
	}

	public float GetTargetDistanceSqr(){
		return (mGoalManager.transform.position - mTargetPosition).sqrMagnitude;
	}

	public override void Resume (){
		base.Resume ();
		mUpdateTargetTimer = mUpdateTargetDelay;
		// Runs at once so movement restarts without waiting for the next Update.
		Execute();
	}

	public override void Exit(){
		base.Exit();
	}
}
