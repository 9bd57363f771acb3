/*
 * Attaches a BaseStatsScreen component to this object when it awakes.
 */
using UnityEngine;

public class StatScreenInstantiator : ChainsawBehaviour
{
	private void Awake()
	{
		gameObject.AddComponent<BaseStatsScreen>();
	}
}
