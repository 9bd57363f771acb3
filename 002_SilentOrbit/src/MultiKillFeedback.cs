/*
 * Shows a kill-streak banner whose two lines depend on the kill count, capped at seven.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultiKillFeedback : AbstractGoalFeedback {

	protected int mNbrKills;
	// Use this for initialization
	public MultiKillFeedback () {
	}
	
	protected override void Start(){

		mTexts = new List<string>();
		mTexts.Add(I2.Loc.LocalizationManager.GetTermTranslation("feedback_kills_7"));
		mTexts.Add(7 +" "+ I2.Loc.LocalizationManager.GetTermTranslation("feedback_kills_kills"));
		base.Start();
	}

	public void ShowNbrKills(int aColorId, int aNbrKills) {

		
		// Handles a call that arrives before Start has built the list.
		if(mTexts == null){
			mTexts = new List<string>();
		}

		mTexts.Clear();
		// Counts above seven use the texts for seven; for example, 9 kills gives
		// "feedback_kills_7" and "7 " followed by the kills term.
		aNbrKills = Mathf.Min(aNbrKills,7);
		mTexts.Add(I2.Loc.LocalizationManager.GetTermTranslation("feedback_kills_" + aNbrKills));
		mTexts.Add(aNbrKills +" "+ I2.Loc.LocalizationManager.GetTermTranslation("feedback_kills_kills"));
		Show(aColorId);
	}

	protected override void AdditionalLogic(int aColorId) {
		
	}
}
