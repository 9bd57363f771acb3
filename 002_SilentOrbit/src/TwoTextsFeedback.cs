/*
 * Shows two localized lines on an animated feedback clip, holding back a ShowText call made before
 * Start until the text fields are resolved.
 */
using UnityEngine;
using pumpkin.text;
using pumpkin.display;
using MovieClip = pumpkin.display.MovieClip;
public class TwoTextsFeedback : AbstractUIFeedback {

	private TextField mTxt1;
	private TextField mTxt2;
	private string mTextToShow1;
	private string mTextToShow2;
	private bool mMustShow;
	
	public TwoTextsFeedback(){
		
	} 
	
	protected override void Start () {
		base.Start ();
		
		
		mTxt1 = mVisual.getChildByName<MovieClip>("txt1").getChildByName<TextField>("txt");
		mTxt2 = mVisual.getChildByName<MovieClip>("txt2").getChildByName<TextField>("txt");
		
		if(mMustShow){
			ShowText(mTextToShow1,mTextToShow2);
			mMustShow = false;
		}
	}
	
	public void ShowText(string aText1, string aText2) {
		
		if(!mStarted){
			// Stores the raw term keys; they are translated only when Start replays the call.
			mTextToShow1 = aText1;
			mTextToShow2 = aText2;
			mMustShow = true;
		}else{
			// Both arguments are treated as localization terms, not as display text.
			mTxt1.text = I2.Loc.LocalizationManager.GetTermTranslation(aText1);
			mTxt2.text = I2.Loc.LocalizationManager.GetTermTranslation(aText2);
			mVisual.gotoAndPlay(1);
		}
	}
}
