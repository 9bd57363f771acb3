/*
 * Domination goal that each frame heads to the nearest zone the team does not own. It pushes
 * KillEnemy while standing on that zone, or when no zone is left to take. While a secondary goal
 * runs, coming close to the target zone cancels all secondary goals.
 */
using UnityEngine;
using System.Collections.Generic;

public class PG_Domination : PG_GoToTarget {
	private List<DominationZone>	mTempDominationZones;
	private DominationZone			mTargetDominationZone;
	private DominationZone			mLastTargetDominationZone;
	private float					mSameTargetTimer;

	protected override void Awake(){
		base.Awake();
		mTempDominationZones = new List<DominationZone>();
	}

	public override void Enter(){
		base.Enter();
		mSameTargetTimer = 0;
	}

	#region UPDATE
	public override void Execute(){
		FindClosestEnemyZone();

		// Every 0.2 s on an unchanged target, checks whether the character stands within about
		// 0.89 units (squared 0.8) of the zone centre; height is ignored.
		if ( mLastTargetDominationZone != null && mLastTargetDominationZone == mTargetDominationZone ){
			mSameTargetTimer += Time.deltaTime;
			if( mSameTargetTimer >= 0.2f ){
				mSameTargetTimer = 0;
				mTempVector3_1 = mTargetDominationZone.transform.position;
				mTempVector3_1.y = mGoalManager.transform.position.y;
				if( (mGoalManager.transform.position - mTempVector3_1).sqrMagnitude <= 0.8f ){
					mGoalManager.AddSecondaryGoal(ESecondaryGoal.KillEnemy);
				}
			}
		}else{
			// A new target sets the move timer to its delay, so the next UpdateMove issues MoveTo
			// at once.
			mSameTargetTimer = 0;
			mUpdateTargetTimer = mUpdateTargetDelay;
		}
		
		if( mTargetDominationZone != null ){
			mTargetPosition = mTargetDominationZone.transform.position;
		}else{
			mGoalManager.AddSecondaryGoal(ESecondaryGoal.KillEnemy);
		}

		mLastTargetDominationZone = mTargetDominationZone;

		base.Execute();
	}

	/// <summary>
	/// Picks the nearest zone whose TeamId differs from the team's; the result is null if the team
	/// owns every zone or there are none.
	/// </summary>
	private void FindClosestEnemyZone(){
		mTargetDominationZone = null;

		mTempDominationZones.Clear();
		for( int i = 0; i < mGoalManager.DominationZones.Count; i++ ){
			if( mGoalManager.DominationZones[i].TeamId != mGoalManager.TeamId ){
				mTempDominationZones.Add(mGoalManager.DominationZones[i]);
			}
		}
		
		float distance = 100000000f;
		float newDistance = 0;
		for( int i = 0; i < mTempDominationZones.Count; i++ ){
			newDistance = (mTempDominationZones[i].transform.position - mGoalManager.transform.position).sqrMagnitude;
			if( newDistance < distance ){
				distance = newDistance;
				mTargetDominationZone = mTempDominationZones[i];
			}
		}
	}
	
	public override void UpdateSleepState(){
		base.UpdateSleepState();
		
		FindClosestEnemyZone();
		
		if( mTargetDominationZone != null ){
			// Within about 4.5 units (squared 20) of the target zone, secondary goals are dropped,
			// so Update runs this goal again.
			if( (mGoalManager.transform.position - mTargetDominationZone.transform.position).sqrMagnitude <= 20 ){
				mGoalManager.ClearSecondaryGoals();
			}
		}
	}
	#endregion
}
