/*
 * Online lobby level select that mirrors the networked LevelMenuData entity. Player slots follow
 * join and leave events, the owner's selector changes drive the shared state, and other peers get
 * values forced into their selectors. A 45-second countdown based on Bolt server time runs in the
 * title. Show subscribes to level-data and selector events, which Hide removes, and listens for
 * CURRENT_MENU_CHANGED so non-owners follow into character selection. When the countdown ends or
 * the owner confirms Random mode, the owner picks a random map, notifies every client and writes
 * it into the state; otherwise confirming broadcasts ConsoleOnlineMenuConfirm.
 */
using Bolt;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using pumpkin.display;
using pumpkin.text;
using I2.Loc;

public class XboxOneOnlineLevelSelect : OnlineLevelSelectMenu
{
	/// <summary>
	/// Seconds, since it is compared against whole seconds of server time elapsed.
	/// </summary>
	private const int COUNTDOWN_TIME = 45;

	private static XboxOneOnlineLevelSelect mOnlineLevelSelect;
	protected List<XboxOneUserInfos> mUsersInfoDisplay;
	/// <summary>
	/// Server time when the countdown began; 0 means no countdown, and ShowCountdown does nothing.
	/// </summary>
	protected float mCountdownStartServerTime = 0;
	/// <summary>
	/// Last whole elapsed second shown, so the title is rewritten only when the second changes.
	/// </summary>
	protected int mCurrentTime = 0;
	protected TextField mTitleField;
	protected string mBaseTitle;
	protected bool mRandomized = false;
	protected bool mSelectionDone = false;

	private bool mTransitionHidden = false;
	/// <summary>
	/// Starts true and is set true again by Hide and OnQuit; while true, Update skips countdown,
	/// cancel input and base input entirely.
	/// </summary>
	private bool mProhibitShowingLeavePopup = true;

	public static XboxOneOnlineLevelSelect OnlineLevelSelectInstance
	{
		get
		{
			return mOnlineLevelSelect;
		}
	}

	/// <summary>
	/// The player join and leave listeners live as long as the object (removed in OnDestroy),
	/// unlike the level-data listeners tied to Show and Hide.
	/// </summary>
	protected override void Awake()
	{
		mOnlineLevelSelect = this;

		AwakeAdditionalLogic();
		InitiatePlayerList();

		GlobalEvents.RegisterEvent("PlayerMenuDataNewPlayerJoined", OnPlayerJoined);
		GlobalEvents.RegisterEvent("PlayerMenuDataPlayerLeft", OnPlayerLeft);
		GlobalEvents.RegisterEvent("MenuCountdownStartedEvent", OnCountdownStarted);

		mRandomTransition = GameObject.Find("RandomTransition").GetComponent<Animator>();
		mRandomTransition.Play("RandomTransitionStop");
	}

	protected override void OnDestroy()
	{
		GlobalEvents.UnregisterEvent("PlayerMenuDataNewPlayerJoined", OnPlayerJoined);
		GlobalEvents.UnregisterEvent("PlayerMenuDataPlayerLeft", OnPlayerLeft);
		GlobalEvents.UnregisterEvent("MenuCountdownStartedEvent", OnCountdownStarted);
	}

	private void OnCountdownStarted(GlobalEventObject obj)
	{
		if ((int)obj.parameters[1] != 0)
		{
			return; // Not the level select countdown
		}
		
		// Once this is nonzero, ShowCountdown starts ticking from it.
		mCountdownStartServerTime = (float)obj.parameters[0];
	}

	public override void Hide()
	{
		base.Hide();
		mProhibitShowingLeavePopup = true;

		GlobalEvents.UnregisterEvent("LevelDataObjectCreatedEvent", OnLevelMenuDataCreated);
		GlobalEvents.UnregisterEvent("LevelDataObjectDestroyedEvent", OnLevelMenuDataDestroyed);
		GlobalEvents.UnregisterEvent("CurrentSelectorIndexChanged", OnSelectorIndexChanged);

		// Cleared so the countdown stops until a new start time is supplied.
		mCountdownStartServerTime = 0;
	}

	private void OnLevelMenuDataDestroyed(GlobalEventObject obj)
	{
	}

	private void InitiatePlayerList()
	{
		// Slots are the child components in hierarchy order, and players fill them by index.
		mUsersInfoDisplay = new List<XboxOneUserInfos>(GetComponentsInChildren<XboxOneUserInfos>());
		for (int i = 0; i < PlayerMenuData.AllMenuPlayerData.Count; i++)
		{
			if (i >= mUsersInfoDisplay.Count)
			{
				break; // More players than boxes...
			}

			var data = PlayerMenuData.AllMenuPlayerData[i];
			mUsersInfoDisplay[i].Join(data.UID, data.GamerName, data.HasDLC);
		}
	}

	private void OnPlayerJoined(GlobalEventObject obj)
	{
		// A UID that already has a slot is ignored, so duplicate join events do not take a second
		// slot.
		if (GetUserInfo(obj.parameters[0] as string) != null)
		{
			return; // The user already ahndle this menu...
		}

		var firstEmpty = GetEmptyUserInfo();
		firstEmpty.Join(obj.parameters[0] as string, obj.parameters[1] as string, (bool)obj.parameters[2]);
	}

	private void OnPlayerLeft(GlobalEventObject obj)
	{
		var userInfo = GetUserInfo(obj.parameters[0] as string);
		if (userInfo != null)
		{
			userInfo.Leave();
		}
	}

	private XboxOneUserInfos GetEmptyUserInfo()
	{
		for (int i = 0; i < mUsersInfoDisplay.Count; i++)
		{
			// Leave sets UserID to null, which marks the slot as free here.
			if (string.IsNullOrEmpty(mUsersInfoDisplay[i].UserID))
			{
				return mUsersInfoDisplay[i];
			}
		}
		return null;
	}

	private XboxOneUserInfos GetUserInfo(string aUID)
	{
		for (int i = 0; i < mUsersInfoDisplay.Count; i++)
		{
			if (!string.IsNullOrEmpty(mUsersInfoDisplay[i].UserID) && mUsersInfoDisplay[i].UserID.Equals(aUID))
			{
				return mUsersInfoDisplay[i];
			}
		}
		return null;
	}

	public void OnSelectedPlayerConfirmsLevel()
	{
		// Only the owner of the level data entity acts; on other peers this call does nothing.
		if (LevelMenuData.Instance.entity.isOwner)
		{
			Locked = true;
			// In Random mode the coroutine picks the map instead of confirming the current one.
			if (LevelMenuData.Instance.state.gameMode == (int)EGameModes.Random)
			{
				StartCoroutine(RandomizeSelections());
			}
			else
			{
				ConsoleOnlineMenuConfirm evnt = ConsoleOnlineMenuConfirm.Create(GlobalTargets.AllClients);
				evnt.confirmingMenu = (int)EConsoleMenus.LevelSelect;
				evnt.Send();
			}
		}
	}

	protected override void DoConfirmNextAction()
	{
		// Set before leaving so ShowCountdown stops and cannot start randomizing during the
		// transition.
		mSelectionDone = true;
		GlobalEvents.UnregisterEvent("CURRENT_MENU_CHANGED", OnMenuChanged);
		XboxOneOnlineMenuUtils.HideLeaveConfirmationPopup();
		TransitionToNextMenu(XboxOneOnlineCharacterSelectionMenu.ConsoleInstance);
	}

	protected override void DoCancel()
	{
		XboxOneOnlineMenuUtils.HandleQuitConfirmationAndFlow(this);
	}

	protected override void ChangeItem(int aMovement)
	{
		base.ChangeItem(aMovement);
		if (LevelMenuData.Instance != null)
		{
			LevelMenuData.Instance.ChangeCurrentIndex(mCurrentIndex);
		}
	}

	public override void OnQuit()
	{
		base.OnQuit();
		mProhibitShowingLeavePopup = true;
	}

	public override void Show()
	{
		base.Show();
		mProhibitShowingLeavePopup = false;
		mTransitionHidden = false;
		mSelectionDone = false;
		mRandomized = false;

		GlobalEvents.RegisterEvent("LevelDataObjectCreatedEvent", OnLevelMenuDataCreated);
		GlobalEvents.RegisterEvent("LevelDataObjectDestroyedEvent", OnLevelMenuDataDestroyed);
		GlobalEvents.RegisterEvent("CurrentSelectorIndexChanged", OnSelectorIndexChanged);

		// Goes through the setter, which also locks input until the level data says this peer is
		// the owner.
		IsHost = false;
		if (LevelMenuData.Instance != null)
		{
			// The entity already exists, so its created event has passed; apply its token now.
			OnLevelMenuDataCreated(null);
		}

		var header = gameObject.GetChildByName("Header");
		string trans = I2.Loc.LocalizationManager.GetTermTranslation("lobby_title", false);
		MovieClipBehaviour movieClipBehaviour = header.GetComponent<MovieClipBehaviour>();
		mTitleField = (movieClipBehaviour.movieClip as DisplayObject).getChildByName<TextField>("title");
		// The title is the translated lobby term plus "... " followed by the seconds left, 45 at
		// first.
		mBaseTitle = trans + "... ";
		mTitleField.text = mBaseTitle + XboxOneOnlineLevelSelect.COUNTDOWN_TIME;

		ShowAlreadyLoadedData();
		// The confirm hint is shown to the owner of the attached entity, or to the server while no
		// entity exists yet.
		if ((LevelMenuData.Instance != null && LevelMenuData.Instance.entity.isAttachedAndOwner()) ||
			(LevelMenuData.Instance == null && BoltNetwork.isServer))
		{
			ControlsVisual.Instance.SetTexts("all_confirm", "all_controls_quit");
		}
		else
		{
			ControlsVisual.Instance.SetTexts(null, "all_controls_quit");

		}


		// The owner restarts the countdown at the current server time and records it; a non-owner
		// reuses that recorded time only if the last countdown was for this menu.
		if (LevelMenuData.Instance != null && LevelMenuData.Instance.entity.isOwner)
		{
			LevelMenuData.Instance.state.lastCountdownMenu = (int)EConsoleMenus.LevelSelect;
			LevelMenuData.Instance.state.lastCountdownTime = BoltNetwork.serverTime;
		}
		else if (LevelMenuData.Instance != null && LevelMenuData.Instance.state.lastCountdownMenu == (int)EConsoleMenus.LevelSelect)
		{
			mCountdownStartServerTime = LevelMenuData.Instance.state.lastCountdownTime;
		}

		if (LevelMenuData.Instance != null)
		{
			LevelMenuData.Instance.ChangeCurrentMenu(EConsoleMenus.LevelSelect);
			// If the shared state still reports CharacterSelect after the request, jump straight
			// there; otherwise wait for the menu to change.
			if (LevelMenuData.Instance.state.currentMenu == (int)EConsoleMenus.CharacterSelect)
			{
				TransitionToNextMenu(XboxOneOnlineCharacterSelectionMenu.ConsoleInstance);
			}
			else
			{
				GlobalEvents.RegisterEvent("CURRENT_MENU_CHANGED", OnMenuChanged);
			}
		}

		GlobalEvents.Dispatch(LevelSelectEvent.XBOX_LEVEL_SELECT_SHOWN);

		SelectItem(mItems[0], false);

		// Locks regardless of the host checks above; OnTransitionHidden unlocks the host.
		Locked = true;
	}

	/// <summary>
	/// Copies the networked choices into DataManager and flags the session as online.
	/// </summary>
	protected override void SaveMapData()
	{

		DataManager.Instance.AIDifficulty = (EAiDifficulty)LevelMenuData.Instance.state.aiDifficulty;
		DataManager.Instance.CurrentMap = MapsManager.Instance.GetMapByName(LevelMenuData.Instance.state.mapScene);
		DataManager.Instance.IsRandom = LevelMenuData.Instance.state.gameMode == (int)EGameModes.Random;

		DataManager.Instance.IsOnline = true;
	}

	private void OnMenuChanged(GlobalEventObject obj)
	{
		var currentMenu = (EConsoleMenus)LevelMenuData.Instance.state.currentMenu;
		// Other menu values are ignored and the listener stays registered.
		if (currentMenu != EConsoleMenus.CharacterSelect)
		{
			return;
		}

		// Unregistered before Confirm so the transition is triggered once.
		GlobalEvents.UnregisterEvent("CURRENT_MENU_CHANGED", OnMenuChanged);
		Confirm();
	}

	protected override void OnTransitionHidden()
	{
		Transition.Instance.TransitionEndReached -= OnTransitionHidden;

		GlobalEvents.Dispatch("MenuShownEvent", this);

		mTransitionHidden = true;
		// Only the host regains input once the transition has finished.
		Locked = !mIsHost;
	}

	private void OnSelectorIndexChanged(GlobalEventObject obj)
	{
		int newIndex = (int)obj.parameters[0];
		// Indexes beyond the item list are ignored.
		if (newIndex < mItems.Count)
		{
			SelectItem(mItems[newIndex], true);
		}
	}

	/// <summary>
	/// Setting false also locks input, and true unlocks it.
	/// </summary>
	protected override bool IsHost
	{
		set
		{
			base.IsHost = value;
			Locked = !value;
		}
	}

	private void ShowAlreadyLoadedData()
	{
		for (int i = 0; i < mUsersInfoDisplay.Count; i++)
		{
			mUsersInfoDisplay[i].Clear();
		}

		for (int i = 0; i < PlayerMenuData.AllMenuPlayerData.Count; i++)
		{
			var data = PlayerMenuData.AllMenuPlayerData[i];
			var state = data.state;
			mUsersInfoDisplay[i].Join(state.UID, state.gamerName, state.hasDLC);
		}
	}

	private void OnLevelMenuDataCreated(GlobalEventObject aEvent)
	{
		// The token attached when the entity was created carries the initial settings, which are
		// forced into each selector.
		var token = LevelMenuData.Instance.entity.attachToken as MapInfosProtocolToken;
		mGameModeSelector.ForceData(token.gameMode);
		mBotsDifficultySelector.ForceData(token.difficulty);
		mLevelSelector.ForceData(token.mapScene);
		mConditionSelector.ForceData(token.additionalInfo);

		if (LevelMenuData.Instance.entity.isOwner)
		{
			LevelMenuData.Instance.state.lastCountdownMenu = (int)EConsoleMenus.LevelSelect;
			LevelMenuData.Instance.state.lastCountdownTime = BoltNetwork.serverTime;
			Locked = false;
		}

		IsHost = LevelMenuData.Instance.entity.isOwner;

		// Until the transition hides, even the owner stays locked; OnTransitionHidden sets the
		// final lock.
		if (!mTransitionHidden)
		{
			Locked = true;
		}
	}

	protected override void Update()
	{
		if (mProhibitShowingLeavePopup)
		{
			return;
		}
		ShowCountdown();

		// Cancel is checked before the Locked test, so a player can leave while input is locked.
		AbstractControls control = CancelDown();
		if (control != null)
		{
			DoCancel();
			return;
		}

		if (Locked)
		{
			return;
		}
		base.Update();
	}

	protected void ShowCountdown()
	{
		// Runs only with a start time, a running and connected Bolt session, and no confirmed
		// selection.
		if (mCountdownStartServerTime == 0 || !BoltNetwork.isRunning || !BoltNetwork.isConnected || mSelectionDone)
		{
			return;
		}

		// Example: start 100.0, server time 112.7 gives newTime 12 and a title of 33; at 50
		// seconds elapsed, Max clamps the title to 0.
		int newTime = Mathf.FloorToInt(BoltNetwork.serverTime - mCountdownStartServerTime);
		if (mCurrentTime != newTime)
		{
			var time = Mathf.Max(COUNTDOWN_TIME - newTime, 0);
			mTitleField.text = mBaseTitle + time;
			mCurrentTime = newTime;
		}
		// Only the owner randomizes, and mRandomized keeps it to one run.
		if (mCurrentTime >= COUNTDOWN_TIME
			&& LevelMenuData.Instance != null
			&& LevelMenuData.Instance.entity.isOwner
			&& !mRandomized)
		{
			StartCoroutine(RandomizeSelections());
		}
	}

	IEnumerator RandomizeSelections()
	{
		// Set before any yield so the next Update cannot start a second coroutine.
		mRandomized = true;
		Locked = true;

		var map = MapsManager.Instance.GetRandomMap(true);

		RandomizeMapNotification evnt = RandomizeMapNotification.Create(GlobalTargets.AllClients);
		evnt.mapName = map.mapScene;
		evnt.Send();

		// The shared state is written a quarter second after the clients are notified.
		yield return new UnityEngine.WaitForSeconds(.25f);
		var state = LevelMenuData.Instance.state;
		state.gameMode = (int)map.gameMode;
		state.mapScene = map.mapScene;

		// Resetting the mode's condition gives its default value, which is stored as
		// additionalInfo.
		GameConditionsManager.GameConditions[map.gameMode].Reset();
		state.additionalInfo = GameConditionsManager.GameConditions[map.gameMode].ConditionValue;

		mGameModeSelector.ForceData(map.gameMode);
		mLevelSelector.ForceData(map);
		mConditionSelector.ForceData(state.additionalInfo);
	}

	public void ForceRandomizeMap(string aMapName)
	{
		AudioController.Play(ESound.WhooshRandom.ToString());
		mRandomTransition.GetComponent<ParticleSystem>().startColor = ColorUtil.GetRainbowColor();
		mRandomTransition.Play("RandomTransition");

		if (LevelMenuData.Instance.entity.isOwner)
		{
			// Invoke calls the method by its name string, so renaming
			// OnSelectedPlayerConfirmsLevel silently breaks this call; it fires after 2 seconds.
			Invoke("OnSelectedPlayerConfirmsLevel", 2); // wait a bit for the above visual...
		}
	}
}

public class LevelSelectEvent
{
	/// <summary>
	/// Event name dispatched at the end of Show.
	/// </summary>
	public const string XBOX_LEVEL_SELECT_SHOWN = "XBOX_LEVEL_SELECT_SHOWN";
}
