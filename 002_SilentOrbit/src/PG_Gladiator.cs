/*
 * Gladiator goal that wanders toward a random point within 4 units of the arena centre, chosen
 * anew every 0.5 s, and pushes KillEnemy when the closest enemy qualifies. In or near the arena,
 * it attacks only an enemy also inside and within 2 units. Elsewhere, it attacks an enemy within 4
 * units, but only after a 3 s wait on Enter and a 4 s cooldown after each attack.
 */
using UnityEngine;

public class PG_Gladiator : PG_GoToTarget {
	private	float	mChangeTargetTimer;
	private float	mDistanceFromArenaSqr;
	private float	mDistanceFromClosestEnemySqr;
	private bool	mCanKillEnemy;
	
	protected override void Awake(){
		base.Awake();
	}
	
	public override void Initialize (GoalManager aGoalManager){
		base.Initialize (aGoalManager);
		mGoalType = EPrimaryGoal.Gladiator;
	}

	public override void Enter (){
		base.Enter ();
		mCanKillEnemy = false;
		Invoke("ResetCanKillEnemy", 3.0f);
	}

	public override void Execute(){
		mChangeTargetTimer += Time.deltaTime;
		if( mChangeTargetTimer >= 0.5f ){
			mChangeTargetTimer = 0;
			mTargetPosition = Random.insideUnitSphere * 4;
			mTargetPosition.y = 0;
			mTargetPosition += mGoalManager.GladiatorArena.transform.position;
		}

		if( mGoalManager.ClosestEnemy != null ){
			mDistanceFromArenaSqr = (mGoalManager.transform.position - mGoalManager.GladiatorArena.transform.position).sqrMagnitude;
			mDistanceFromClosestEnemySqr = (mGoalManager.ClosestEnemy.transform.position - mGoalManager.transform.position).sqrMagnitude;
			// The character counts as at the arena within a 6-unit radius, compared squared.
			if( mGoalManager.CharacterAI.IsInGladiatorArena || mDistanceFromArenaSqr <= 6 * 6 ){
				if( mGoalManager.ClosestEnemy.IsInGladiatorArena ){
					if( mDistanceFromClosestEnemySqr < 2 * 2 ){
						mGoalManager.AddSecondaryGoal(ESecondaryGoal.KillEnemy);
					}
				}
			}else if( mCanKillEnemy ){
				if( mDistanceFromClosestEnemySqr <= 16 ){
					mCanKillEnemy = false;
					mGoalManager.AddSecondaryGoal(ESecondaryGoal.KillEnemy);
					Invoke("ResetCanKillEnemy", 4.0f);
				}
			}
		}

		base.Execute ();
	}

	private void ResetCanKillEnemy(){
		mCanKillEnemy = true;
	}

	public override void Exit () {
		base.Exit ();
		// Cancels any pending ResetCanKillEnemy so it cannot fire after the goal is left.
		CancelInvoke();
	}

	public override void UpdateSleepState () {
		base.UpdateSleepState();

		if( mGoalManager.CurrentSecondaryGoal != null && mGoalManager.CurrentSecondaryGoal.GoalType == ESecondaryGoal.KillEnemy ){
			mTempFloat_1 = mGoalManager.Pathfinding.GetPathLengthSqr();
			// The fight is dropped once the path is longer than 6 units (squared 36).
			if( mTempFloat_1 > 6 * 6 ){
				mGoalManager.RemoveSecondaryGoal(ESecondaryGoal.KillEnemy);
			}
		}
	}
}
