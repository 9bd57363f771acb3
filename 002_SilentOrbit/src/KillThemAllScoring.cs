/*
 * Adds one point per call, on the server only, with no UI refresh or feedback here.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class KillThemAllScoring : AbstractScoring
{
	public void KillEmAllKill ()
	{
		UpdateScore(1);
	}
}
