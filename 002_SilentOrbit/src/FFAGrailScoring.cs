/*
 * Free-for-all scoring with a grail. A kill earns the kill value for the streak capped at 7, a
 * wall earns 1, and a grail capture earns 75 plus a centered banner. Each award updates the score
 * under the player id and spawns a floating number.
 */
using UnityEngine;

public class FFAGrailScoring : AbstractScoring
{
    protected override void Start ()
    {
        base.Start();

        mUI = ChainsawSingleton<ScoreUI>.Instance;
    }

    public override void Reset ()
	{
		base.Reset();

		mUI.SetScoreForPlayer(mCharacter.Id, mScore);
	}

    public override void Kill (int aNbrKillsInRow, Character aCharacterKilled)
	{
        // Base call shows the streak feedback; points are added below.
        base.Kill(aNbrKillsInRow, aCharacterKilled);

        int clampedKillCount = Mathf.Min(aNbrKillsInRow, 7);
        int killValue = ScoringConsts.GetKillValue(clampedKillCount);
		
		UpdateScore(killValue);
		
		mUI.SetScoreForPlayer(mCharacter.Id, mScore);

        ShowScoreFeedback(killValue, mColorId, transform.position);
    }
	
	public override void DestroyWall (Transform aFeedbackPos)
	{
		UpdateScore(1);
		
		mUI.SetScoreForPlayer(mCharacter.Id, mScore);
		
		ShowScoreFeedback(1, mColorId, aFeedbackPos.position);
	}
	
	public override void Capture (Capturable aCapturable)
	{
        // Other capturable types are ignored.
        if (aCapturable.CapturableType == ECapturable.Graal)
	    {
            // Feedback
            GameObject feedbackGO = UIFeedbackSpawner.Instance.RequestFeedback(EFeedbacks.GRAIL_CAPTURED.Name, mCenteredFeedbackPos.position);
            GrailCapturedFeedback feedback = feedbackGO.GetComponent<GrailCapturedFeedback>();
            feedback.Show(mColorId);

            // Score
            UpdateScore(75);

            mUI.SetScoreForPlayer(mCharacter.Id, mScore);

            // The floating 75 appears at the capturing character, not at the banner anchor.
            ShowScoreFeedback(75, mColorId, transform.position);
        }
    }
}
