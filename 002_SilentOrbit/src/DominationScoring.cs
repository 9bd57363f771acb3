/*
 * Team scoring for zone control that splits this player's points into zone points and other points
 * (kills and walls). Events add points through UpdateScore. ForceZoneRecounting instead rebuilds
 * the zone part from the zones found once the level has loaded, then sets mScore to the sum of
 * both parts. Every change refreshes the team total under the team id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class DominationScoring : AbstractTeamScoring
{
	private List<DominationZone> mZones;
	/// <summary>
	/// Points credited from zones; replaced wholesale by ForceZoneRecounting.
	/// </summary>
	private int mZoneScore;
	/// <summary>
	/// Points from kills and walls, kept so a zone recount does not drop them.
	/// </summary>
	private int mOtherScore;

	protected override void Start ()
    {
		base.Start();

		// Subscribes only if the level is not loaded yet; OnGameLoaded unsubscribes itself, so the
		// zone list is built once.
		if (LevelManager.Instance.GameLoaded)
		{
			OnGameLoaded();
		}
		else
		{
			LevelManager.Instance.OnGameLoaded += OnGameLoaded;
		}
	}

	protected void OnGameLoaded ()
	{
		LevelManager.Instance.OnGameLoaded -= OnGameLoaded;
		// mZones stays null until this runs, and ForceZoneRecounting reads it without a check.
		mZones = new List<DominationZone>(FindObjectsOfType<DominationZone>());
	}
	
	public override void Reset ()
	{
		base.Reset();

		mOtherScore = 0;
		mZoneScore = 0;
		
		mUI.SetScoreForPlayer(mCharacter.TeamId, TeamScore);
	}

	public void AddPointsForDomination (DominationZone aZone)
	{
		// Each domination tick is worth 3 points.
		mZoneScore += 3;
		
		UpdateScore(3);

		mUI.SetScoreForPlayer(mCharacter.TeamId, TeamScore);

        ShowScoreFeedback(3, mColorId, aZone.transform.position);
    }

    public override void Kill (int aNbrKillsInRow, Character aCharacterKilled)
	{
        base.Kill(aNbrKillsInRow, aCharacterKilled);

        int clampedKillCount = Mathf.Min(aNbrKillsInRow, 7);
        // Kill value is looked up from the streak capped at 7, so 10 kills in a row pay the same
        // as 7.
        int killValue = ScoringConsts.GetKillValue(clampedKillCount);

		mOtherScore += killValue;

		UpdateScore(killValue);
		
		mUI.SetScoreForPlayer(mCharacter.TeamId, TeamScore);

        ShowScoreFeedback(killValue, mColorId, transform.position);
    }
	
	public override void DestroyWall (Transform aFeedbackPos)
	{
		mOtherScore++;
		
		UpdateScore(1);
		
		mUI.SetScoreForPlayer(mCharacter.TeamId, TeamScore);

        ShowScoreFeedback(1, mColorId, aFeedbackPos.position);
    }

	public void ForceZoneRecounting ()
	{
		mZoneScore = 0;
		for (int i = 0; i < mZones.Count; i++)
		{
			DominationZone zone = mZones[i];
			mZoneScore += zone.GetScoreForPlayer(mCharacter);
		}
		// Example: 5 other points and zones reporting 6 give 11. Set directly, so unlike
		// UpdateScore nothing is written to the networked state here; only the stat and the UI
		// change.
		mScore = mOtherScore + mZoneScore;
		StatsManager.Instance.ForceStatToPlayer(mCharacter.Id, EStats.Points, mScore);
		mUI.SetScoreForPlayer(mCharacter.TeamId, TeamScore);
	}
}
