/*
 * Guards the team's crystals in Moba mode. Each frame it gathers, for each living team crystal,
 * the nearest living enemy if that enemy is within 5 units of the crystal. It then moves toward
 * whichever of those is closest to the bot and adds a KillEnemy secondary goal once within 4
 * units. Holding a drill, or finding no threat, switches back to MobaAttack.
 */
using System.Collections.Generic;
using UnityEngine;

public class PG_MobaDefend : PG_GoToTarget {
	private Character mTempCharacter;
	private List<Character> mTempCharacters;
	
	public PG_MobaDefend()
	{
	}
	
	protected override void Awake ()
	{
		base.Awake();
		mGoalType = EPrimaryGoal.MobaDefend;
		
		mTempCharacters = new List<Character>();
	}
	
	public override void Execute()
	{
		// A drill holder always attacks; the early return skips base.Execute this frame.
		if (mGoalManager.PowerUpControllerAI.CurrentWeaponType == EPowerUp.Drill)
		{
			mGoalManager.ChangePrimaryGoal(EPrimaryGoal.MobaAttack);
			return;
		}
		
		mTempCharacters.Clear();
		
		for (int i = 0; i < mGoalManager.TeamCrystals.Count; i++)
		{
			if (mGoalManager.TeamCrystals[i].IsAlive)
			{
				// The lookup uses this crystal's position, so the enemy nearest each crystal is
				// tested against it and may be added more than once.
				mTempCharacter = CharacterManager.Instance.GetClosestEnemyAlive(mGoalManager.TeamId, mGoalManager.TeamCrystals[i].transform.position);
				if (mTempCharacter != null)
				{
					float sqrDist = (mTempCharacter.transform.position - mGoalManager.TeamCrystals[i].transform.position).sqrMagnitude;
					if (sqrDist < 25f)
					{
						mTempCharacters.Add(mTempCharacter);
					}
				}
			}
		}
		
		// Example: threats at squared distances 30 and 12 from the bot, so the loop keeps the one
		// at 12.
		if (mTempCharacters.Count > 0)
		{
			float dist = 100000000f;
			float testDist = 0f;
			for (int i = 0; i < mTempCharacters.Count; i++)
			{
				testDist = (mTempCharacters[i].transform.position - mGoalManager.transform.position).sqrMagnitude;
				if (testDist < dist)
				{
					dist = testDist;
					mTempCharacter = mTempCharacters[i];
				}
			}
			
			mTargetPosition = mTempCharacter.transform.position;
			if ((mGoalManager.transform.position - mTargetPosition).sqrMagnitude <= 16f)
			{
				mGoalManager.AddSecondaryGoal(ESecondaryGoal.KillEnemy);
			}
		}
		else
		{
			mGoalManager.ChangePrimaryGoal(EPrimaryGoal.MobaAttack);
		}
		
		base.Execute();
	}
}
