/*
 * Per-player scoring where each captured soul adds one point, refreshes the score under the player
 * id and shows a floating 1.
 */
using UnityEngine;

public class SoulHunterScoring : AbstractScoring
{
    protected override void Start ()
    {
        base.Start();

        mUI = ChainsawSingleton<ScoreUI>.Instance;
    }

    public void CaptureSoul ()
    {
        UpdateScore(1);
        mUI.SetScoreForPlayer(mCharacter.Id, mScore);
        ShowScoreFeedback(1, mColorId, transform.position);
    }
}
