/*
 * FLAG / CAPTURED banner that also sets a "flag" clip frame from the colour.
 */
using UnityEngine;
using System.Collections.Generic;
using pumpkin.display;
using pumpkin.text;

public class FlagCapturedFeedback : AbstractGoalFeedback 
{
	protected MovieClip mFlag;
	
	protected override void Start()
	{
		// Texts must be set before base.Start, whose GetParts sizes its lookups from mTexts.
		mTexts = new List<string>();
		mTexts.Add("FLAG");
		mTexts.Add("CAPTURED");
		
		base.Start();
	}
	
	protected override void GetParts()
	{
		base.GetParts();
		
		mFlag = mVisual.getChildByName<MovieClip>("flag");
	}
	
	protected override void AdditionalLogic (int aColorId)
	{
		base.AdditionalLogic (aColorId);
		
		// Colour id 4 shows flag frame 1; every other id shows frame 4.
		mFlag.gotoAndStop(aColorId == 4 ? 1:4);
	}
}
