/*
 * Plays a two-line feedback animation in a colored style. Start registers the "end" label callback
 * and hides the clip. ShowFeedback makes it visible, picks the color frame and fills both text
 * fields, and the clip hides itself again at "end".
 */
using UnityEngine;
using pumpkin.swf;
using pumpkin.display;
using pumpkin.text;

public class PlayerFeedbacks : MovieClipWrapperBehaviour
{
	MovieClip mTextContainer = null;
	Color mColor;

	protected override void Start ()
	{
		base.Start ();
		mLabelCallbacks.Add ("end", OnEndReached);

		mTextContainer = mVisual.getChildByName<MovieClip> ("txt");

		mVisual.visible = false;
	}

	private void OnEndReached ()
	{			
		mVisual.stop ();
		mVisual.visible = false;
	}
	
	public void ShowFeedback (string aText1, string aText2, int aColorId)
	{			
		mVisual.visible = true;

		// The color id is used directly as the frame of the text container.
		mTextContainer.gotoAndStop (aColorId);
				
		TextField lTxt1, lTxt2;

		if (aColorId == CharacterSelectVisuals.RAINBOW.SkinId)
		{
			// The int overload of Random.Range excludes its upper bound, so this gives a frame
			// from 1 to 4, and both lines use that same frame.
			int lSkinId = Random.Range (1, 5);

			MovieClip lMc = mTextContainer.getChildByName<MovieClip> ("mc_txt1");
			lMc.gotoAndStop (lSkinId);
			lTxt1 = lMc.getChildByName<TextField> ("txt");

			lMc = mTextContainer.getChildByName<MovieClip> ("mc_txt2");
			lMc.gotoAndStop (lSkinId);
			lTxt2 = lMc.getChildByName<TextField> ("txt");
		}
		else
		{
			lTxt1 = mTextContainer.getChildByName<TextField> ("txt1");
			lTxt2 = mTextContainer.getChildByName<TextField> ("txt2");
		}
		
		lTxt1.text = aText1;
		lTxt2.text = aText2;

		// Restarts from frame 1, so calling this during playback replays it from the start.
		mVisual.gotoAndPlay (1);
	}
}
