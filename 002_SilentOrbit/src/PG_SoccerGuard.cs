/*
 * Keeps a soccer AI near the ball, aiming at the ball's position plus its velocity. Every 0.1–0.2
 * s it decides whether to become the scorer or fight. It hands off to SoccerScore when a kamikaze
 * power-up is active, or when it is the teammate nearest the ball and at most one other teammate
 * has no secondary goal.
 */
using UnityEngine;
using System.Collections.Generic;

public class PG_SoccerGuard : PG_GoToTarget {
	private List<CharacterAI> mTeam;
	private int mTeammatesCountOnBall;
	private float mUpdateTimer;
	private float mUpdateDelay;
	private CharacterAI mTempCharacterAI_1;

	protected override void Awake()
	{
		base.Awake();
		
		mGoalType = EPrimaryGoal.SoccerGuard;
	}
	
	public override void Enter()
	{
		base.Enter();
		
		mGoalManager.Pathfinding.StopForceDirectMove();
		mUpdateDelay = Random.Range(0.1f, 0.2f);
		
		// Direct movement is stopped on entry and comes back after 3 s.
		Invoke("ActivateDirectMove", 3.0f);
	}

	private void ActivateDirectMove()
	{
		mGoalManager.Pathfinding.StartForceDirectMove();
	}
	
	public override void Execute()
	{		
		mTargetPosition = mGoalManager.SoccerBall.transform.position + mGoalManager.SoccerBall.Velocity;
		
		mTeam = CharacterManager.Instance.GetFriendliesAiAliveExceptSelf(mGoalManager.CharacterAI);
		
		mUpdateTimer += Time.deltaTime;
		if(mUpdateTimer >= mUpdateDelay) {
			mUpdateTimer = 0.0f;
			
			if(mGoalManager.PowerUpControllerAI.IsKamikazeActive) {
				mGoalManager.ClearSecondaryGoals();
				mGoalManager.ChangePrimaryGoal(EPrimaryGoal.SoccerScore);
			} else {
				mTeammatesCountOnBall = 0;
				for(int i = 0; i < mTeam.Count; i++) {
					if(mTeam[i].GoalManager.CurrentSecondaryGoal == null) {
						// Counts the other teammates that have no secondary goal active.
						mTeammatesCountOnBall++;
					}
				}
					
				if(mTeammatesCountOnBall <= 1) {
					// This list includes self, so the AI can find that it is itself the non-scorer
					// nearest the ball.
					mTeam = CharacterManager.Instance.GetFriendliesAiAlive(mGoalManager.CharacterAI.TeamId);
					mTempFloat_1 = 100000000.0f;
					mTempCharacterAI_1 = null;
					for(int i = 0; i < mTeam.Count; i++) {
						if(mTeam[i].GoalManager.PrimaryGoalType != EPrimaryGoal.SoccerScore) {		
							mTempFloat_2 = (mTeam[i].transform.position - mGoalManager.SoccerBall.transform.position).sqrMagnitude;
							if(mTempFloat_2 < mTempFloat_1) {
								mTempFloat_1 = mTempFloat_2;
								mTempCharacterAI_1 = mTeam[i];
							}
						}
					}
					// Only the nearest non-scorer is promoted; the others go on with KillEnemy.
					if(mTempCharacterAI_1 != null && mTempCharacterAI_1 == mGoalManager.CharacterAI) {
						mGoalManager.ClearSecondaryGoals();
						mGoalManager.ChangePrimaryGoal(EPrimaryGoal.SoccerScore);
					} else {
						mGoalManager.AddSecondaryGoal(ESecondaryGoal.KillEnemy);
					}

				} else {
					mGoalManager.AddSecondaryGoal(ESecondaryGoal.KillEnemy);
				}
			}
		}

		base.Execute();
	}
	
	// -- about sleep
	//----------------------------------------------------------
	public override void UpdateSleepState()
	{
		base.UpdateSleepState();
		
		mTeam = CharacterManager.Instance.GetFriendliesAiAliveExceptSelf(mGoalManager.CharacterAI);
		mTeammatesCountOnBall = 0;
		for(int i = 0; i < mTeam.Count; i++) {
			if(mTeam[i].GoalManager.CurrentSecondaryGoal == null) {
				mTeammatesCountOnBall++;
			}
		}
			
		// Secondary goals are dropped only when every other teammate is busy with one, so at least
		// one AI stays free.
		if(mTeammatesCountOnBall == 0) {
			mGoalManager.ClearSecondaryGoals();
		}
	}

	public override void Exit()
	{
		base.Exit();
	}
}
