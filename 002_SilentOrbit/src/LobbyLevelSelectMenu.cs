/*
 * Lobby version of the online level select, where the lobby owner's selectors hold the settings
 * and every other member mirrors them. Show subscribes to the chat handler's events; the owner
 * then fills mInfos from DataManager and broadcasts it, while a client asks for it, and Hide
 * removes the same handlers. Each frame the owner compares its selectors against mInfos and
 * rebroadcasts on change, and clients apply received values through ForceData. Confirming runs
 * DoHostLevelSelection, which moves the lobby to character selection and lets the owner's
 * transition finish once HOST_SELECTED_LEVEL comes back. SteamLevelInformation is the protobuf
 * message carrying the four settings.
 */
using System;
using Steamworks;
using ProtoBuf;
using UnityEngine;

public class LobbyLevelSelectMenu : OnlineLevelSelectMenu
{
	private const string DELAYED_START_FUNC = "DelayedStart";
	private const string EMPTY_STRING = "";

    private static LobbyLevelSelectMenu mLobbyInstance;

	private bool mFirstSetup = false;
	private bool mLastHost = false;
	private bool mChatLock = false;
	private bool mHostFinalizeTransition = false;

    /// <summary>
    /// Last known settings, compared against the selectors on the owner and against incoming data
    /// on clients.
    /// </summary>
    private SteamLevelInformation mInfos = null;

    private ChatInputItem mChatInputItem = null;

    private float mTimeBetweenClientCheck = 0f;

	public static LobbyLevelSelectMenu LobbyInstance
	{
		get
		{
			return mLobbyInstance;
		}
	}

	private void Awake()
	{
		// The last instance to wake is the one returned by LobbyInstance, which the team selection
		// menu uses to come back here.
		mLobbyInstance = this;
		AwakeAdditionalLogic();
	}

	protected override void Start()
	{
		mChatInputItem = GetComponentInChildren<ChatInputItem>();
		mInfos = new SteamLevelInformation(EAiDifficulty.Medium, EGameModes.Grail, GameConditionsManager.GameConditions[EGameModes.Grail].ConditionValue, "");

        base.Start();
	}

	protected override void Update()
	{
		if (mLocked)
			return;

		bool isHost = SteamLobbyManager.Instance.IsLobbyOwner;
		// A client leaves as soon as the lobby state is anything but LevelSelection, which is how
		// it follows the owner into character selection.
		if (!isHost && SteamLobbyManager.Instance.GetLobbyState() != ELobbyState.LevelSelection)
		{
			TransitionToNextMenu(MultiplayerCharacterSelectionMenu.MultiplayerInstance);
			return;
		}

		// Runs on the first frame and whenever lobby ownership changes hands; a client gets the
		// chat item selected because it cannot edit settings.
		if (mLastHost != isHost || !mFirstSetup)
		{
			IsHost = isHost;
            if (!isHost)
                SelectItem(mItems.Find((AbstractMenuItem item) => { return item is ChatInputItem; }), false);
			mFirstSetup = true;
		}

		mLastHost = isHost;
		if (isHost)
			CheckForInfoChangeOwner();
		else
			mCanMove = false;

		base.Update();
	}

	public override void Show()
	{
		mControlsVisualOffset = new Vector2(-6.7f, 0.4f);

        // Reset to defaults on every Show, before the owner overwrites it or a client receives the
        // owner's copy.
        mInfos = new SteamLevelInformation(EAiDifficulty.Medium, EGameModes.Grail, GameConditionsManager.GameConditions[EGameModes.Grail].ConditionValue, "");

        // Added on every Show, so Hide must run before the next Show or each handler fires twice.
        SteamLobbyManager.ChatHandler.OnNewChatMessageReceived += OnChatMessageReceived;
        SteamLobbyManager.ChatHandler.OnHostSelectedLevel += OnHostSelectedLevel;
        SteamLobbyManager.ChatHandler.OnLevelInformationChanged += OnLevelDataChange;
        SteamLobbyManager.ChatHandler.OnRequestLevelInfos += OnRequestInfos;

        mChatInputItem.Clear();

        if (!SteamLobbyManager.Instance.IsLobbyOwner)
        {
            SteamLobbyManager.Instance.SendLobbyData(EChatMessageType.REQUEST_LEVEL_INFOS);
        }
        else
        {
            // With no map chosen yet, the owner falls back to the first Grail map that
            // GetMapsOfType returns.
            if (DataManager.Instance.CurrentMap == null)
                DataManager.Instance.CurrentMap = MapsManager.Instance.GetMapsOfType(EGameModes.Grail, 8)[0];

            mInfos.difficulty = (int)DataManager.Instance.AIDifficulty;
            mInfos.gameMode = (int)DataManager.Instance.CurrentMap.gameMode;
            mInfos.level = DataManager.Instance.CurrentMap.mapScene;
            mInfos.condition = GameConditionsManager.GameConditions[DataManager.Instance.CurrentMap.gameMode].ConditionValue;

            mBotsDifficultySelector.ForceData(DataManager.Instance.AIDifficulty);
            mGameModeSelector.ForceData(DataManager.Instance.CurrentMap.gameMode);
            mLevelSelector.ForceData(DataManager.Instance.CurrentMap.mapScene);

            // Pushes the full settings to clients immediately, without waiting for a selector
            // change.
            SteamLobbyManager.Instance.SendLobbyData(EChatMessageType.LEVEL_INFO_CHANGED, mInfos);
        }

		base.Show();
	}

	protected override void DoCancel()
	{
		SteamLobbyManager.Instance.LeaveLobby();
		TransitionToNextMenu(LobbySelectionMenu.Instance);
	}

	protected void OnLevelDataChange(SteamLevelInformation aInfo)
	{
		// Each field is copied and forced into its selector only when it differs from mInfos, so
		// unchanged selectors are left alone.
		if (!mInfos.difficulty.Equals(aInfo.difficulty))
		{
			mInfos.difficulty = aInfo.difficulty;
			mBotsDifficultySelector.ForceData((EAiDifficulty)aInfo.difficulty);
		}
		if (!mInfos.gameMode.Equals(aInfo.gameMode))
		{
			mInfos.gameMode = aInfo.gameMode;
			mGameModeSelector.ForceData((EGameModes)aInfo.gameMode);
		}
		if (!mInfos.level.Equals(aInfo.level))
		{
			mInfos.level = aInfo.level;
			mLevelSelector.ForceData(aInfo.level);
		}
		if (!mInfos.condition.Equals(aInfo.condition))
		{
			mInfos.condition = aInfo.condition;
			mConditionSelector.ForceData(aInfo.condition);
		}
	}

	protected void CheckForInfoChangeOwner()
	{
		// Polled each frame by the owner; it sends at most one LEVEL_INFO_CHANGED per frame,
		// always carrying all four fields.
		bool hasChanged = false;
		if (!mInfos.difficulty.Equals((int)mBotsDifficultySelector.CurrentDiff))
		{
			mInfos.difficulty = (int)mBotsDifficultySelector.CurrentDiff;
			hasChanged = true;
		}
		if (!mInfos.gameMode.Equals((int)mGameModeSelector.CurrentGameMode))
		{
			mInfos.gameMode = (int)mGameModeSelector.CurrentGameMode;
			hasChanged = true;
		}
		if (!mInfos.level.Equals(mLevelSelector.CurrentData.mapScene))
		{
			mInfos.level = mLevelSelector.CurrentData.mapScene;
			hasChanged = true;
		}
		if (!mInfos.condition.Equals(mConditionSelector.CurrentConditionValue))
		{
			mInfos.condition = mConditionSelector.CurrentConditionValue;
			hasChanged = true;
		}

		if (hasChanged)
			SteamLobbyManager.Instance.SendLobbyData(EChatMessageType.LEVEL_INFO_CHANGED, mInfos);
	}

	public override void Hide()
	{
		base.Hide();
		SteamLobbyManager.ChatHandler.OnNewChatMessageReceived -= OnChatMessageReceived;
		SteamLobbyManager.ChatHandler.OnHostSelectedLevel -= OnHostSelectedLevel;
        SteamLobbyManager.ChatHandler.OnLevelInformationChanged -= OnLevelDataChange;
        SteamLobbyManager.ChatHandler.OnRequestLevelInfos -= OnRequestInfos;
	}

    private void OnRequestInfos()
    {
        SteamLobbyManager.Instance.SendLobbyData(EChatMessageType.LEVEL_INFO_CHANGED, mInfos);
    }

	public void DoHostLevelSelection()
	{
		// Only the owner may start, and not while the lobby manager reports ForceLocked.
		if (SteamLobbyManager.Instance.IsLobbyOwner && !SteamLobbyManager.Instance.ForceLocked)
		{
			// The transition waits on TransitionReadyHost, which turns true only after
			// OnHostSelectedLevel runs on the owner.
			TransitionToNextMenuWithCondition(MultiplayerCharacterSelectionMenu.MultiplayerInstance, TransitionReadyHost);
			SteamLobbyManager.Instance.ChangeLobbyState(ELobbyState.CharacterSelection);
			// Invoke looks the method up by name, so renaming DelayedStart breaks this call; the
			// 0.5 s delay sends the level choice after the state change.
			Invoke(DELAYED_START_FUNC, 0.5f);
		}
	}

	protected bool TransitionReadyHost()
	{
		return mHostFinalizeTransition;
	}

	private void DelayedStart()
	{
		SteamLobbyManager.Instance.SendLobbyData(EChatMessageType.HOST_SELECTED_LEVEL, mInfos);
	}

	protected void OnHostSelectedLevel(SteamLevelInformation aInfo)
	{
        // Every member receiving the message enters character selection, and the owner also
        // releases its pending transition.
        SteamLobbyManager.Instance.EnterCharacterSelection();
		if (SteamLobbyManager.Instance.IsLobbyOwner)
			mHostFinalizeTransition = true;
	}

	protected void OnChatMessageReceived(SteamChatMessage aMessage)
	{
		mChatInputItem.OnChatMessageReceived(aMessage);
	}

	public override bool Locked
	{
		set
		{
			base.Locked = value;
			mChatLock = value;
		}
		get
		{
			return base.Locked;
		}
	}
}

[ProtoContract]
public class SteamLevelInformation
{
	/// <summary>
	/// Tags 1 to 4 define the wire format shared by lobby members, so renumbering them makes
	/// messages unreadable between members that disagree on the numbers.
	/// </summary>
	[ProtoMember(1)]
    public int difficulty;
    [ProtoMember(2)]
    public int gameMode;
    [ProtoMember(3)]
    public int condition;
    [ProtoMember(4)]
    public string level;

	public SteamLevelInformation()
	{
	}

	/// <summary>
	/// Enums are stored as their int values, and readers cast them back as OnLevelDataChange does.
	/// </summary>
	public SteamLevelInformation(EAiDifficulty aDiff, EGameModes aGameMode, int aCondition, string aLevel)
	{
		difficulty = (int)aDiff;
		gameMode = (int)aGameMode;
		condition = aCondition;
        level = aLevel;
	}
}
