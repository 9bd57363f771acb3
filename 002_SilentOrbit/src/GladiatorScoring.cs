/*
 * Per-player scoring for a gladiator zone that tracks zone points and other points (kills and
 * walls) separately. StandInGladiatorZone adds 3, RemoveGladiatorPoints takes 3 back, and
 * ForcePointsAfterExitZone replaces the zone part with a given value and sets mScore to the sum of
 * both parts. Every change refreshes the score under the player id.
 */
using UnityEngine;

public class GladiatorScoring : AbstractScoring
{
    protected override void Start ()
    {
        base.Start();

        mUI = ChainsawSingleton<ScoreUI>.Instance;
    }

    private float timeInZone;
	private int mGladiatorPoints;
	private int mOtherPoints;

	public override void Reset ()
	{
		base.Reset();

		// Both parts are zeroed so a later ForcePointsAfterExitZone does not add points from
		// before the reset.
		mOtherPoints = 0;
		mGladiatorPoints = 0;
		
		mUI.SetScoreForPlayer(mCharacter.Id, mScore);
	}

    public override void Kill (int aNbrKillsInRow, Character aCharacterKilled)
    {
        base.Kill(aNbrKillsInRow, aCharacterKilled);

        int clampedKillCount = Mathf.Min(aNbrKillsInRow, 7);
        int killValue = ScoringConsts.GetKillValue(clampedKillCount);

        mOtherPoints += killValue;

        UpdateScore(killValue);

        mUI.SetScoreForPlayer(mCharacter.Id, mScore);

        ShowScoreFeedback(killValue, mColorId, transform.position);
    }
	
	public override void DestroyWall (Transform aFeedbackPos)
	{
		mOtherPoints++;
		
		UpdateScore(1);
		
		mUI.SetScoreForPlayer(mCharacter.Id, mScore);
		
        ShowScoreFeedback(1, mColorId, aFeedbackPos.position);
	}

	public void StandInGladiatorZone ()
	{
	    // Each call is worth 3, matching the amount RemoveGladiatorPoints takes back.
	    mGladiatorPoints += 3;

		UpdateScore(3);
		
		mUI.SetScoreForPlayer(mCharacter.Id, mScore);

        ShowScoreFeedback(3, mColorId, transform.position);
    }
	
	public void RemoveGladiatorPoints()
	{
		// No floating number is shown for the loss.
		mGladiatorPoints -= 3;

		UpdateScore(-3);
		
		mUI.SetScoreForPlayer(mCharacter.Id, mScore);
	}

	public void ForcePointsAfterExitZone (int aValue)
	{
		mGladiatorPoints = aValue;
		// Example: 4 other points and aValue 6 give 10. Set directly, so only the stat and the UI
		// change, not the networked state.
		mScore = mGladiatorPoints + mOtherPoints;
		StatsManager.Instance.ForceStatToPlayer(mCharacter.Id, EStats.Points, mScore);

		mUI.SetScoreForPlayer(mCharacter.Id, mScore);
	}
	
	public int GladiatorPoints { get { return mGladiatorPoints; } }
}
