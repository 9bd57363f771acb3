/*
 * Component singleton: Awake registers the component as Instance and OnDestroy clears it. Instance
 * is therefore null before Awake and after destruction, and the last instance to wake is the one
 * that is kept.
 */
using UnityEngine;

public class ChainsawSingleton<T> : ChainsawBehaviour where T : MonoBehaviour
{
	private static T mInstance;

	public static T Instance
	{
		get
		{
			return ChainsawSingleton<T>.mInstance;
		}
	}

	protected virtual void Awake()
	{
		ChainsawSingleton<T>.mInstance = this as T;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		ChainsawSingleton<T>.mInstance = (T)null;
	}
}
