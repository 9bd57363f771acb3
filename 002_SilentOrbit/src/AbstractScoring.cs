/*
 * Keeps one character's score for a game mode and drives its on-screen feedback. Mode subclasses
 * override Kill, Capture, DestroyWall and Reset, and they add points through UpdateScore.
 * UpdateScore changes the score only on the server, where it writes the total into the player's
 * networked server state. Clients pick up changes through AttachCallbacks: it polls for the
 * player's PlayerServerDataHandler, then hooks its score property so ForceScore mirrors each new
 * value. Awake and Start cache components and scene objects, and subclasses assign mUI before
 * anything displays a score.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using System.Collections;
using Bolt;

public class AbstractScoring : EntityBehaviour<ICharacterState>
{
    private const string CENTERED_FEEDBACKS = "CenteredFeedbacks";

    /// <summary>
    /// Static, so it is shared by every scoring instance: a new big multi-kill banner from any
    /// player can end the one still on screen.
    /// </summary>
    protected static AbstractGoalFeedback mLastBigFeedback;
    /// <summary>
    /// Small per-player text feedback, taken from this object's children in Awake.
    /// </summary>
    protected PlayerFeedbacks mSmallFeedbacks;
    protected BigFeedbackPlayer mBigFeedbacks;
    protected Character mCharacter;
    protected int mScore = 0;
    protected Color mCharacterColor;
    protected int mColorId;
    protected Transform mCenteredFeedbackPos;
    protected ScoreUI mUI;

	private AudioObject mMultiKillSound;
	private PlayerServerDataHandler mPlayerServerData;

	protected void Awake ()
	{
		// Takes the first PlayerFeedbacks among the children, inactive ones included; indexing
		// throws if there is none.
		mSmallFeedbacks = GetComponentsInChildren<PlayerFeedbacks>(true)[0];
		mCharacter = GetComponent<Character>();
	}

	public void AttachCallbacks ()
	{
		// Fetches the character here as well, in case this runs while mCharacter is still unset.
		if (mCharacter == null)
		{
			mCharacter = GetComponent<Character>();
		}
		// Only clients poll for the handler; the server writes the score itself in UpdateScore.
		if (!BoltNetwork.isServer)
		{
			StartCoroutine(GetPlayerServerHandler());
		}
	}

	private IEnumerator GetPlayerServerHandler ()
	{
		mPlayerServerData = null;
		// Retries every 0.2 seconds until a handler with this character's id exists; until then no
		// score callback is attached.
		while (mPlayerServerData == null)
		{
			mPlayerServerData = PlayerServerDataHandler.GetPlayerById(mCharacter.Id);
			yield return new WaitForSeconds(.2f);
		}
		// From here on, every replicated change to score runs OnScoreChanged, which overwrites the
		// local score with the server value.
		mPlayerServerData.state.AddCallback("score", OnScoreChanged);
	}

	private void OnScoreChanged ()
	{
		ForceScore(mPlayerServerData.state.score);
	}

	protected virtual void Start ()
    {
        mBigFeedbacks = BigFeedbackPlayer.Instance;

		mCharacterColor = ColorUtil.GetColorFromSkinId(mCharacter.SkinId);
		// Color id is the skin id plus one, so skin 0 gives color id 1; team modes replace both
		// values in their own Start.
		mColorId = mCharacter.SkinId + 1;

		// Anchor for centered banners; Find returns null if no object has that name, and reading
		// transform then throws.
		mCenteredFeedbackPos = GameObject.Find(CENTERED_FEEDBACKS).transform;
    }

	public virtual void Reset ()
	{
		ForceScore(0);
	}

	public virtual void Capture (Capturable aCapturable)
	{
	}

	/// <summary>
	/// Sets an absolute value rather than adding one: the local score and the Points stat are both
	/// overwritten, then the display is refreshed.
	/// </summary>
	public void ForceScore (int aScore)
	{
		mScore = aScore;
		StatsManager.Instance.ForceStatToPlayer(mCharacter.Id, EStats.Points, aScore);
		ForceShowScore();
	}

	protected virtual void ForceShowScore ()
	{
		mUI.SetScoreForPlayer(mCharacter.Id, mScore);
	}
	
	/// <summary>
	/// Shows feedback only and never changes the score. A single kill shows nothing, 2 or 3 in a
	/// row show small text, and 4 or more show a centered banner. The localization key is clamped,
	/// so 9 kills use feedback_kills_7 while the banner still receives 9.
	/// </summary>
	public virtual void Kill (int aNbrKillsInRow, Character aCharacterKilled)
	{
	    int clampedKillNbr = Mathf.Min(aNbrKillsInRow, 7);
	    string feedbackLocId = "feedback_kills_" + clampedKillNbr;

	    if (aNbrKillsInRow > 1 && aNbrKillsInRow < 4)
	    {
            mSmallFeedbacks.ShowFeedback(I2.Loc.LocalizationManager.GetTermTranslation(feedbackLocId), I2.Loc.LocalizationManager.GetTermTranslation("feedback_kills_kill"), mColorId);
	    
	        // Fades out the previous streak sound over 0.1 seconds so two streak sounds never
	        // overlap.
	        if (mMultiKillSound != null)
                mMultiKillSound.Stop(0.1f);

	        mMultiKillSound = AudioController.Play(feedbackLocId);
        }
	    else if (aNbrKillsInRow >= 4)
	    {
	        // Ends the previous banner, from any player, if it is still showing, so banners do not
	        // stack.
	        if (mLastBigFeedback != null && mLastBigFeedback.gameObject.activeInHierarchy)
	        {
                mLastBigFeedback.ForceFinish();
            }
            
	        // The banner rises 0.1 units per kill; 5 kills place it 0.5 above the anchor.
	        GameObject feedbackObj = UIFeedbackSpawner.Instance.RequestFeedback(EFeedbacks.MULTI_KILL.Name, mCenteredFeedbackPos.position + new Vector3(0, 0.1f * aNbrKillsInRow, 0));
	        MultiKillFeedback feedback = feedbackObj.GetComponent<MultiKillFeedback>();
	        feedback.ShowNbrKills(mColorId, aNbrKillsInRow);

            mLastBigFeedback = feedback;

	        if (mMultiKillSound != null)
                mMultiKillSound.Stop(0.1f);

            mMultiKillSound = AudioController.Play(feedbackLocId);
        }
	}
	
	public virtual void Die ()
	{
	}

    public virtual void ShowScoreFeedback(int aScore, int aColorId, Vector3 aPos)
    {
		Vector3 spawnPoint = GeneratePosition(aPos);

		GameObject feedbackGO = UIFeedbackSpawner.Instance.RequestFeedback(EFeedbacks.SCORE_FEEDBACK.Name, spawnPoint, Quaternion.Euler(90f, 0f, 0f));
        ScoreFeedback feedback = feedbackGO.GetComponent<ScoreFeedback>();
        feedback.ShowFeedback(aScore, aColorId);
    }

	/// <summary>
	/// Moves x and z each by up to one unit in a random direction and fixes the height at 4, so
	/// repeated numbers at one spot do not overlap exactly.
	/// </summary>
	private Vector3 GeneratePosition (Vector3 aPosition)
	{
		aPosition.x += Random.value * (Random.value > .5f ? 1 : -1);
		aPosition.z += Random.value * (Random.value > .5f ? 1 : -1);
		aPosition.y = 4;
		return aPosition;
	}
	
	/// <summary>
	/// Does nothing on clients, so callers that refresh the UI right after show the old local score
	/// until OnScoreChanged arrives. On the server it adds the delta, pushes the new total to the
	/// networked state and adds the delta to the Points stat.
	/// </summary>
	protected void UpdateScore (int aValueChange)
	{
		if (BoltNetwork.isServer)
		{
			mScore += aValueChange;
			// Looked up lazily because the server never starts the polling coroutine.
			if (mPlayerServerData == null)
			{
				mPlayerServerData = PlayerServerDataHandler.GetPlayerById(mCharacter.Id);
			}
			mPlayerServerData.state.score = mScore;

			StatsManager.Instance.UpdateStatForPlayer(mCharacter.Id, EStats.Points, aValueChange);
		}
	}

    public virtual void DestroyWall(Transform aFeedbackPos)
	{
	}

    public int Score { get { return mScore; } }
    /// <summary>
    /// By default the team score is the player's own score; team modes override it with a sum.
    /// </summary>
    public virtual int TeamScore { get { return mScore; } }
}
