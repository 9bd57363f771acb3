/*
 * Escorts a teammate who carries the enemy capturable by shadowing the nearest opposing threat. It
 * switches to BringBackOurFlag when its own team's capturable lies loose nearby, and to
 * TakeCapturableObject when no carrier needs cover or no enemy is alive.
 */
using UnityEngine;
using System.Collections.Generic;

public class PG_ProtectCapturer : PG_GoToTarget {
	private Character mEnemy;
	private Vector3 mRandomPosition;
	private float mRandomPositionTimer;
	private float mDistanceFromEnemySqr;
	private List<CharacterAI> mTeamAI;
	private bool mTempBool_1;
	
	public override void Initialize(GoalManager aGoalManager)
	{
		base.Initialize(aGoalManager);
	
		mGoalType = EPrimaryGoal.ProtectCapturer;
	}
	
	public override void Enter()
	{
		base.Enter();
		
		// Starting at 4, which is past the 2 s period, makes the first Execute pick a random
		// offset at once.
		mRandomPositionTimer = 4.0f;
	}
	
	//---------------------------------------------------------------------
	public override void Execute()
	{
		base.Execute();
		
		mRandomPositionTimer += Time.deltaTime;
		if(mRandomPositionTimer >= 2.0f) {
			mRandomPositionTimer = 0.0f;
			// Flattening a point inside a 4-radius sphere gives a horizontal jitter of up to 4
			// units, refreshed every 2 s.
			mRandomPosition = Random.insideUnitSphere * 4.0f;
			mRandomPosition.y = 0.0f;
		}
	
		if(!mGoalManager.TeamCapturable.IsAtBase) {
			if((mGoalManager.TeamCapturable.transform.position - mGoalManager.transform.position).sqrMagnitude < 10.0f * 10.0f) {
				mGoalManager.ChangePrimaryGoal(EPrimaryGoal.BringBackOurFlag);
				return;
			}
		}
		
		if(!mGoalManager.CharacterAI.HasCapturable && !mGoalManager.EnemyCapturable.IsAtBase && mGoalManager.EnemyCapturable.IsTaken) {
			// Finds the living enemy nearest to the carried capturable, which means the one
			// nearest the carrier.
			mEnemy = CharacterManager.Instance.GetClosestEnemyAlive(mGoalManager.CharacterAI.TeamId,  mGoalManager.EnemyCapturable.transform.position);
			if(mEnemy != null) {	
				mDistanceFromEnemySqr = (mEnemy.transform.position - mGoalManager.transform.position).sqrMagnitude;
				if(mDistanceFromEnemySqr < 10.0f * 10.0f) {
					mTargetPosition = mEnemy.transform.position;
				
					// Within 10 units the escort heads straight at the enemy, and within 6 units
					// it also starts a KillEnemy secondary goal.
					if(mDistanceFromEnemySqr < 6.0f * 6.0f) {
						mGoalManager.AddSecondaryGoal(ESecondaryGoal.KillEnemy);
					}
				} else {
				
			 		mTempVector3_1 = mEnemy.transform.position - mGoalManager.EnemyCapturable.transform.position;
			 		mTempVector3_1.Normalize();
			 	
			 		// A farther enemy is screened from a point 4 units from the capturable toward
			 		// that enemy, plus the random offset.
			 		mTargetPosition = mGoalManager.EnemyCapturable.transform.position + mTempVector3_1 * 4.0f + mRandomPosition;
			 	}
		 	} else {
		 		mGoalManager.ChangePrimaryGoal(EPrimaryGoal.TakeCapturableObject);
		 	}
		} else {
			mGoalManager.ChangePrimaryGoal(EPrimaryGoal.TakeCapturableObject);
		}
	}
}
