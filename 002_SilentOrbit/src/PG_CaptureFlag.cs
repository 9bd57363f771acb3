/*
 * Capture-the-flag decision logic run every frame before base.Execute moves the character. While
 * the enemy flag is at base, control passes to TakeCapturableObject. A character carrying the
 * enemy flag steers for its capture point. Otherwise it chooses between escorting the carrier and
 * recovering its own flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class PG_CaptureFlag : PG_CaptureObject {
	private	float				mWanderTimer;
	private List<CharacterAI>	mTeamAI;
	private bool				mTempBool_1;

	protected override void Awake(){
		base.Awake();
	}

	public override void Enter (){
		base.Enter ();
	}
	
	public override void Execute (){
		if( mGoalManager.EnemyCapturable != null ){
			if( mGoalManager.EnemyCapturable.IsAtBase ){
				mGoalManager.ChangePrimaryGoal(EPrimaryGoal.TakeCapturableObject);
				return;
			}
			
			if( mGoalManager.CharacterAI.HasCapturable ){
				CaptureFlag();
			}else if( !mGoalManager.TeamCapturable.IsAtBase ){
				// A squared distance of 150 is about 12.2 units from the character's own stolen
				// flag.
				if( (mGoalManager.TeamCapturable.transform.position - mGoalManager.transform.position).sqrMagnitude < 150 ){
					mGoalManager.ChangePrimaryGoal(EPrimaryGoal.BringBackOurFlag);
					return;
				}
				
				// The character escorts only if no other living friendly AI is already protecting
				// the carrier and the enemy flag is nearer than its own flag; otherwise it goes
				// for its own flag.
				mTempBool_1 = false;
				mTeamAI = CharacterManager.Instance.GetFriendliesAiAliveExceptSelf(mGoalManager.CharacterAI);
				for( int i = 0; i < mTeamAI.Count; i++ ){
					if( mTeamAI[i].GoalManager.PrimaryGoalType == EPrimaryGoal.ProtectCapturer ){
						mTempBool_1 = true;
						break;
					}					
				}
				
				if( !mTempBool_1 && (mGoalManager.transform.position - mGoalManager.EnemyCapturable.transform.position).sqrMagnitude < (mGoalManager.transform.position - mGoalManager.TeamCapturable.transform.position).sqrMagnitude ){
					mGoalManager.ChangePrimaryGoal(EPrimaryGoal.ProtectCapturer);
				}else{
					mGoalManager.ChangePrimaryGoal(EPrimaryGoal.BringBackOurFlag);
				}
			}else{
				mGoalManager.ChangePrimaryGoal(EPrimaryGoal.ProtectCapturer);
			}
		}

		base.Execute();
	}

	private void CaptureFlag(){
		if( mGoalManager.TeamCapturable.IsAtBase ){
			mTargetPosition = CapturePointManager.Instance.GetCapturePointPosition(mGoalManager.CharacterAI.TeamId);
		}else if( (mGoalManager.TeamCapturable.transform.position - mGoalManager.transform.position).sqrMagnitude < 50 ){
			mTargetPosition = mGoalManager.TeamCapturable.transform.position;
		}else{
			mWanderTimer += Time.deltaTime;
			if( mWanderTimer >= 2.0f ){
				mWanderTimer = 0;
				mTempVector3_1 = Random.insideUnitSphere * 6.0f;
				mTempVector3_1.y = 0;
				mTargetPosition = CapturePointManager.Instance.GetCapturePointPosition(mGoalManager.CharacterAI.TeamId) + mTempVector3_1;
			}
		}
	}
}
