/*
 * Team deathmatch scoring, where kills earn the kill value for the streak capped at 7 and walls
 * earn 1. Each award refreshes the team sum under the team id and shows a floating number.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class TeamDeathmatchScoring : AbstractTeamScoring
{
	/// <summary>
	/// Writes under the team id, as kills and walls do.
	/// </summary>
	public override void Reset ()
	{
		base.Reset();

		mUI.SetScoreForPlayer(mCharacter.TeamId, TeamScore);
	}

    public override void Kill (int aNbrKillsInRow, Character aCharacterKilled)
	{
        base.Kill(aNbrKillsInRow, aCharacterKilled);

        int clampedKillCount = Mathf.Min(aNbrKillsInRow, 7);
        // Example of the clamp: a streak of 12 is priced as 7 by ScoringConsts.
        int killValue = ScoringConsts.GetKillValue(clampedKillCount);

		UpdateScore(killValue);
		
		mUI.SetScoreForPlayer(mCharacter.TeamId, TeamScore);

        // The floating value appears at the killer's position.
        ShowScoreFeedback(killValue, mColorId, transform.position);
    }

	public override void DestroyWall (Transform aFeedbackPos)
	{
		UpdateScore(1);
		mUI.SetScoreForPlayer(mCharacter.TeamId, TeamScore);

        // The floating 1 appears at the wall's feedback position rather than at the character.
        ShowScoreFeedback(1, mColorId, aFeedbackPos.position);
    }
}
