/*
 * Turns per-player scoring into team scoring. Color and color id come from the team, and the value
 * shown is the sum of Score over every AbstractTeamScoring in the scene with this character's team
 * id. That sum is written to the UI under the team id instead of the player id, including through
 * ForceScore.
 */
using System.Collections.Generic;
using UnityEngine;

public class AbstractTeamScoring : AbstractScoring
{
	private List<AbstractTeamScoring> mAllTeamScores;
	
	protected override void Start ()
	{
		base.Start();

		mUI = ChainsawSingleton<ScoreUI>.Instance;

		// Team ids start at 1, so the color lookup uses the team id minus one.
		mCharacterColor = ColorUtil.GetColorFromTeamId(mCharacter.TeamId - 1);
		// Team 1 gets color id 1; every other team gets 4.
		mColorId = mCharacter.TeamId == 1 ? 1 : 4;
	}

	private void GetOtherTeamMembersScore ()
	{
		// The list is rebuilt from scratch each time, so it contains this instance too.
		mAllTeamScores = new List<AbstractTeamScoring>();
		AbstractTeamScoring[] allScores = FindObjectsOfType<AbstractTeamScoring>();
		foreach (AbstractTeamScoring score in allScores)
		{
			if (score.mCharacter.TeamId == mCharacter.TeamId)
			{
				mAllTeamScores.Add(score);
			}
		}
	}

	protected override void ForceShowScore ()
	{
		mUI.SetScoreForPlayer(mCharacter.TeamId, TeamScore);
	}


	public override int TeamScore
	{
		get
		{
			// Rescans the scene while fewer members are found than CharacterManager counts for the
			// team, which picks up members that spawn later. Once the list is full, the cached
			// list is reused.
			if (mAllTeamScores == null || mAllTeamScores.Count < CharacterManager.Instance.GetNbrPlayerInTeam(mCharacter.TeamId))
			{
				GetOtherTeamMembersScore();
			}
			if (mAllTeamScores == null)
				return 0;

			int score = 0;
			for (int i = 0; i < mAllTeamScores.Count; i++)
			{
				AbstractTeamScoring character = mAllTeamScores[i];
				score += character.Score;
			}

			return score;
		}
	}
}
