/*
 * Shows a round-winner banner of three localized lines, for either a single knight or a squad;
 * Start seeds placeholder texts for the first skin.
 */
using UnityEngine;
using System.Collections.Generic;
public class WinRoundFeedback : AbstractGoalFeedback {

	private const string WINS = "feedback_wins_the";
	private const string ROUND = "feedback_round";
	public WinRoundFeedback(){

	}
	
	protected override void Start(){
		
		mTexts = new List<string>();
        mTexts.Add(I2.Loc.LocalizationManager.GetTermTranslation(CharacterConsts.SKINS_NAME[0]));
		mTexts.Add(I2.Loc.LocalizationManager.GetTermTranslation(WINS));
		mTexts.Add(I2.Loc.LocalizationManager.GetTermTranslation(ROUND));
		base.Start();
	}
	
	public void ShowRoundWinner(int aColorId) {
		
		if(mTexts == null){
			mTexts = new List<string>();
		}
		
		mTexts.Clear();
		// Color ids start at 1, so id 1 reads SKINS_NAME[0].
		mTexts.Add(I2.Loc.LocalizationManager.GetTermTranslation(CharacterConsts.SKINS_NAME[aColorId - 1]));
		mTexts.Add(I2.Loc.LocalizationManager.GetTermTranslation(WINS));
		mTexts.Add(I2.Loc.LocalizationManager.GetTermTranslation(ROUND));
		Show(aColorId);
	}

	public void ShowSquadRoundWinner(int aSquadColor) {
		
		if(mTexts == null){
			mTexts = new List<string>();
		}
		
		mTexts.Clear();
		mTexts.Add(I2.Loc.LocalizationManager.GetTermTranslation(CharacterConsts.TEAMS_COLOR_NAME[aSquadColor-1]));
		mTexts.Add(I2.Loc.LocalizationManager.GetTermTranslation(WINS));
		mTexts.Add(I2.Loc.LocalizationManager.GetTermTranslation(ROUND));

		// Squad names also index from 1; for example, squad 2 reads TEAMS_COLOR_NAME[1]. Squad 1
		// passes color id 1 to the base Show, and any other squad passes 4.
		Show(aSquadColor == 1 ? 1 : 4);
	}
}
