/*
 * Escorts a drill-holding teammate in Moba mode. The target is a random ground-plane point within
 * 3 units of the nearest driller. The bot adds a KillEnemy secondary goal when it is within 6
 * units of that point and an enemy is within 5 units of it. Holding a drill itself, or having no
 * teammate with one, switches back to MobaAttack.
 */
using System.Collections.Generic;
using UnityEngine;

public class PG_MobaProtectDriller : PG_GoToTarget {
	
	private List<Character> mTempCharacters;
	private List<Character> mTempCharacters2;
	
	public PG_MobaProtectDriller()
	{
	}
	
	protected override void Awake()
	{
		base.Awake();
		
		mGoalType = EPrimaryGoal.MobaProtectDriller;
		mTempCharacters2 = new List<Character>();
	}
	
	public override void Execute()
	{
		if (mGoalManager.PowerUpControllerAI.CurrentWeaponType == EPowerUp.Drill)
		{
			mGoalManager.ChangePrimaryGoal(EPrimaryGoal.MobaAttack);
			return;
		}
		
		mTempCharacters2.Clear();
		mTempCharacters = CharacterManager.Instance.GetFriendliesAlive(mGoalManager.TeamId);
		for (int i = 0; i < mTempCharacters.Count; i++)
		{
			if (mTempCharacters[i].PowerUpController.CurrentWeaponType == EPowerUp.Drill)
			{
				mTempCharacters2.Add(mTempCharacters[i]);
			}
		}
		
		if (mTempCharacters2.Count > 0)
		{
			float dist = 100000000f;
			float testDist = 0f;
			for (int i = 0; i < mTempCharacters2.Count; i++)
			{
				testDist = (mTempCharacters2[i].transform.position - mGoalManager.transform.position).sqrMagnitude;
				if (testDist < dist)
				{
					dist = testDist;
					// A new random offset is drawn each time a closer driller is found, so the
					// point shifts every frame.
					mTargetPosition = Random.insideUnitSphere * 3;
					mTargetPosition.y = 0;
					mTargetPosition += mTempCharacters2[i].transform.position;
				}
			}
		}
		else
		{
			// There is no return here, so the enemy check and base.Execute still run this frame
			// with the previous mTargetPosition.
			mGoalManager.ChangePrimaryGoal(EPrimaryGoal.MobaAttack);
		}
		
		if (mGoalManager.ClosestEnemy != null)
		{
			if ((mTargetPosition - mGoalManager.transform.position).sqrMagnitude <= 36f)
			{
				if ((mGoalManager.ClosestEnemy.transform.position - mGoalManager.transform.position).sqrMagnitude <= 25f)
				{
					mGoalManager.AddSecondaryGoal(ESecondaryGoal.KillEnemy);
				}
			}
		}
		
		base.Execute();
	}
}
