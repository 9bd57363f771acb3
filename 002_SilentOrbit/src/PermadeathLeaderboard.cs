/// <summary>
/// Leaderboard for the permadeath challenge, adding time, wave and kill columns. The additional
/// data is ordered kills, time, wave in slots 0 to 2, but the columns show time, wave, kills. The
/// best score per map is stored in the saved high scores.
/// </summary>
public class PermadeathLeaderboard : AbstractLeaderboardMenu
{
	protected override void SetupTitles()
	{
		base.SetupTitles();
		this.SetTitleAt(2, "Time");
		this.SetTitleAt(3, "Wave");
		this.SetTitleAt(4, "Kills");
	}

	protected override void ShowCurrentScore(AbstractChallengeScore aCurrentScore)
	{
		base.ShowCurrentScore(aCurrentScore);
		// The current-score row has no rank or name columns, so it starts at index 0 with the
		// time.
		this.mCurrentScore.SetColumn(0, StringUtil.StringifyTime(aCurrentScore.AdditionalInfo[1], true));
		this.mCurrentScore.SetColumn(1, "Wave " + aCurrentScore.AdditionalInfo[2]);
		this.mCurrentScore.SetColumn(2, aCurrentScore.AdditionalInfo[0] + " Kills");
	}

	protected override void ShowEntry(LeaderboardEntry aEntry, LeaderboardVisualEntry aVisual)
	{
		base.ShowEntry(aEntry, aVisual);
		// Slot 1 is the time, shown in column 2; slot 2, the wave, goes to column 3; and slot 0,
		// the kills, goes to column 4.
		aVisual.SetColumn(2, StringUtil.StringifyTime(aEntry.additionalData[1], true));
		aVisual.SetColumn(3, aEntry.additionalData[2].ToString());
		aVisual.SetColumn(4, aEntry.additionalData[0].ToString());
	}

	/// <summary>
	/// Creates a record from the entry when the map has none. Otherwise it replaces the time,
	/// kills, wave and score only when the entry's score is higher, and the high scores are saved
	/// in both cases.
	/// </summary>
	protected override void CheckForNewHighScore(LeaderboardEntry aPlayerEntry)
	{
		base.CheckForNewHighScore(aPlayerEntry);
		string mapScene = DataManager.Instance.CurrentMap.mapScene;
		KnightSquadData.ChallengeHighScores.ChallengeScore challengeScore = DataManager.Instance.GetHighScoreForMap(mapScene);
		if (challengeScore == null)
		{
			challengeScore = new KnightSquadData.ChallengeHighScores.ChallengeScore(mapScene);
			challengeScore.SetData("Time", aPlayerEntry.additionalData[1]);
			challengeScore.SetData("Kills", aPlayerEntry.additionalData[0]);
			challengeScore.SetData("Wave", aPlayerEntry.additionalData[2]);
			challengeScore.SetData("Score", aPlayerEntry.score);
			DataManager.Instance.AddChallengeHighScore(challengeScore);
		}
		if ((int)challengeScore.GetDataForDataName("Score").Score < aPlayerEntry.score)
		{
			challengeScore.SetData("Time", aPlayerEntry.additionalData[1]);
			challengeScore.SetData("Kills", aPlayerEntry.additionalData[0]);
			challengeScore.SetData("Wave", aPlayerEntry.additionalData[2]);
			challengeScore.SetData("Score", aPlayerEntry.score);
		}
		DataManager.Instance.SaveHighScores();
	}
}
