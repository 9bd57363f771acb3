/*
 * Steers a bot in a free-for-all mode by setting mTargetPosition for the base go-to-target logic.
 * With kamikaze active or enemies frozen, it heads straight for the closest enemy every frame.
 * Otherwise it decides again every 0.4–0.6 s: fight close enemies, hunt the most isolated
 * character when it is that character's nearest enemy, sidestep when a third character is near, or
 * fall back to a random point.
 */
using UnityEngine;

public class PG_LastManStanding : PG_GoToTarget {
	
	private Character mClosestEnemyOfClosestEnemy;
	private float mChangeTargetTimer;
	private bool mIsGoingToRandomTarget;
	private float mUpdateDelay;
	private Character mTempCharacter_1;
	private Character mTempCharacter_2;
	
	public PG_LastManStanding()
	{
	}
	
	protected override void Awake()
	{
		base.Awake();
	}
	
	public override void Initialize(GoalManager aGoalManager)
	{
		base.Initialize(aGoalManager);
		
		mGoalType = EPrimaryGoal.LastManStanding;
		mUpdateDelay = Random.Range(0.4f, 0.6f);
	}
	
	public override void Enter()
	{
		base.Enter();
	}
	
	public override void Execute()
	{
		if (mGoalManager.PowerUpControllerAI.IsKamikazeActive
			|| mGoalManager.CharacterAI.IsEnemiesFrozen)
		{
			mGoalManager.ClearSecondaryGoals();
			
			if (mGoalManager.ClosestEnemy != null)
			{
				mTargetPosition = mGoalManager.ClosestEnemy.transform.position;
			}
		}
		else
		{
			mChangeTargetTimer += Time.deltaTime;
			
			if (mChangeTargetTimer >= mUpdateDelay)
			{
				mChangeTargetTimer = 0;
				mUpdateDelay = Random.Range(0.4f, 0.6f);
				mIsGoingToRandomTarget = true;
				mTempVector3_2.Set(0, 0, 0);
				
				if (mGoalManager.ClosestEnemy != null)
				{
					mTempVector3_1 = mGoalManager.transform.position - mGoalManager.ClosestEnemy.transform.position;
					float sqrDist = mTempVector3_1.sqrMagnitude;
					
					// Within sqrt 12, about 3.5 units, the bot just fights.
					if (sqrDist <= 12f)
					{
						mGoalManager.AddSecondaryGoal(ESecondaryGoal.KillEnemy);
					}
					else
					{
						mTempCharacter_1 = CharacterManager.Instance.GetFarthestCharacterFromOthersAlive();
						if (mTempCharacter_1 != null)
						{
							mTempCharacter_2 = CharacterManager.Instance.GetClosestEnemyAlive(mTempCharacter_1.TeamId, mTempCharacter_1.transform.position);
						}
						
						// If this bot is the nearest enemy of the character farthest from all
						// others, it hunts that character. It holds this plan for 2 s and clears
						// its secondary goals.
						if (mTempCharacter_1 != null && mTempCharacter_2 != null && mGoalManager.CharacterAI == mTempCharacter_2)
						{
							mIsGoingToRandomTarget = false;
							mTargetPosition = mTempCharacter_1.transform.position;
							mUpdateDelay = 2f;
							mGoalManager.ClearSecondaryGoals();
						}
						else
						{
							mClosestEnemyOfClosestEnemy = CharacterManager.Instance.GetClosestEnemyAlive(mGoalManager.ClosestEnemy.TeamId, mGoalManager.ClosestEnemy.transform.position);
							if (mClosestEnemyOfClosestEnemy != null)
							{
								mTempVector3_2 = mGoalManager.transform.position - mClosestEnemyOfClosestEnemy.transform.position;
							}
							
							// Between sqrt 12 and 6 units, the bot fights if the enemy is under 4
							// units away, or if the enemy's own nearest foe is absent or more than
							// 10 units from this bot. Otherwise it steps 4 units away along the
							// summed directions from both. Beyond 6 units the random target
							// stands.
							if (mGoalManager.ClosestEnemy != null && sqrDist < 36f)
							{
								mIsGoingToRandomTarget = false;
								
								if (sqrDist < 16f)
								{
									mGoalManager.AddSecondaryGoal(ESecondaryGoal.KillEnemy);
								}
								else if (mClosestEnemyOfClosestEnemy == null || mTempVector3_2.sqrMagnitude > 100f)
								{
									mGoalManager.AddSecondaryGoal(ESecondaryGoal.KillEnemy);
								}
								else
								{
									mTargetPosition = mGoalManager.transform.position + (mTempVector3_1 + mTempVector3_2).normalized * 4f;
								}
							}
						}
					}
				}
				
				if (mIsGoingToRandomTarget)
				{
					// Gives a point centred on the world origin with x in -16 to 16 and z in -8 to
					// 8: a flattened unit-sphere sample scaled by 8, then x shifted by up to ±8.
					mTargetPosition = Random.insideUnitSphere;
					mTargetPosition.y = 0;
					mTargetPosition *= 8f;
					mTargetPosition.x += Random.Range(-8f, 8f);
				}
			}
		}
		
		base.Execute();
	}
}
