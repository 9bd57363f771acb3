/*
 * Team scoring for soccer: each goal shows a centered goal banner, adds one point to the team sum
 * shown under the team id, and counts a soccer goal stat for the scorer.
 */
using Chainsaw;
using UnityEngine;

public class SoccerScoring : AbstractTeamScoring
{
	public void ScoreGoal ()
	{
		// Feedback
		GameObject feedbackGO = UIFeedbackSpawner.Instance.RequestFeedback(EFeedbacks.GOAL_SCORED.Name, mCenteredFeedbackPos.position);
        GoalFeedback feedback = feedbackGO.GetComponent<GoalFeedback>();
        feedback.Show(mColorId);

        // Score
        UpdateScore(1);

        mUI.SetScoreForPlayer(mCharacter.TeamId, TeamScore);

        ShowScoreFeedback(1, mColorId, transform.position);

        // The goal stat is added separately from the Points stat that UpdateScore changes.
        StatsManager.Instance.UpdateStatForPlayer(mCharacter.Id, EStats.SoccerGoal, 1);
    }
}
