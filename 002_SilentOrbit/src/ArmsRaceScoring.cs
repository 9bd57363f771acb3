/*
 * Arms-race scoring, where the displayed score is the number of weapons left, set as an absolute
 * value through ForceScore rather than accumulated.
 */
using System;
using UnityEngine;
using I2.Loc;
using Random = UnityEngine.Random;

public class ArmsRaceScoring : AbstractScoring
{
    protected override void Start ()
    {
        base.Start();

        mUI = ChainsawSingleton<ScoreUI>.Instance;

        mUI.SetStaticText(String.Empty);
    }

	public void UpdateWeaponCountDown (int aWeaponsLeftCount)
	{
        // Can be called before Start has set the UI, and ForceScore needs it.
        if (mUI == null)
        {
            mUI = ChainsawSingleton<ScoreUI>.Instance;
        }
		ForceScore(aWeaponsLeftCount);
	}
	
}
