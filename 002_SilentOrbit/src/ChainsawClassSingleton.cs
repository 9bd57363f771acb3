/*
 * Lazily creates a single instance of the plain class T on the first read of Instance and returns
 * that same object afterwards.
 */
using System;

public class ChainsawClassSingleton<T> where T : new()
{
	private static T mInstance;

	public static T Instance
	{
		get
		{
			if (ChainsawClassSingleton<T>.mInstance == null)
			{
				ChainsawClassSingleton<T>.mInstance = Activator.CreateInstance<T>();
			}
			return ChainsawClassSingleton<T>.mInstance;
		}
	}
}
