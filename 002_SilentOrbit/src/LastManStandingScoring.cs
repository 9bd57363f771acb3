/*
 * Per-player round scoring: WinRound shows a centered round-won banner in the player's color, adds
 * one point and refreshes the score under the player id.
 */
using UnityEngine;

public class LastManStandingScoring : AbstractScoring
{
    private const string WIN_ROUND = "WinRoundFeedback";

    protected override void Start()
    {
        base.Start();

        mUI = ChainsawSingleton<ScoreUI>.Instance;
    }

	public override void Reset ()
	{
		base.Reset();

		mUI.SetScoreForPlayer(mCharacter.Id, mScore);
	}

    public void WinRound()
	{
        // The banner appears before the point is added, and the point goes through UpdateScore, so
        // it counts only on the server.
        GameObject feedbackObj = UIFeedbackSpawner.Instance.RequestFeedback(EFeedbacks.WIN_ROUND.Name, mCenteredFeedbackPos.position);
	    WinRoundFeedback feedback = feedbackObj.GetComponent<WinRoundFeedback>();
		feedback.ShowRoundWinner(mColorId);

        UpdateScore(1);

        mUI.SetScoreForPlayer(mCharacter.Id, mScore);

        ShowScoreFeedback(1, mColorId, transform.position);
    }
}
