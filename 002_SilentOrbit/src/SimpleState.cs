using System;

/// <summary>
/// One state of a SimpleStateMachine: what to run on entering it, on each update while in it, and
/// on leaving it. Any of the three may be null.
/// </summary>
public class SimpleState
{
	public Action onEnter;
	public Action onUpdate;
	public Action onExit;

	public SimpleState(Action aOnEnter, Action aOnUpdate, Action aOnExit)
	{
		onEnter = aOnEnter;
		onUpdate = aOnUpdate;
		onExit = aOnExit;
	}
}
