/*
 * One lobby player slot showing a name, voice icon, DLC badge and background. Join fills the slot
 * and Leave empties it, with a null or empty user ID meaning free. Each frame, an occupied slot
 * shows the golden font while LevelMenuData reports that user in control and the standard font
 * otherwise. Voice status is evaluated as NotTalking in every path.
 */
using UnityEngine;

public class XboxOneUserInfos : ChainsawBehaviour
{
	private const string EMPTY = "";

	private const string VOICE_MUTED = "sound_2";
	private const string VOICE_INACTIVE = "sound_1";
	private const string VOICE_ACTIVE = "sound_3";

	private tk2dTextMesh mNameField;
	private tk2dSprite mVoiceIcon;
	private tk2dSprite mDLCOwner;
	private tk2dSprite mBG;
	private string mUserID;

	private GameChatUserStatus mCurrentStatus;

	private void Awake()
	{
		mNameField = gameObject.GetChildByName("Name").GetComponent<tk2dTextMesh>();
		mVoiceIcon = gameObject.GetChildByName("Voice").GetComponent<tk2dSprite>();
		mDLCOwner = gameObject.GetChildByName("DLC").GetComponent<tk2dSprite>();
		mBG = GetComponent<tk2dSprite>();
		// Starts vacant: blank name, hidden icons, gray background.
		Leave();
	}

	public void NominateForSelection()
	{
		mNameField.font = Fonts.GoldenFont;
	}

	public void Join(string aUserID, string aUserName, bool aHasDLC)
	{
		mUserID = aUserID;
		mNameField.font = Fonts.StandardFont;
		SetupUser(aUserName);
		// Runs after SetupUser, which shows the badge for any nonempty name, so the real DLC flag
		// wins.
		mDLCOwner.gameObject.SetActive(aHasDLC);

		SetupVoice();
	}

	public void SetupVoice()
	{
		mVoiceIcon.color = Color.gray;
		ForceChatRefresh();
	}

	public void ForceChatRefresh()
	{
		if (string.IsNullOrEmpty(mUserID))
		{
			return;
		}
		GameChatUserStatus newStatus = GameChatUserStatus.NotTalking;

		SwitchVisualFromStatus(newStatus);
	}

	private void Update()
	{
		if (string.IsNullOrEmpty(mUserID))
		{
			return; // haven't initialize or left
		}

		GameChatUserStatus newStatus = GameChatUserStatus.NotTalking;

		if (mCurrentStatus != newStatus)
		{
			SwitchVisualFromStatus(newStatus);
		}

		// The font checks make Commit run only when the font actually changes.
		if (LevelMenuData.Instance != null && LevelMenuData.Instance.UIDInControl == mUserID && mNameField.font != Fonts.GoldenFont)
		{
			mNameField.font = Fonts.GoldenFont;
			mNameField.Commit();
		}
		else if (mNameField.font != Fonts.StandardFont && LevelMenuData.Instance != null && LevelMenuData.Instance.UIDInControl != mUserID)
		{
			mNameField.font = Fonts.StandardFont;
			mNameField.Commit();
		}


		mCurrentStatus = newStatus;
	}

	private void SwitchVisualFromStatus(GameChatUserStatus aNewStatus)
	{
		switch (aNewStatus)
		{
			case GameChatUserStatus.Talking:
				mVoiceIcon.color = Color.white;
				mVoiceIcon.SetSprite(VOICE_ACTIVE);
				break;
			case GameChatUserStatus.Muted:
				mVoiceIcon.color = Color.white;
				mVoiceIcon.SetSprite(VOICE_MUTED);
				break;
			case GameChatUserStatus.NotTalking:
				mVoiceIcon.color = Color.white;
				mVoiceIcon.SetSprite(VOICE_INACTIVE);
				break;
			case GameChatUserStatus.Disabled:
				mVoiceIcon.color = Color.gray;
				mVoiceIcon.SetSprite(VOICE_INACTIVE);
				break;
		}
	}

	public void Leave()
	{
		SetupUser(string.Empty);
		mUserID = null;
	}

	private void SetupUser(string aUserName)
	{
		mNameField.ValidateAndChangeText(aUserName);
		// An empty name means vacant, so the icons are hidden and the background turns gray.
		mVoiceIcon.gameObject.SetActive(aUserName != string.Empty);
		mDLCOwner.gameObject.SetActive(aUserName != string.Empty);
		mBG.color = aUserName != string.Empty ? Color.white : Color.gray;
	}

	/// <summary>
	/// Blanks the visuals but keeps mUserID, so the slot still counts as occupied for lookups until
	/// Join or Leave.
	/// </summary>
	public void Clear()
	{
		SetupUser(string.Empty);
	}

	public string UserID { get { return mUserID; } }
}
