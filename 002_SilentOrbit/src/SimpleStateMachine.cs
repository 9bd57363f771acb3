using System.Collections.Generic;

/// <summary>
/// States keyed by T; ChangeState leaves the current state and enters the new one at once, Update
/// ticks the current state.
/// </summary>
public class SimpleStateMachine<T>
{
	private Dictionary<T, SimpleState> mStates = new Dictionary<T, SimpleState>();
	private SimpleState mCurrentState;

	public void RegisterState(T aKey, SimpleState aState)
	{
		mStates[aKey] = aState;
	}

	public void ChangeState(T aKey)
	{
		if (mCurrentState != null && mCurrentState.onExit != null)
		{
			mCurrentState.onExit();
		}
		mCurrentState = mStates[aKey];
		if (mCurrentState.onEnter != null)
		{
			mCurrentState.onEnter();
		}
	}

	public void Update()
	{
		if (mCurrentState != null && mCurrentState.onUpdate != null)
		{
			mCurrentState.onUpdate();
		}
	}
}
