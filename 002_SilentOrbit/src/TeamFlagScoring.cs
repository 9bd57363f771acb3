/*
 * Team flag scoring, where only flag captures add points; kills give streak feedback but no score.
 */
using Chainsaw;
using UnityEngine;

public class TeamFlagScoring : AbstractTeamScoring
{
    /// <summary>
    /// Calls the base only, so kills earn no points in this mode.
    /// </summary>
    public override void Kill (int aNbrKillsInRow, Character aCharacterKilled)
    {
        base.Kill(aNbrKillsInRow, aCharacterKilled);
    }

    public override void Capture (Capturable aCapturable)
    {
        // Non-flag capturables are ignored.
        if (aCapturable.CapturableType == ECapturable.Flag)
	    {
            // Feedback
            GameObject feedbackGO = UIFeedbackSpawner.Instance.RequestFeedback(EFeedbacks.FLAG_CAPTURED.Name, mCenteredFeedbackPos.position);
            FlagCapturedFeedback feedback = feedbackGO.GetComponent<FlagCapturedFeedback>();
            feedback.Show(mColorId);

            // Score
            UpdateScore(1);

            // Refreshes the team sum under the team id after the point is added.
            mUI.SetScoreForPlayer(mCharacter.TeamId, TeamScore);

            ShowScoreFeedback(1, mColorId, transform.position);
        }
    }

	public override void Reset ()
	{
		base.Reset();

		// Writes under the team id so the zeroed team sum replaces the earlier display.
		mUI.SetScoreForPlayer(mCharacter.TeamId, TeamScore);
	}
}
