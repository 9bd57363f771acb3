/*
 * Plays a soul-collecting mode. The AI fights nearby enemies and then carries its souls back to
 * its spawn position, and when it has nothing better to do it wanders. Execute picks
 * mTargetPosition from the soul count and the squared distance to the closest enemy before
 * base.Execute moves it. UpdateSleepState drops fights once a deposit is due.
 */
using UnityEngine;

public class PG_SoulHunter : PG_GoToTarget {
	private Vector3 mSpawnPosition;
	private bool mIsGoingToRandomPosition;
	
	protected override void Awake()
	{
		base.Awake();
	}
	
	public override void Initialize(GoalManager aGoalManager)
	{
		base.Initialize(aGoalManager);
		
		mGoalType = EPrimaryGoal.SoulHunter;
	}
	
	public override void Enter()
	{
		base.Enter();
		
		mIsGoingToRandomPosition = false;
		
		// The spawn position is stored once per Enter and used as the place to return souls to.
		mSpawnPosition = SpawnPointManager.Instance.GetSpawnPosition(mGoalManager.CharacterAI.Id);
		
		// Random.Range(0, 100) gives 0–99, so values up to 60 give a 61% chance to look for a
		// weapon.
		if(UnityEngine.Random.Range(0, 100) <= 60) {
			mGoalManager.AddSecondaryGoal(ESecondaryGoal.FindWeapon);
		}
	}
	
	public override void Execute()
	{
		// This value is squared; the large default lets every enemy-distance check pass when there
		// is no enemy.
		float distanceFromClosestEnemy = 99999.0f;
		if(mGoalManager.ClosestEnemy != null) {
			distanceFromClosestEnemy = (transform.position - mGoalManager.ClosestEnemy.transform.position).sqrMagnitude;
		}
		
		// With 3 or more souls, the AI heads home unless an enemy is within 4 units.
		if(mGoalManager.CharacterAI.SoulHunter.SoulCount > 2 && distanceFromClosestEnemy >= 4.0f * 4.0f) {
			mTargetPosition = mSpawnPosition;
		} else if(mGoalManager.CharacterAI.SoulHunter.SoulCount > 0) {
			// With 1–2 souls, it heads home only if it is already within 5 units of spawn and no
			// enemy is within 10 units; otherwise it fights.
			if((transform.position - mSpawnPosition).sqrMagnitude <= 5.0f * 5.0f && distanceFromClosestEnemy >= 10.0f * 10.0f) {
				mTargetPosition = mSpawnPosition;
			} else {
				mGoalManager.AddSecondaryGoal(ESecondaryGoal.KillEnemy);
			}
		} else if(mGoalManager.ClosestEnemy != null && distanceFromClosestEnemy <= 50.0f) {
			mGoalManager.AddSecondaryGoal(ESecondaryGoal.KillEnemy);
		} else if(!mIsGoingToRandomPosition) {
			mIsGoingToRandomPosition = true;
			// Picks a random spot inside x -17.5 to 18 and z -8.5 to 9. The flag limits this to
			// one new spot per second.
			mTargetPosition = new Vector3(Random.Range(-17.5f, 18.0f), 0.0f, Random.Range(-8.5f, 9.0f));
			Invoke("ResetRandomPosition", 1.0f);
		}
		
		base.Execute();
	}
	
	private void ResetRandomPosition()
	{
		mIsGoingToRandomPosition = false;
	}
	
	//---------------------------------------------------------------------
	public override void UpdateSleepState()
	{
		base.UpdateSleepState();
		
		if(mGoalManager.CharacterAI.SoulHunter.SoulCount > 2 || (mGoalManager.CharacterAI.SoulHunter.SoulCount >= 1 && (transform.position - mSpawnPosition).sqrMagnitude <= 5.0f * 5.0f)) {
			mGoalManager.ClearSecondaryGoals();
		}
	}
}
