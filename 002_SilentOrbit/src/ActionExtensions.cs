using System;

/// <summary>
/// Invokes a delegate that may be null (no listeners).
/// </summary>
public static class ActionExtensions
{
	public static void Raise(this Action aAction)
	{
		if (aAction != null)
		{
			aAction();
		}
	}

	public static void Raise<T>(this Action<T> aAction, T aArg)
	{
		if (aAction != null)
		{
			aAction(aArg);
		}
	}

	public static void Raise<T1, T2>(this Action<T1, T2> aAction, T1 aArg1, T2 aArg2)
	{
		if (aAction != null)
		{
			aAction(aArg1, aArg2);
		}
	}
}
