/*
 * Chooses where a Moba-mode bot goes each frame. A drill holder heads for the nearest living enemy
 * crystal. Without a drill, the bot switches to MobaDefend when an enemy is within 4 units of a
 * living team crystal, and to MobaProtectDriller when a teammate holds a drill. Otherwise it waits
 * within 3 units of the nearest available drill spawn, or of the nearest spawn in any state.
 * Pathfinding stuck checks are off while this goal runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class PG_MobaAttack : PG_GoToTarget {
	
	private MobaCrystal mClosestCrystal;
	private Character mTempCharacter;
	private List<Character> mTempCharacters;
	private List<PowerUp> mAvailableDrills;
	private PowerUp mClosestDrillSpawn;
	
	public PG_MobaAttack()
	{
	}
	
	protected override void Awake ()
	{
		base.Awake();
		
		mGoalType = EPrimaryGoal.MobaAttack;
		mAvailableDrills = new List<PowerUp>();
	}
	
	public override void Enter()
	{
		base.Enter();
		
		mGoalManager.Pathfinding.IsCheckStuckActive = false;
	}
	
	public override void Exit()
	{
		base.Exit();
		
		mGoalManager.Pathfinding.IsCheckStuckActive = true;
	}
	
	public override void Execute()
	{
		FindClosestCrystal();
		
		if (mGoalManager.PowerUpControllerAI.CurrentWeaponType == EPowerUp.Drill)
		{
			// mClosestCrystal is never reset, so when no enemy crystal is alive the bot keeps
			// heading for the last one found.
			if (mClosestCrystal != null)
			{
				mTargetPosition = mClosestCrystal.transform.position;
			}
		}
		else
		{
			// Defending comes first: the first enemy found within 4 units (squared 16) of a living
			// team crystal switches to MobaDefend and skips base.Execute this frame.
			for (int i = 0; i < mGoalManager.TeamCrystals.Count; i++)
			{
				if (mGoalManager.TeamCrystals[i].IsAlive)
				{
					mTempCharacters = CharacterManager.Instance.GetEnemiesAlive(mGoalManager.TeamId);
					for (int j = 0; j < mTempCharacters.Count; j++)
					{
						if ((mTempCharacters[j].transform.position - mGoalManager.TeamCrystals[i].transform.position).sqrMagnitude <= 16f)
						{
							mGoalManager.ChangePrimaryGoal(EPrimaryGoal.MobaDefend);
							return;
						}
					}
				}
			}
			
			mTempCharacters = CharacterManager.Instance.GetFriendliesAlive(mGoalManager.TeamId);
			for (int i = 0; i < mTempCharacters.Count; i++)
			{
				if (mTempCharacters[i].PowerUpController.CurrentWeaponType == EPowerUp.Drill)
				{
					mGoalManager.ChangePrimaryGoal(EPrimaryGoal.MobaProtectDriller);
					return;
				}
			}
			
			mAvailableDrills.Clear();
			for (int i = 0; i < mGoalManager.Drills.Count; i++)
			{
				if (mGoalManager.Drills[i].IsAvailable)
				{
					mAvailableDrills.Add(mGoalManager.Drills[i]);
				}
			}
			
			float dist = 100000000f;
			float testDist = 0f;
			
			// Available spawns are preferred; when none is available, the nearest spawn in any
			// state is used.
			if (mAvailableDrills.Count > 0)
			{
				for (int i = 0; i < mAvailableDrills.Count; i++)
				{
					testDist = (mAvailableDrills[i].transform.position - mGoalManager.transform.position).sqrMagnitude;
					if (testDist < dist)
					{
						dist = testDist;
						mClosestDrillSpawn = mAvailableDrills[i];
					}
				}
			}
			else
			{
				for (int i = 0; i < mGoalManager.Drills.Count; i++)
				{
					testDist = (mGoalManager.Drills[i].transform.position - mGoalManager.transform.position).sqrMagnitude;
					if (testDist < dist)
					{
						dist = testDist;
						mClosestDrillSpawn = mGoalManager.Drills[i];
					}
				}
			}
			
			// The target is a random ground-plane point within 3 units of the spawn.
			// mClosestDrillSpawn keeps its value across frames, so KillEnemy is added only while
			// no spawn has ever been found.
			if (mClosestDrillSpawn != null)
			{
				mTargetPosition = Random.insideUnitSphere * 3;
				mTargetPosition.y = 0;
				mTargetPosition += mClosestDrillSpawn.transform.position;
			}
			else
			{
				mGoalManager.AddSecondaryGoal(ESecondaryGoal.KillEnemy);
			}
		}
		
		base.Execute();
	}
	
	private void FindClosestCrystal()
	{
		// The sentinel is 1e8 squared, which is 10,000 units.
		float dist = 100000000f;
		float testDist = 0f;
		
		for (int i = 0; i < mGoalManager.EnemyCrystals.Count; i++)
		{
			if (mGoalManager.EnemyCrystals[i].IsAlive)
			{
				testDist = (mGoalManager.transform.position - mGoalManager.EnemyCrystals[i].transform.position).sqrMagnitude;
				if (testDist < dist)
				{
					dist = testDist;
					mClosestCrystal = mGoalManager.EnemyCrystals[i];
				}
			}
		}
	}
}
