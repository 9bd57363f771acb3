/*
 * Sets up a creature's goals by reflection. It builds "Init" plus the creature type name and
 * invokes that private method, which activates one primary goal and marks it first.
 */
using System;
using System.Reflection;
using UnityEngine;

public class CreatureGoalInit : GoalInit
{
	#region Public Methods

	public override SecondaryGoalController Initialize(GoalManager aGoalManager)
	{
        Type t = GetType();
        // For example, type Archer resolves to InitArcher.
        string name = "Init" + (aGoalManager as CreatureGoalManager).Creature.mType.ToString();

        // A new creature type needs a private instance method named to match. Otherwise GetMethod
        // returns null and the Invoke call throws.
        MethodInfo member = t.GetMethod (name, BindingFlags.NonPublic | BindingFlags.Instance);

        member.Invoke (this, null);

        // No secondary goal controller is produced for creatures.
        return null;
	}

	#endregion

	#region Protected Methods

	private void InitSkeleton()
	{
        PrimaryGoal goal = GetComponent<PGC_KillEnemy>() as PrimaryGoal;
        goal.Activate();
        goal.SetAsFirstGoal();
    }

    private void InitArcher()
    {
        PrimaryGoal goal = GetComponent<PGC_SkeletonArcher>() as PrimaryGoal;
        goal.Activate();
        goal.SetAsFirstGoal();
    }

    private void InitWolf()
    {
		PrimaryGoal goal = GetComponent<PGC_KillEnemy>() as PrimaryGoal;
		goal.Activate();
		goal.SetAsFirstGoal();
    }

    private void InitOgre()
    {
		PrimaryGoal goal = GetComponent<PGC_KillEnemy>() as PrimaryGoal;
		goal.Activate();
		goal.SetAsFirstGoal();
    }


	#endregion
}
