/*
 * Plays a one-shot "+score" popup whose look depends on a skin id, then hands itself back to the
 * feedback spawner when the clip reaches its "end" label. A call made before Start has found the
 * "txt" clip is held in mScore and mPlayerSkinId and replayed at the end of Start. OnDespawned
 * resets the popup to hidden, parked and inactive, ready for the next ShowFeedback.
 */
using pumpkin.text;
using pumpkin.display;
using UnityEngine;

public class ScoreFeedback : MovieClipWrapperBehaviour
{
	const string PLUS_SIGN = "+";
	const string TXT_UNDERSCORE = "txt_";
	const string END_STR = "end";
	const string TXT_STR = "txt";

	MovieClip mText;
	int mScore;
	int mPlayerSkinId;
	bool mStarted;
	bool mNeedsCall;
	Vector3 mGoodPosition;

	protected override void Start ()
	{
		base.Start();

		mLabelCallbacks.Add(END_STR, OnEndReached);
		mText = mVisual.getChildByName<MovieClip>(TXT_STR);

		mStarted = true;
		if (mNeedsCall)
		{
			ShowFeedback(mScore, mPlayerSkinId);
			mNeedsCall = false;
		}
	}

	public void ShowFeedback(int aScore, int aSkinId)
	{
		gameObject.SetActive(true); 
		if (!mStarted)
		{
			mScore = aScore;
			mPlayerSkinId = aSkinId;
			mNeedsCall = true;
			return;
		}

		mRenderer.enabled = true;
		mVisual.visible = true;
		string txtName = TXT_UNDERSCORE + aSkinId;
		mText.gotoAndStop(1);
		mText.showOnlyChildWithName(txtName);

		if (aSkinId == CharacterSelectVisuals.RAINBOW.SkinId)
		{
			MovieClip rainbow = mText.getChildByName<MovieClip>(txtName);
			// Random.Range with ints excludes the upper bound, so this picks one of txt_1 to
			// txt_4.
			string txtString = TXT_UNDERSCORE + Random.Range(1,5);
			rainbow.showOnlyChildWithName(txtString);
			TextField scoreText = rainbow.getChildByName<TextField>(txtString);
			scoreText.text = PLUS_SIGN + aScore;
		}
		else 
		{
			TextField scoreText = mText.getChildByName<TextField>(txtName);
			scoreText.text = PLUS_SIGN + aScore;
		}

		mVisual.gotoAndPlay(1);
		// The popup sits far away for the frame it starts playing, and BriefDelayShow puts it back
		// at the requested position one frame later.
		mGoodPosition = transform.position;
		transform.position = new Vector3(8888, 8888, 8888);
		StartCoroutine(BriefDelayShow());
	}

	System.Collections.IEnumerator BriefDelayShow()
	{
		yield return null;
		transform.position = mGoodPosition;
	}

	protected void OnDespawned()
	{
		transform.position = new Vector3(10000, 10000, 10000);
		mVisual.gotoAndStop(1);
		mVisual.visible = false;
		mRenderer.enabled = false;

		gameObject.SetActive(false);
	}

	protected void OnEndReached()
	{
		mVisual.stop(); 
		UIFeedbackSpawner.Instance.DespawnFeedback(transform);
	}

}
