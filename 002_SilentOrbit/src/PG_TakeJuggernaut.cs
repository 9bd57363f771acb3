/*
 * Sends the AI to the juggernaut power-up's position. It clears secondary goals while nobody holds
 * the power-up, and switches to KillThemAll once this AI has the power active.
 */
using UnityEngine;

public class PG_TakeJuggernaut : PG_GoToTarget {

	protected override void Awake()
	{
		base.Awake();
		
		mGoalType = EPrimaryGoal.TakeJuggernaut;
	}
	
	public override void Execute()
	{
		if(!mGoalManager.JuggernautPower.IsTaken) {
			mGoalManager.ClearSecondaryGoals();
		}
		
		mTargetPosition = mGoalManager.JuggernautPower.transform.position;
		
		if(mGoalManager.CharacterAI.IsJuggernautActive) {
			mGoalManager.ChangePrimaryGoal(EPrimaryGoal.KillThemAll);
		}
		
		base.Execute();
	}
}
