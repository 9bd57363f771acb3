/*
 * GRAIL / CAPTURED banner whose grail glow, cached in GetParts, gets the same skin tint as the
 * background.
 */
using UnityEngine;
using System.Collections.Generic;
using pumpkin.display;
using pumpkin.text;

public class GrailCapturedFeedback : AbstractGoalFeedback 
{
	protected MovieClip mGrailGlow;
	
	protected override void Start()
	{
		mTexts = new List<string>();
		mTexts.Add("GRAIL");
		// Both lines are listed before base.Start so GetParts looks up "txt1" and "txt2".
		mTexts.Add("CAPTURED");
		
		base.Start();
	}
	
	protected override void GetParts()
	{
		base.GetParts();
		
		mGrailGlow = mVisual.getChildByName<MovieClip>("grail").getChildByName<MovieClip>("glow");
	}
	
	protected override void AdditionalLogic (int aColorId)
	{
		base.AdditionalLogic (aColorId);
		
		mGrailGlow.colorTransform = ColorUtil.GetColorFromSkinId(aColorId - 1);
	}
}
