/*
 * Displays one challenge entry with its best score and its locked state. FillTxtFields reads the
 * generic save data and treats the entry as locked when requiredChallengeComplete names a
 * challenge that is not yet completed. It then writes either the formatted high score or a
 * no-score text. Locking switches every child sprite and text mesh to a greyscale shader and
 * reapplies the current colour.
 */
using UnityEngine;
using I2.Loc;

public class ChallengeSubItem : MonoBehaviour
{
	public string sceneName;
	public string requiredChallengeComplete;

	private tk2dTextMesh mLevelName;
	private tk2dTextMesh mHighScore;

	private bool mLocked;

	// Use this for initialization
	void Start()
	{
		mLevelName = GameObjectExtensions.GetChildByName(gameObject, "Title").GetComponent<tk2dTextMesh>();
		mHighScore = GameObjectExtensions.GetChildByName(gameObject, "HighScore").GetComponent<tk2dTextMesh>();
		
		FillTxtFields();
	}

	public void OnMenuShown()
	{
		FillTxtFields();
	}

	public void FillTxtFields()
	{
		// Without generic save data nothing is updated, so the text and lock state keep their
		// previous values.
		KnightSquadData.GenericGameData lData = PlatformManager.Storage.GetInformation(EPlatformStorageData.GENERIC_SAVE_DATA.Name) as KnightSquadData.GenericGameData;

		if(lData == null)
		{
			return;
		}

		// Looked up again in case this runs before Start has cached the text meshes.
		if(mLevelName == null)
		{
			mLevelName = GameObjectExtensions.GetChildByName(gameObject, "Title").GetComponent<tk2dTextMesh>();
		}

		if(mHighScore == null)
		{
			mHighScore = GameObjectExtensions.GetChildByName(gameObject, "HighScore").GetComponent<tk2dTextMesh>();
		}

		// A null or empty requirement leaves the entry unlocked.
		mLocked = !string.IsNullOrEmpty(requiredChallengeComplete) && !lData.ChallengeWasCompleted(requiredChallengeComplete);

		KnightSquadData.ChallengeHighScores.ChallengeScore score = DataManager.Instance.GetHighScoreForMap(sceneName);
		if( score != null && !mLocked)
		{
			// Scores with a Wave entry use the wave template, and all others use the boss
			// template.
			bool hasWave = score.HasDataForDataName("Wave");
			mHighScore.text = ComputeHighScoreString(score, hasWave ? "challenges_dkhighscore" : "challenges_bosshighscore");
		}
		else
		{
			mHighScore.text = LocalizationManager.GetTermTranslation("challenges_no_high_score", false);
		}

		HandleLock(mLocked);

		mHighScore.Commit();
	}

	private void HandleLock(bool isLocked)
	{
		// Locking/unlocking sprites
		tk2dSprite[] lSprites = GetComponentsInChildren<tk2dSprite>(true);
		for(int i = 0; i < lSprites.Length; i++)
		{
			// Accessing the material property gives each renderer its own material instance before
			// the shader is swapped.
			lSprites[i].GetComponent<Renderer>().material.shader = Shader.Find(isLocked ? "Custom/Unlit/Greyscale" : "tk2d/BlendVertexColor");
		}

		// Locking/unlocking text meshes
		tk2dTextMesh[] lTextMeshes = GetComponentsInChildren<tk2dTextMesh>(true);
		for(int i = 0; i < lTextMeshes.Length; i++)
		{
			lTextMeshes[i].GetComponent<Renderer>().material.shader = Shader.Find(isLocked ? "Custom/Unlit/Greyscale" : "tk2d/BlendVertexColor");
		}

		// Updating our tk2d Colorer for accuracy
		ChangeAllTk2dColor lChange = GetComponent<ChangeAllTk2dColor>();

		// Reapplies the stored colour so the new shader shows the same tint.
		lChange.ChangeColor(lChange.Color);
	}

	/// <summary>
	/// Fills the {{time}}, {{kills}} and {{wave}} placeholders in the localized template, and wave
	/// stays -1 when absent. For example, Time 125 and Kills 40 with no Wave give
	/// StringifyTime(125), "40" and "-1". Both Time and Kills entries are read unconditionally.
	/// </summary>
	private string ComputeHighScoreString(KnightSquadData.ChallengeHighScores.ChallengeScore aScore, string aBaseText)
	{
		int time = (int)aScore.GetDataForDataName("Time").Score;
		int kills = (int)aScore.GetDataForDataName("Kills").Score;
		int wave = -1;

		if(aScore.HasDataForDataName("Wave"))
		{
			wave = (int)aScore.GetDataForDataName("Wave").Score;
		}

		string lTxt = LocalizationManager.GetTermTranslation(aBaseText, false);
		lTxt = lTxt.Replace("{{time}}", StringUtil.StringifyTime(time, true));
		lTxt = lTxt.Replace("{{kills}}", kills.ToString());
		lTxt = lTxt.Replace("{{wave}}", wave.ToString());

		return lTxt;
	}

	public bool Locked
	{
		get
		{
			return mLocked;
		}
	}
}
