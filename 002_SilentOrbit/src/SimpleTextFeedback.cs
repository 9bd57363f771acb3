/*
 * Shows one line of text on an animated feedback clip. A ShowText call made before Start is stored
 * and replayed once Start has found the text field.
 */
using UnityEngine;
using pumpkin.text;
using pumpkin.display;
using MovieClip = pumpkin.display.MovieClip;
public class SimpleTextFeedback : AbstractUIFeedback {

	private TextField mTextfield;
	private string mTextToShow;
	private bool mMustShow;

	public SimpleTextFeedback(){

	} 

	protected override void Start () {
		base.Start ();


		mTextfield = mVisual.getChildByName<MovieClip>("txt1").getChildByName<TextField>("txt");

		if(mMustShow){
			ShowText(mTextToShow);
			mMustShow = false;
		}
	}

	public void ShowText(string aText) {

		if(!mStarted){
			mTextToShow = aText;
			mMustShow = true;
		}else{
			mVisual.visible = true;
			mTextfield.text = aText;
			mVisual.gotoAndPlay(1);
		}
	}
}
