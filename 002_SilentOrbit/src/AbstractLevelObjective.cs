/*
 * Base for level objectives: subclasses set mGameIsFinished and override the empty InitGame and
 * StartGame hooks.
 */
using UnityEngine;

public class AbstractLevelObjective : ChainsawBehaviour
{
	protected bool mGameIsFinished;

	public virtual bool GameFinished
	{
		get
		{
			return this.mGameIsFinished;
		}
	}

	public virtual void InitGame()
	{
	}

	public virtual void StartGame()
	{
	}
}
