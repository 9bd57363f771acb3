/*
 * Single-line GOAL banner with dark overlay text, tinting the ball glow with the background's skin
 * colour.
 */
using UnityEngine;
using System.Collections.Generic;
using pumpkin.display;
using pumpkin.text;

public class GoalFeedback : AbstractGoalFeedback 
{
	protected override void Start()
	{
		mHasDarkTexts = true;
		
		mTexts = new List<string>();
		mTexts.Add("GOAL");
		
		base.Start();
	}
	
	protected override void AdditionalLogic (int aColorId)
	{
		base.AdditionalLogic (aColorId);
		
		// Looked up on each Show rather than cached in GetParts.
		MovieClip ball = mVisual.getChildByName<MovieClip>("ball");
		MovieClip glow = ball.getChildByName<MovieClip>("glow");
		glow.colorTransform = ColorUtil.GetColorFromSkinId(aColorId - 1);
	}
}
