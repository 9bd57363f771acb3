/*
 * Runs the online character-selection step for each peer in a Bolt session. Show fills one slot
 * per networked PlayerMenuData entry and registers the leave and level-data events that Hide and
 * OnDestroy remove. The owner of LevelMenuData stamps the countdown start in shared state so later
 * peers can read it. Each frame the title shows the seconds left of a 30-second countdown, and
 * when it runs out the server sends skins for players who have not confirmed. Once
 * CheckForNextAction holds, NextAction runs once per Show, writes local selections to DataManager
 * and moves on to team selection or the game.
 */
using pumpkin.display;
using pumpkin.text;
using UnityEngine;
using Bolt;
using System.Collections.Generic;
using I2.Loc;

public class XboxOneOnlineCharacterSelectionMenu : CharacterSelectionMenu
{
    /// <summary>
    /// Countdown length in seconds, shown in the title and compared against elapsed server time.
    /// </summary>
    private const int COUNTDOWN_DURATION = 30;
    private const string MAP_LOADER = "MapLoader";

    private static XboxOneOnlineCharacterSelectionMenu mConsoleInstance = null;
    public static XboxOneOnlineCharacterSelectionMenu ConsoleInstance { get{ return mConsoleInstance; } }

    private TextField mTitleField = null;
    /// <summary>
    /// Server time at which the countdown began; 0 means no countdown is running, and ShowCountdown
    /// then does nothing.
    /// </summary>
    private float mCountdownServerTime = 0f;
    private string mBaseTitle = null;
    /// <summary>
    /// Guards RandomizeSelections so the server sends skins only once per Show.
    /// </summary>
    private bool mRandomized = false;
    /// <summary>
    /// Set by NextAction and reset in Show, so the transition runs once per showing even though
    /// CheckForNextAction can stay true every frame.
    /// </summary>
    private bool mNextActionDone = false;

    public XboxOneOnlineCharacterSelectionMenu()
    {
    }

    protected override void Awake()
    {
        mConsoleInstance = this;
    }

    protected override void Start()
    {
        base.Start();
        // Registered for the object's whole lifetime, unlike the leave and level-data events,
        // which follow Show and Hide.
        GlobalEvents.RegisterEvent(LevelMenuData.CountdownStartedEvent, OnCountdownStarted);
    }    

    private void OnCountdownStarted(GlobalEventObject obj)
    {
        // The event carries the start time in parameter 0 and the menu id in parameter 1, and
        // countdowns for other menus are ignored.
        if ((int) obj.parameters[1] != (int) EConsoleMenus.CharacterSelect)
            return;

        mCountdownServerTime = (float) obj.parameters[0];
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvents.UnregisterEvent(LevelMenuData.CountdownStartedEvent, OnCountdownStarted);
        GlobalEvents.UnregisterEvent(PlayerMenuData.PlayerLeftEvent, OnCharacterLeft, true);
        GlobalEvents.UnregisterEvent(LevelMenuData.LevelDataDestroyedEvent, OnLevelMenuDataDestroyed, true);
    }

    public override void Show()
    {
        base.Show();
        mNextActionDone = false;
        mTransitionShownForGameBackup = false;
        
        GlobalEvents.RegisterEvent(LevelMenuData.LevelDataDestroyedEvent, OnLevelMenuDataDestroyed);

        PlatformManager.Core.LogInfo("[SHOWING ONLINE CHARACTER SELECTION MENU]");
        mRandomized = false;
        FillSlotsWithPresentCharacters();

        mTitleField = mVisual.getChildByName<TextField>("title_txt");
        mBaseTitle = LocalizationManager.GetTermTranslation("characterselect_title") + "... ";
        mTitleField.text = mBaseTitle + COUNTDOWN_DURATION;

        ControlsVisual.Instance.SetTexts("all_confirm", "all_controls_quit");

        // The owner records this menu and the current server time in the replicated state. A peer
        // showing the menu later takes the start time from that state when the last countdown
        // belongs to this menu.
        if ((LevelMenuData.Instance != null) && LevelMenuData.Instance.entity.isOwner)
        {
            LevelMenuData.Instance.state.lastCountdownMenu = (int) EConsoleMenus.CharacterSelect;
            LevelMenuData.Instance.state.lastCountdownTime = BoltNetwork.serverTime;
        }
        else if ((LevelMenuData.Instance != null) && (LevelMenuData.Instance.state.lastCountdownMenu == (int) EConsoleMenus.CharacterSelect))
             mCountdownServerTime = LevelMenuData.Instance.state.lastCountdownTime;

        if (LevelMenuData.Instance != null)
            LevelMenuData.Instance.ChangeCurrentMenu(EConsoleMenus.CharacterSelect);

        GlobalEvents.RegisterEvent(PlayerMenuData.PlayerLeftEvent, OnCharacterLeft);
    }
    
    private void OnLevelMenuDataDestroyed(GlobalEventObject obj)
    {
        // When the session has ended or the map loader scene is loaded, the handler removes itself
        // instead of returning to level select.
        if(!BoltNetwork.isRunning ||
           !(BoltNetwork.isServer || BoltNetwork.isConnected) ||
           Application.loadedLevelName == MAP_LOADER) {
            GlobalEvents.UnregisterEvent(LevelMenuData.LevelDataDestroyedEvent, OnLevelMenuDataDestroyed, true);
            return;
        }

        TransitionToNextMenu(XboxOneOnlineLevelSelect.OnlineLevelSelectInstance);
    }

    public override void Hide()
    {
        GlobalEvents.UnregisterEvent(PlayerMenuData.PlayerLeftEvent, OnCharacterLeft, true);
        GlobalEvents.UnregisterEvent(LevelMenuData.LevelDataDestroyedEvent, OnLevelMenuDataDestroyed, true);
        base.Hide();
        // Clearing the start time stops ShowCountdown until a new countdown arrives.
        mCountdownServerTime = 0;
    }

    protected override void Update()
    {
        ShowCountdown();

        // The next-action check comes before the visibility and lock checks, so it can fire while
        // the menu is hidden or locked.
        if (CheckForNextAction() && !mNextActionDone)
        {
            NextAction();
            return;
        }
        else if (!mVisual.visible || Locked)
        {
            return;
        }

        UpdateIdleControls();
        UpdateSlots();
    }

    public override void ChangeUser(AbstractControls aControls)
    {
        // this should not be used in this menu
    }

    protected override void UpdateIdleControls()
    {
        // this should not be used in this menu
    }

    // ******* COUNTDOWN

    private int mCurrentTime = 0;

    private void ShowCountdown()
    {
        if (mCountdownServerTime == 0 || !BoltNetwork.isRunning || !BoltNetwork.isConnected)
            return;

        // Counts whole seconds elapsed since the start. With a start of 100.0 and a server time of
        // 112.7, this gives 12 and a title ending in 18. A server time of 131.0 gives 31 and a
        // title ending in 0, because the shown value is clamped at zero.
        var now = Mathf.FloorToInt((float) BoltNetwork.serverTime - mCountdownServerTime);
        // The title is rewritten only when the whole-second count changes.
        if (mCurrentTime != now)
        {
            var showedTime = Mathf.Max(COUNTDOWN_DURATION - now, 0);
            mTitleField.text = mBaseTitle + showedTime;
            mCurrentTime = now;
        }

        // Only the server randomizes, once, after 30 elapsed seconds, and clients receive the
        // result through the response events.
        if (mCurrentTime >= COUNTDOWN_DURATION)
        {
            if (BoltNetwork.isServer && !mRandomized)
            {
                RandomizeSelections();
                mRandomized = true;
            }
        }
    }

    public override void LoadSlotsWithData() {}

    private void RandomizeSelections()
    {
        for (int i = 0; i < mSlots.Count; i++)
        {
            var slot = mSlots[i] as XboxOneOnlineCharacterSelectionSlot;
            // Only joined slots whose player has not confirmed a skin are given one.
            if (!slot.IsSelected && !slot.IsEmpty)
                RandomizeForSlot(slot);
        }
    }

    private void RandomizeForSlot(XboxOneOnlineCharacterSelectionSlot slot)
    {
        // Sends a successful selection response to all clients for this slot's UID. The skin is
        // recorded in mSelectedSkins before the next slot is handled.
        var evnt = CharacterSelectionResponse.Create(GlobalTargets.AllClients);
        evnt.success = true;
        evnt.skinId = GetUnselectedSkin();
        evnt.uid = slot.UID;
        mSelectedSkins.Add(evnt.skinId);
        evnt.Send();
    }

    public override void GoBack()
    {
        XboxOneOnlineMenuUtils.HandleQuitConfirmationAndFlow(this);
    }

    public override void OnQuit()
    {
        base.OnQuit();
    }
    
    protected override void CreateSlot(MovieClip aSlotVisual, MovieClip aShadowVisual, NameTagHandler aNametag)
    {
        var slot = new XboxOneOnlineCharacterSelectionSlot(aSlotVisual, aShadowVisual, this);
        slot.NametagHandler = aNametag;

        mSlots.Add(slot);
    }

    /// <summary>
    /// Slot i is bound to player entry i, so there must be at least as many slots as entries.
    /// Locally owned entries join with their matching controls, are marked first when those are
    /// ControlsManager's first control, and are unlocked. Remote entries join with a null user.
    /// SetPlayerMenuData then confirms any entry already marked as selected.
    /// </summary>
    private void FillSlotsWithPresentCharacters()
    {
        for (int i = 0; i < PlayerMenuData.AllMenuPlayerData.Count; i++)
        {
            var data = PlayerMenuData.AllMenuPlayerData[i];
            var slot = mSlots[i] as XboxOneOnlineCharacterSelectionSlot;

            if (data.entity.isOwner)
            {
                var playerControl = GetControlsForPlayer(data.state.UID);
                slot.Join(playerControl);
                slot.SetToCharacterFromDataWithControls(data.state.skinId, playerControl);
                slot.isFirst = playerControl == ControlsManager.Instance.FirstControl;
                slot.ClearLock();
            }
            else
            {
                PlatformUser user = null;
                slot.Join(user);
                slot.SetToCharacterFromDataWithPlatformUser(data.state.skinId, user);
            }

            slot.SetPlayerMenuData(data);
        }
    }

    /// <summary>
    /// Returns the controls of the first playing character whose control's user has this UID, or
    /// null when none matches.
    /// </summary>
    private AbstractControls GetControlsForPlayer(string aUID)
    {
        var data = DataManager.Instance.PlayingCharacters;
        for (int i = 0; i < data.Count; i++)
        {
            var control = ControlsManager.Instance.GetControlsForData(data[i].controlData);
            if (control != null && control.User.UID.Equals(aUID))
                return control;
        }
        return null;
    }

    /// <summary>
    /// Input is locked and the action is marked done before leaving the menu. Team maps go through
    /// team selection, and other maps go straight to the game transition.
    /// </summary>
    protected override void NextAction()
    {
        Locked = true;
        mNextActionDone = true;

        XboxOneOnlineMenuUtils.HideLeaveConfirmationPopup();
        FillDataManager();
        if(DataManager.Instance.CurrentMap.teamGame)
            TransitionToNextMenu(XboxOneOnlineTeamSelectionMenu.XboxOneInstance);
        else
            ShowTransitionToGame();

    }

    private bool mTransitionShownForGameBackup = false;
    protected override void OnTransitionShownForGame()
    {
        base.OnTransitionShownForGame();

        if (mTransitionShownForGameBackup) return;
        mTransitionShownForGameBackup = true;
    }

    /// <summary>
    /// Only slots with local controls and slot data are written, so remote players' slots are left
    /// out of the list passed to SetPlayers.
    /// </summary>
    protected void FillDataManager()
    {
        var characters = new List<PlayingCharacterData>();

        foreach (CharacterSelectionSlot slot in mSlots)
        {
            if (slot.Controls != null)
            {
                var data = slot.SlotData;
                if (data != null)
                    characters.Add(data);
            }
        }

        DataManager.Instance.SetPlayers(characters);
    }

    // **** EVENTS

    private void OnCharacterLeft(GlobalEventObject obj)
    {
        // A handler that fires after the menu is destroyed or deactivated unregisters itself and
        // does nothing else.
        if (this == null || gameObject == null || ! gameObject.activeInHierarchy)
        {
            GlobalEvents.UnregisterEvent(PlayerMenuData.PlayerLeftEvent, OnCharacterLeft);
            return;
        }

        var uid = obj.parameters[0] as string;
        // A null or empty UID is ignored; otherwise the slot holding that UID is cleared.
        if (!string.IsNullOrEmpty(uid))
        {
            var slot = GetSlotByUID(uid);
            slot.Clear();
        }
    }

    public void ConfirmSelectionForUID(string aUID, int aSkinID)
    {
        var slot = GetSlotByUID(aUID);
        slot.ConfirmSelection(aSkinID);
    }

    /// <summary>
    /// Releases the lock the slot set when it sent its selection request, so the player can choose
    /// again.
    /// </summary>
    public void SelectionFailedForUID(string aUID)
    {
        var slot = GetSlotByUID(aUID);
        slot.ClearLock();
    }

    /// <summary>
    /// Linear search over the slots by UID, returning null when no slot matches.
    /// </summary>
    private XboxOneOnlineCharacterSelectionSlot GetSlotByUID(string aUID)
    {
        for (int i = 0; i < mSlots.Count; i++)
        {
            var slot = mSlots[i] as XboxOneOnlineCharacterSelectionSlot;
            if (slot.UID == aUID) return slot;
        }
        return null;
    }

    protected override bool CheckForNextAction()
    {
        return IsReady;
    }
}
