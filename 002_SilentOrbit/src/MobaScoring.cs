/*
 * Team scoring where destroying a crystal adds one point, refreshes the team sum under the team id
 * and shows a floating 1.
 */
using System;
using Chainsaw;

public class MobaScoring : AbstractTeamScoring
{
	protected override void Start ()
	{
		base.Start();

		mUI.SetStaticText(String.Empty);
	}

	public void DestroyCrystal ()
	{
		UpdateScore(1);

		mUI.SetScoreForPlayer(mCharacter.TeamId, TeamScore);
		
		ShowScoreFeedback(1, mColorId, transform.position);

		// Two separate stat systems are each given one crystal destroyed.
		StatsTracker.Instance.UpdateStateWithPlayer(mCharacter, ETrackedStat.CrystalDestroyed, 1);
		StatsManager.Instance.UpdateStatForPlayer(mCharacter.Id, EStats.CrystalDestroyed, 1);
	}
}
