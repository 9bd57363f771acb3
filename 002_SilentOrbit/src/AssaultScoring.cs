/*
 * Per-player scoring that fetches the score UI at start and shows the zeroed score under the
 * player id after a reset.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class AssaultScoring : AbstractScoring
{
    protected override void Start()
    {
        base.Start();

        mUI = ChainsawSingleton<ScoreUI>.Instance;
    }

    public override void Reset()
    {
        base.Reset();

        mUI.SetScoreForPlayer(mCharacter.Id, mScore);
    }
}
