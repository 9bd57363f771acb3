/*
 * Shows a one-line banner: ShowFeedback sets text and tint and replays from frame 1, and the "end"
 * label holds the clip.
 */
using UnityEngine;
using pumpkin.display;
using pumpkin.text;

public class BigFeedback : MovieClipWrapperBehaviour
{
	protected TextField mText;
	
	protected override void Start()
	{
		base.Start(); 
		
		mLabelCallbacks.Add("end", OnEndReached);
		
		mText = (TextField)mVisual.getChildByName<MovieClip>("text").getChildByName<TextField>("txt");
		mText.text = string.Empty;
	}
	
	void OnEndReached()
	{
		// Stopping on "end" keeps the last frame on screen instead of looping.
		mVisual.gotoAndStop("end");
	}
	
	public override void Hide ()
	{
		base.Hide();
	}
	
	public void ShowFeedback(string aText)
	{
		// Default tint when no colour is given.
		ShowFeedback(aText, ColorUtil.ColorFromHex("#EFEFDC"));
	}
	
	public void ShowFeedback(string aText, Color aColor)
	{
		mText.colorTransform = aColor;
		mText.text = aText;
		mVisual.gotoAndPlay(1);
		mVisual.visible = true;
	}
}
