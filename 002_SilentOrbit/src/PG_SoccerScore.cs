/*
 * Runs a soccer AI that lines up behind the ball and pushes it toward the enemy goal. Execute
 * first measures the distances between agent, ball and enemy goal. It then checks the team count,
 * which may hand off to SoccerGuard, and runs either UpdatePrePosition or UpdatePlayBall. It sets
 * mTargetPosition before base.Execute moves the agent. mHasReachedPrePosition switches between the
 * two phases, and ResetBallPlay goes back to the approach phase.
 */
using UnityEngine;
using System.Collections.Generic;

public class PG_SoccerScore : PG_GoToTarget {
	private List<CharacterAI> mTeam;
	private int mTeammatesCountOnBall;
	private bool mHasReachedPrePosition;
	private int mRandomSide;
	private float mDistanceFromBallSqr;
	private float mDistanceFromEnemyGoalSqr;
	private float mBallDistanceFromEnemyGoalSqr;
	private Vector3 mBallLastPosition;
	private float mPlayBallStuckTimer;
	private float mPlayBallStuckDelay;

	protected override void Awake()
	{
		base.Awake();
		
		mGoalType = EPrimaryGoal.SoccerScore;
		
		int layerStadiumAllFloor = 0x80000; // 19
		int layerWallStadium = 0x100; // 8
		int layerDynamiqueWall = 0x200; // 9
		
		mLayerMask = layerStadiumAllFloor | layerWallStadium | layerDynamiqueWall;
	}
	
	public override void Enter()
	{
		base.Enter();
		
		mHasReachedPrePosition = false;
		
		mRandomSide = 1;
		// Picks a side at random for going around the ball when it is near the middle line in z.
		if(UnityEngine.Random.Range(0, 100) < 50) {
			mRandomSide = -1;
		}
		
		mPlayBallStuckTimer = 0;
		// A random 0.5–1 s delay before a stuck ball calls for KillEnemy.
		mPlayBallStuckDelay = Random.Range(0.5f, 1.0f);
		
		Invoke("ActivateDirectMove", 2.0f);
	}
	
	private void ActivateDirectMove()
	{
		mGoalManager.Pathfinding.StartForceDirectMove();
	}
	
	public override void Execute()
	{
		mDistanceFromBallSqr = (mGoalManager.SoccerBall.transform.position - mGoalManager.transform.position).sqrMagnitude;
		mDistanceFromEnemyGoalSqr = (mGoalManager.EnemySoccerGoal.transform.position - mGoalManager.transform.position).sqrMagnitude;
		mBallDistanceFromEnemyGoalSqr = (mGoalManager.EnemySoccerGoal.transform.position - mGoalManager.SoccerBall.transform.position).sqrMagnitude;
		
		if(mGoalManager.PowerUpControllerAI.IsKamikazeActive) {
			
			// With kamikaze active, the AI fights when the ball is farther from the enemy goal
			// than the agent is.
			if(mBallDistanceFromEnemyGoalSqr > mDistanceFromEnemyGoalSqr) {
				mGoalManager.AddSecondaryGoal(ESecondaryGoal.KillEnemy);
			}
			
			mGoalManager.Pathfinding.StartForceDirectMove();
		}
		
		UpdateTeamStatus();
		
		if(mHasReachedPrePosition || mGoalManager.PowerUpControllerAI.IsKamikazeActive) {
			UpdatePlayBall();
		} else {
			UpdatePrePosition();
		}
		
		// The target is refreshed every 0.5 s on pathfinding, or on every update while direct
		// movement is forced.
		mUpdateTargetDelay = 0.5f;
		if(mGoalManager.Pathfinding.IsForcingDirectMove) {
			mUpdateTargetDelay = 0.0f;
		}

		// The ball counts as stuck when it has moved no more than 0.1 units since the last frame
		// while the agent is within about 1.58 units of it.
		if((mBallLastPosition - mGoalManager.SoccerBall.transform.position).sqrMagnitude <= 0.01f && mDistanceFromBallSqr <= 2.5f) {
			mPlayBallStuckTimer += Time.deltaTime;
			
			if(mPlayBallStuckTimer >= mPlayBallStuckDelay) {
				mGoalManager.AddSecondaryGoal(ESecondaryGoal.KillEnemy);
			}
			
		} else {
			mPlayBallStuckTimer = 0.0f;
		}
		mBallLastPosition = mGoalManager.SoccerBall.transform.position;
		
		base.Execute();
	}
	
	private void UpdateTeamStatus()
	{
		mTeam = CharacterManager.Instance.GetFriendliesAiAliveExceptSelf(mGoalManager.CharacterAI);
		mTeammatesCountOnBall = 0;
		for(int i = 0; i < mTeam.Count; i++) {
			if(mTeam[i].GoalManager.PrimaryGoalType == EPrimaryGoal.SoccerScore) {
				mTeammatesCountOnBall++;
			}
		}
		
		// More than two other scorers sends this AI back to guarding, unless kamikaze keeps it
		// attacking.
		if(mTeammatesCountOnBall > 2 && !mGoalManager.PowerUpControllerAI.IsKamikazeActive) {
			mGoalManager.ChangePrimaryGoal(EPrimaryGoal.SoccerGuard);
		}
	}
	
	private void UpdatePrePosition()
	{
		if(mGoalManager.Pathfinding.IsForcingDirectMove) {
			// When the ball is past x -17 or 18, direct movement stops and pathfinding takes over.
			// Setting the timer to its delay makes the next refresh due at once, and direct
			// movement returns after 2 s.
			if(mGoalManager.SoccerBall.transform.position.x < -17.0f || mGoalManager.SoccerBall.transform.position.x > 18.0f) {
		
				mGoalManager.Pathfinding.StopForceDirectMove();
				mUpdateTargetDelay = 0.5f;
				mUpdateTargetTimer = mUpdateTargetDelay;
		
				Invoke("ActivateDirectMove", 2.0f);
			}
		}
	
		// The base approach point is 1 unit behind the ball, on the side away from the enemy goal.
		mTempVector3_1 = mGoalManager.SoccerBall.transform.position - mGoalManager.EnemySoccerGoal.transform.position;
		mTempVector3_1.Normalize();
		mTempVector3_1 += mGoalManager.SoccerBall.transform.position;
		
		// The agent is on the wrong side of the ball, so the point is moved 2.5 units in z to go
		// around it. Balls above z 3 are passed below, balls under z -2 are passed above, and the
		// random side is used in between.
		if(mDistanceFromEnemyGoalSqr < mBallDistanceFromEnemyGoalSqr) {
			
			if(mGoalManager.SoccerBall.transform.position.x > -17.0f) {
				if(mGoalManager.SoccerBall.transform.position.x < 18.0f) {
				
					if(mGoalManager.SoccerBall.transform.position.z > 3.0f) {
						mTempVector3_1.z -= 2.5f;
					} else if(mGoalManager.SoccerBall.transform.position.z < -2.0f) {
						mTempVector3_1.z += 2.5f;
					} else {
						mTempVector3_1.z += 2.5f * mRandomSide;
					}
				}
			}
			
		} else if(!mGoalManager.Pathfinding.IsForcingDirectMove && mGoalManager.SoccerBall.transform.position.x > -17.0f && mGoalManager.SoccerBall.transform.position.x < 18.0f) {
			mGoalManager.Pathfinding.StartForceDirectMove();
		}
		
		if((mGoalManager.transform.position - mTempVector3_1).sqrMagnitude <= 0.5f * 0.5f) {
			// When the agent is already within 0.5 units, the point is pushed 2 units along x away
			// from the enemy goal's side.
			if(mGoalManager.EnemySoccerGoal.transform.position.x > 0.0f) {
				mTempVector3_1.x -= 2.0f;
			} else {
				mTempVector3_1.x += 2.0f;
			}
		}
		
		mTargetPosition = mTempVector3_1;
		
		// A squared distance of 0.5 is about 0.71 units.
		if((mGoalManager.transform.position - mTempVector3_1).sqrMagnitude <= 0.5f) {
			mHasReachedPrePosition = true;
		}
	}
	
	private void UpdatePlayBall()
	{
		if(!mGoalManager.PowerUpControllerAI.IsKamikazeActive) {
			// Outside kamikaze, play is abandoned if the ball is more than 4 units away or the
			// agent gets ahead of it.
			if(mDistanceFromBallSqr > 4.0f * 4.0f || mDistanceFromEnemyGoalSqr < mBallDistanceFromEnemyGoalSqr) {
				ResetBallPlay();
				return;
			}
		}
		
		mTempVector3_1 = mGoalManager.SoccerBall.transform.position - mGoalManager.EnemySoccerGoal.transform.position;
		// Skews the aim in z by (ball z - 0.5) / 5 before normalizing; a ball at z 5.5 adds 1, so
		// the push angles back toward the middle.
		mTempVector3_1.z += (mGoalManager.SoccerBall.transform.position.z - 0.5f) / 5.0f;
		mTempVector3_1.Normalize();
		// The target is 0.85 units behind the ball along the skewed goal line.
		mTempVector3_1 *= 0.85f;
		mTempVector3_1 += mGoalManager.SoccerBall.transform.position;
		
		mTargetPosition = mTempVector3_1;
		
		mTempVector3_1.Set(1.0f, 0.0f, 0.0f);
		if(mGoalManager.EnemySoccerGoal.transform.position.x > 0.0f) {
			mTempVector3_1.Set(-1.0f, 0.0f, 0.0f);
		}
		mTempVector3_2 = mGoalManager.SoccerBall.transform.position - mGoalManager.EnemySoccerGoal.transform.position;
		
		mTempVector3_3.Set(0.0f, 0.0f, -1.0f);
		// Signed angle between the axis pointing out from the enemy goal and the goal-to-ball
		// vector, which shows how far the ball is off the goal's line.
		mTempFloat_1 = Pathfinder2D.Instance.AngleSigned(mTempVector3_1, mTempVector3_2, mTempVector3_3);
		
		mTempVector3_1 = mGoalManager.SoccerBall.Velocity;
		// Signed angle between the ball's velocity and the ball-to-goal direction.
		mTempFloat_2 = Pathfinder2D.Instance.AngleSigned(mTempVector3_1, -mTempVector3_2, mTempVector3_3);

		// A side push is tried when the ball is more than 25° off the goal line, or when it moves
		// in z faster than 2 while more than about 15.8 units from the goal. It is also required
		// that the ball is not heading within 20° of the goal and lies inside x -16 to 17 and z -8
		// to 9.
		if(Mathf.Abs(mTempFloat_1) > 25.0f || (Mathf.Abs(mGoalManager.SoccerBall.Velocity.z) > 2.0f && mBallDistanceFromEnemyGoalSqr > 250.0f)) {
			
			if(Mathf.Abs(mTempFloat_2) > 20.0f) {
				
				if(mGoalManager.SoccerBall.transform.position.x > -16.0f) {
					if(mGoalManager.SoccerBall.transform.position.x < 17.0f) {
					
						if(mGoalManager.SoccerBall.transform.position.z > -8.0f) {
							if(mGoalManager.SoccerBall.transform.position.z < 9.0f) {
							
								if(mGoalManager.SoccerBall.transform.position.z > 3.0f || mGoalManager.SoccerBall.Velocity.z > 2.0f) {
									// A ball that is high in z or moving up is pushed from 0.85
									// units on that side; the same holds for low or falling balls.
									mTempVector3_1.Set(0.0f, 0.0f, 0.85f);
								} else if(mGoalManager.SoccerBall.transform.position.z < -2.0f || mGoalManager.SoccerBall.Velocity.z < -2.0f) {	
									mTempVector3_1.Set(0.0f, 0.0f, -0.85f);
								}
								
								if(mGoalManager.EnemySoccerGoal.transform.position.x > 0.0f) {
									// The push point is also moved 0.2 units in x away from the
									// enemy goal.
									mTempVector3_1.x -= 0.2f;
								} else {
									mTempVector3_1.x += 0.2f;
								}
								
								mTempVector3_1 += mGoalManager.SoccerBall.transform.position;
								
								mTargetPosition = mTempVector3_1;
							}
						}
					}
				}
			}
		}
	}
	
	private void ResetBallPlay()
	{
		mGoalManager.Pathfinding.StopForceDirectMove();
	
		mHasReachedPrePosition = false;
		mUpdateTargetDelay = 0.5f;
		// Setting the timer to its delay makes the next target refresh due at once.
		mUpdateTargetTimer = mUpdateTargetDelay;
	}
	
	// -- about sleep
	//----------------------------------------------------------
	public override void UpdateSleepState()
	{
		base.UpdateSleepState();
		
		mTeammatesCountOnBall = 0;
		mTeam = CharacterManager.Instance.GetFriendliesAiAliveExceptSelf(mGoalManager.CharacterAI);
		for(int i = 0; i < mTeam.Count; i++) {
			if(mTeam[i].GoalManager.CurrentSecondaryGoal == null) {
				mTeammatesCountOnBall++;
			}
		}
			
		// Clears secondary goals only when no other teammate is free of one.
		if(mTeammatesCountOnBall == 0) {
			mGoalManager.ClearSecondaryGoals();
		}
	}
}
