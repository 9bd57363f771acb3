/*
 * Serial-killer scoring, where the displayed score is the number of kills left, set as an absolute
 * value through ForceScore.
 */
using System;
using UnityEngine;
using I2.Loc;
using Random = UnityEngine.Random;

public class SerialKillerScoring : AbstractScoring
{
    protected override void Start ()
    {
        base.Start();

        mUI = ChainsawSingleton<ScoreUI>.Instance;

        mUI.SetStaticText(String.Empty);
    }

    public void SerialKill (int aKillLeftCount)
    {
        // Can be called before Start has set the UI, and ForceScore needs it.
        if (mUI == null)
        {
            mUI = ChainsawSingleton<ScoreUI>.Instance;
        }
        ForceScore(aKillLeftCount);
    }
}
