/*
 * Overrides TransitionShown so that it only unsubscribes itself from TransitionIdleReached,
 * without calling the base implementation.
 */
using System;

public class LevelManagerChallenge : LevelManager
{
	protected override void TransitionShown()
	{
		Transition.Instance.TransitionIdleReached -= new Action(this.TransitionShown);
	}
}
