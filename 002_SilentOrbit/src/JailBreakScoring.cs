/*
 * Team scoring for jail break, where each call to TakePoint adds one point to this player and so
 * to the team sum shown under the team id.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class JailBreakScoring : AbstractTeamScoring
{
    protected override void Start()
    {
        base.Start();

        mUI.SetStaticText(String.Empty);
    }
	
	public void TakePoint (bool aIsWinningPoint)
	{
        // The winning point skips the round-won banner; any other point shows it for this team.
        if (!aIsWinningPoint)
	    {
            GameObject feedbackObj = UIFeedbackSpawner.Instance.RequestFeedback(EFeedbacks.WIN_ROUND.Name, mCenteredFeedbackPos.position);
            WinRoundFeedback feedback = feedbackObj.GetComponent<WinRoundFeedback>();
            feedback.ShowSquadRoundWinner(mCharacter.TeamId);
        }

        UpdateScore(1);
        mUI.SetScoreForPlayer(mCharacter.TeamId, TeamScore);
    }
}
