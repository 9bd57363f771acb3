/*
 * Base for goal-style banners. Subclasses fill mTexts, and set mHasDarkTexts if needed, before
 * calling Start. GetParts then caches the clips, and Show(int) writes the texts, picks each colour
 * frame, tints the background and plays the clip. A Show call made before start-up is stored and
 * replayed at the end of Start.
 */
using UnityEngine;
using System.Collections.Generic;
using pumpkin.display;
using pumpkin.text;

public class AbstractGoalFeedback : AbstractUIFeedback 
{
	protected List<MovieClip> mTxtContainers;
	protected List<TextField> mDarkTexts;
	protected MovieClip mRadialBG;
	
	protected bool mRequiresShow;
	protected int mColorId;
	
	protected List<string> mTexts;
	protected bool mHasDarkTexts;
	
	protected override void Start()
	{
		base.Start();
		
		GetParts();
		
		// mRequiresShow is set only by Show(int) while mStarted is false; it is cleared before the
		// replay.
		if (mRequiresShow)
		{
			mRequiresShow = false;
			Show(mColorId);
		}
	}
	
	protected virtual void GetParts()
	{
		mTxtContainers = new List<MovieClip>();
		mDarkTexts = new List<TextField>();
		// Child names are 1-based, so text 0 reads "txt1" and "txt1Over". Show indexes these lists
		// by text position, so each such child must exist.
		for (int i = 0; i < mTexts.Count; i++)
		{
			MovieClip txt = mVisual.getChildByName<MovieClip>("txt" + (i+1).ToString());
			
			if (txt != null)
			{
				mTxtContainers.Add(txt);
			}
			
			if (mHasDarkTexts)
			{
				MovieClip textOver = mVisual.getChildByName<MovieClip>("txt" + (i+1).ToString() + "Over");
				if (textOver != null)
				{
					mDarkTexts.Add(textOver.getChildByName<TextField>("txt"));
				}
			}
		}
		
		mRadialBG = mVisual.getChildByName<MovieClip>("tintBG");
	}
	
	public void Show(int aColorId)
	{
		if (!mStarted)
		{
			mRequiresShow = true;
			mColorId = aColorId;
			return;
		}
		
		mVisual.gotoAndPlay(1);
		for (int i = 0; i < mTexts.Count; i++)
		{
			MovieClip textContainer = mTxtContainers[i];
			// The colour id is also the 1-based frame number of each text container.
			textContainer.gotoAndStop(aColorId);
			
			TextField textField;
			if (aColorId == CharacterSelectVisuals.RAINBOW.SkinId)
			{
				MovieClip mcText = textContainer.getChildByName<MovieClip>("mc_txt");
				// Integer Range excludes its upper bound, so one of frames 1 to 4 is picked.
				mcText.gotoAndStop(UnityEngine.Random.Range(1, 5));
				textField = mcText.getChildByName<TextField>("txt");
			}
			else
			{
				textField = textContainer.getChildByName<TextField>("txt");
			}
			textField.text = mTexts[i];
			
			if (mHasDarkTexts)
				mDarkTexts[i].text = mTexts[i];
		}
		
		AdditionalLogic(aColorId);
		
		Show();
	}
	
	public void ForceFinish()
	{
		OnEndReached();
	}
	
	protected virtual void AdditionalLogic(int aColorId)
	{
		// Skin colours are looked up zero-based: colour id 1 uses entry 0.
		mRadialBG.colorTransform = ColorUtil.GetColorFromSkinId(aColorId - 1);
	}
}
