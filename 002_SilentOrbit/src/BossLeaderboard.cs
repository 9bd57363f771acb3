/*
 * Leaderboard for boss challenges with two extra columns: time from additional-data slot 0, and a
 * count from slot 1 titled by a localized term. CheckForNewHighScore keeps the best score per map
 * in the saved high scores.
 */
using UnityEngine;


public class BossLeaderboard : AbstractLeaderboardMenu
{
	public string secondColumnTitle;

	private string mLocalizedColumnTitle;

	/// <summary>
	/// The title is translated before base.Start, because base.Start calls SetupTitles, which reads
	/// it.
	/// </summary>
	protected override void Start()
	{
		mLocalizedColumnTitle = I2.Loc.LocalizationManager.GetTermTranslation(secondColumnTitle, false);
		base.Start();
	}

	protected override void SetupTitles()
	{
		base.SetupTitles();
		SetTitleAt(2, "Time");
		SetTitleAt(3, mLocalizedColumnTitle);
	}

	protected override void ShowCurrentScore(AbstractChallengeScore aCurrentScore)
	{
		base.ShowCurrentScore(aCurrentScore);
		// The current-score row has no rank or name, so its column 0 holds the time and column 1
		// holds the count followed by the localized title.
		mCurrentScore.SetColumn(0, StringUtil.StringifyTime(aCurrentScore.AdditionalInfo[0], true));
		mCurrentScore.SetColumn(1, aCurrentScore.AdditionalInfo[1] + " " + mLocalizedColumnTitle);
	}

	protected override void ShowEntry(LeaderboardEntry aEntry, LeaderboardVisualEntry aVisual)
	{
		base.ShowEntry(aEntry, aVisual);
		aVisual.SetColumn(2, StringUtil.StringifyTime(aEntry.additionalData[0], true));
		aVisual.SetColumn(3, aEntry.additionalData[1].ToString());
	}

	/// <summary>
	/// Creates a record from the player's entry if the map has none. Otherwise it overwrites the
	/// record only when the entry's score is higher, and it saves in either case.
	/// </summary>
	protected override void CheckForNewHighScore(LeaderboardEntry aPlayerEntry)
	{
		base.CheckForNewHighScore(aPlayerEntry);
		string mapScene = DataManager.Instance.CurrentMap.mapScene;
		KnightSquadData.ChallengeHighScores.ChallengeScore challengeScore = DataManager.Instance.GetHighScoreForMap(mapScene);
		if (challengeScore == null)
		{
			challengeScore = new KnightSquadData.ChallengeHighScores.ChallengeScore(mapScene);
			challengeScore.SetData("Time", aPlayerEntry.additionalData[0]);
			challengeScore.SetData("Kills", aPlayerEntry.additionalData[1]);
			challengeScore.SetData("Score", aPlayerEntry.score);
			DataManager.Instance.AddChallengeHighScore(challengeScore);
		}
		if ((int)challengeScore.GetDataForDataName("Score").Score < aPlayerEntry.score)
		{
			challengeScore.SetData("Time", aPlayerEntry.additionalData[0]);
			challengeScore.SetData("Kills", aPlayerEntry.additionalData[1]);
			challengeScore.SetData("Score", aPlayerEntry.score);
		}
		DataManager.Instance.SaveHighScores();
	}
}
