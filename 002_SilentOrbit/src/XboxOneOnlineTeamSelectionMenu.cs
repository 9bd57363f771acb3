/*
 * Online team selection menu built on NewTeamSelectionMenu. It fills its slots from the shared
 * player menu data and passes server-confirmed or failed team moves to the slot with a matching
 * UID. It shows a 30-second countdown measured in Bolt server time. The owner of LevelMenuData
 * stamps the countdown start on its state. Other peers take the start from that state or from a
 * MenuCountdownStartedEvent. When the countdown runs out on the server, teamless human slots go to
 * the smaller team, other human slots are re-announced on their current team, and Confirm
 * broadcasts ConsoleOnlineMenuConfirm two seconds later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bolt;
using I2.Loc;
using pumpkin.display;
using pumpkin.text;
using UdpKit;
using UnityEngine;

public class XboxOneOnlineTeamSelectionMenu : NewTeamSelectionMenu
{
    /// <summary>
    /// Seconds; the title shows this minus whole seconds elapsed, clamped at zero.
    /// </summary>
    private const int COUNTDOWN_TIME = 30;

    private static XboxOneOnlineTeamSelectionMenu mOnlineInstance;

    /// <summary>
    /// Server time at which the countdown began; zero means no countdown is running.
    /// </summary>
    protected float mCountdownStartServerTime;
    protected int mCurrentTime;

    protected TextField mTitleField;
    protected string mBaseTitle;

    /// <summary>
    /// Limits RandomizeSelections to one run per Show.
    /// </summary>
    protected bool mRandomized;

    public static XboxOneOnlineTeamSelectionMenu XboxOneInstance
    {
        get { return mOnlineInstance; }
    }

    protected override void Awake()
    {
        mOnlineInstance = this;
    }
    
    protected override void Start()
    {
        base.Start();

        // Registered for the object's lifetime and removed in OnDestroy.
        GlobalEvents.RegisterEvent("MenuCountdownStartedEvent", OnCountdownStarted);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        GlobalEvents.UnregisterEvent("MenuCountdownStartedEvent", OnCountdownStarted);
        // Show registers this one, so it is also removed here in case the menu is destroyed while
        // shown.
        GlobalEvents.UnregisterEvent("LevelDataObjectDestroyedEvent", OnLevelMenuDataDestroyed);
    }

    private void OnCountdownStarted(GlobalEventObject obj)
    {
        // parameters[0] is the start server time as a float and parameters[1] is the menu id;
        // events for other menus are ignored.
        int menu = (int)obj.parameters[1];

        if (menu != (int)EConsoleMenus.TeamSelection)
        {
            return;
        }

        mCountdownStartServerTime = (float) obj.parameters[0];
    }

    public void ConfirmMoveForUID(string aUID, int aTeamID, bool aKeepLocked)
    {
        // Unknown UIDs are ignored; otherwise the slot moves, its lock is set as asked, and its
        // PlayerMenuData records the new team.
        XboxOneOnlineTeamSelectionSlot slot = GetSlotByUID(aUID);

        if(slot != null)
        {
			slot.MoveToTeam( aTeamID);

			if ( aKeepLocked )
			{
				slot.Lock();
			}
			else
			{
				slot.Unlock();
			}

			slot.Data.ChangeTeam( aTeamID );
        }
    }

    public void MoveFailedForUID(string aUID)
    {
        XboxOneOnlineTeamSelectionSlot slot = GetSlotByUID(aUID);

        if(slot != null)
        {
            slot.MoveFailed();
        }
    }

    protected override void SetupSlots()
    {
        // Skins taken by players are removed below, leaving the rest for bots.
        mAvailableSkins = new List<int>();
        mAvailableSkins.AddRange(DataManager.Instance.UnlockedSkins);

        List<PlayerMenuData> allPlayerMenuData = PlayerMenuData.AllMenuPlayerData;

        int setupSlotCount = 0;

        // Slot i shows player i, so mSlots must have at least as many entries as there are player
        // data entries.
        for (int i = 0; i < allPlayerMenuData.Count; i++)
        {
            XboxOneOnlineTeamSelectionSlot slot = mSlots[i] as XboxOneOnlineTeamSelectionSlot;
            PlayerMenuData data = allPlayerMenuData[i];

            // Slots of players owned by other peers are not set up here, but they still get their
            // data and event registration below.
            if (!data.entity.isOwner)
            {
                //This slot has been handled by someone else
                
            }
            else
            {
                // The local player's controls come from the playing character whose characterType
                // equals the replicated skinId; the slot itself is given skinId + 1.
                PlayingCharacterData peekPlayingCharacterData = DataManager.Instance.PlayingCharacters.Find(player => player.characterType == data.state.skinId);
                AbstractControls controlsForSlot = ControlsManager.Instance.GetControlsByInstanceId(peekPlayingCharacterData.inputInstanceId);

                mSlots[i].SetupSlot(controlsForSlot, data.state.skinId + 1);
                slot.MoveToTeam(data.state.teamId);
            }
            
            // Every player slot, owned or not, gets its data and starts listening for team and
            // leave events in OnMenuShown.
            slot.SetData(data);

            mSlots[i].OnMenuShown();

            mAvailableSkins.Remove(data.state.skinId);

            setupSlotCount++;
        }

        // Bots are set up with the number of player slots already filled.
        SetupBots(setupSlotCount);
        
    }

    protected override void HandleControls()
    {
        if(Locked)
        {
            return;
        }

        // Cancel works on every peer; the checks below only gate Confirm.
        if (mFirstControls.Cancel)
        {
            DoCancel();
        }

		// Confirm input counts only on the attached owner of LevelMenuData.
		if (LevelMenuData.Instance == null || !LevelMenuData.Instance.entity.isAttachedAndOwner())
        {
            return;
        }



        bool isReady = IsReady;

        if (mFirstControls.Confirm && isReady)
        {
            Confirm();
        }
        else if(mFirstControls.Confirm && !isReady)
        {
            // If not ready, pressing Confirm only plays the disabled sound.
            AudioController.Play(ESound.SelectDisabled.ToString());
        }
    }

    protected void Confirm()
    {
        // HandleControls returns while Locked, so further input is ignored after confirming.
        Locked = true;
        
        var confirmEvnt = ConsoleOnlineMenuConfirm.Create(GlobalTargets.Everyone);
        confirmEvnt.confirmingMenu = (int)EConsoleMenus.TeamSelection;
        confirmEvnt.Send();
    }

    public override void Show()
    {
        base.Show();

        Locked = false;
        mRandomized = false;

        GlobalEvents.RegisterEvent("LevelDataObjectDestroyedEvent", OnLevelMenuDataDestroyed);

        // The header title field is looked up on each Show; ShowCountdown writes into it.
        mTitleField = gameObject.GetChildByName("Header").GetComponent<MovieClipBehaviour>().movieClip.getChildByName<TextField>("title");

        mBaseTitle = LocalizationManager.GetTermTranslation("team_selection_header", false) + "... ";

        // Starts at the full count: the translated header, "... ", then 30.
        mTitleField.text = mBaseTitle + COUNTDOWN_TIME;

        // Only the attached owner gets the confirm hint, matching HandleControls.
        if (LevelMenuData.Instance != null && LevelMenuData.Instance.entity.isAttachedAndOwner())
        {
            ControlsVisual.Instance.SetTexts("all_confirm", "all_controls_quit");
        }
        else
        {
            ControlsVisual.Instance.SetTexts(null, "all_controls_quit");
        }

        // The owner stamps the menu and server time onto replicated state; its own local start
        // time still comes from MenuCountdownStartedEvent.
        if (LevelMenuData.Instance != null && LevelMenuData.Instance.entity.isOwner)
        {
            LevelMenuData.Instance.state.lastCountdownMenu = (int)EConsoleMenus.TeamSelection;
            LevelMenuData.Instance.state.lastCountdownTime = BoltNetwork.serverTime;
        }
        else if (LevelMenuData.Instance != null && LevelMenuData.Instance.state.lastCountdownMenu == (int)EConsoleMenus.TeamSelection)
        {
            mCountdownStartServerTime = LevelMenuData.Instance.state.lastCountdownTime;
        }

        
        if (LevelMenuData.Instance != null)
        {
            LevelMenuData.Instance.ChangeCurrentMenu(EConsoleMenus.TeamSelection);
        }
    }
    

    /// <summary>
    /// When LevelMenuData goes away while Bolt still runs as server or connected client, the menu
    /// moves on to online level selection.
    /// </summary>
    private void OnLevelMenuDataDestroyed(GlobalEventObject obj)
    {
        if (!BoltNetwork.isRunning)
        {
            return;
        }
        else
        {
            if (BoltNetwork.isServer || BoltNetwork.isConnected)
            {
                TransitionToNextMenu(XboxOneOnlineLevelSelect.OnlineLevelSelectInstance);
            }

        }
    }

    protected override void DoCancel()
    {
        // Cancel always goes through the shared leave confirmation, which locks this menu.
        XboxOneOnlineMenuUtils.HandleQuitConfirmationAndFlow(this);
    }

    protected override void OnTransitionShownForGame()
    {
        // Unsubscribes first, so the handler runs once per transition.
        Transition.Instance.TransitionIdleReached -= OnTransitionShownForGame;

        PopulateTeamID();
    }

    public override void DoConfirm()
    {
        // Closes any open leave popup before the game transition starts.
        XboxOneOnlineMenuUtils.HideLeaveConfirmationPopup();
        MainMenu.Instance.StopMenuMusic();
        ShowTransitionToGame();
    }

    public override void Hide()
    {
        base.Hide();

        GlobalEvents.UnregisterEvent("LevelDataObjectDestroyedEvent", OnLevelMenuDataDestroyed);

        // Zero stops ShowCountdown until a new start time arrives.
        mCountdownStartServerTime = 0;
    }

    private XboxOneOnlineTeamSelectionSlot GetSlotByUID(string aUID)
    {
        // A null UID matches nothing; slots that are not online slots are skipped.
        if(aUID== null)
        {
            return null;
        }

        for(int i = 0; i < mSlots.Length; i++)
        {
            XboxOneOnlineTeamSelectionSlot slot = mSlots[i] as XboxOneOnlineTeamSelectionSlot;

            if(slot != null && aUID.Equals(slot.UID))
            {
                return slot;
            }
        }

        return null;
    }

    protected override void Update()
    {
        base.Update();

        ShowCountdown();
    }

    protected void ShowCountdown()
    {
        // Nothing to show without a start time or while Bolt is stopped.
        if (mCountdownStartServerTime == 0 || !BoltGameStarter.Instance.BoltRunning)
        {
            return;
        }
        
        // Whole seconds since the start; for example, a start of 100.0 and a server time of 112.7
        // give 12, shown as 18.
        int deltaTime = Mathf.FloorToInt(BoltNetwork.serverTime - mCountdownStartServerTime);

        // The text is rewritten only when the second changes.
        if(mCurrentTime != deltaTime)
        {
            int timeLeft = Mathf.Max(COUNTDOWN_TIME - deltaTime, 0);
            mTitleField.text = mBaseTitle + timeLeft;
            mCurrentTime = deltaTime;
        }

        // Only the server randomizes, once, after mCurrentTime reaches 30; clients only show 0.
        if(mCurrentTime >= COUNTDOWN_TIME && BoltNetwork.isServer && !mRandomized)
        {
            RandomizeSelections();
            mRandomized = true;
        }
    }

    private void RandomizeSelections()
    {
        // AI slots are left alone in both branches.
        for (int i = 0; i < mSlots.Length; i++)
        {
            if (mSlots[i].IsTeamLess && !mSlots[i].IsAI)
            {
                RandomizeForSlot( mSlots[i] as XboxOneOnlineTeamSelectionSlot);
            }
            else if(!mSlots[i].IsAI && !mSlots[i].IsTeamLess)
            {
                ForceConfirmForSlot(mSlots[i] as XboxOneOnlineTeamSelectionSlot);
            }
        }

        Locked = true;

        // Confirm is invoked by name after 2 seconds while the menu stays locked.
        Invoke("Confirm", 2);
    }

    private void RandomizeForSlot(XboxOneOnlineTeamSelectionSlot aSlot)
    {
        var randomTeamEvnt = RandomizeTeamNotification.Create( GlobalTargets.Everyone );
        randomTeamEvnt.uid = aSlot.UID;

        int team1NumPlayers = GetNbrMembersInTeam(1);
        int team2NumPlayers = GetNbrMembersInTeam(2);


        // Ties go to team 1; for example, 2 members in team 1 and 1 in team 2 give team 2.
        randomTeamEvnt.teamId = team1NumPlayers > team2NumPlayers ? 2 : 1;

        aSlot.CurrentTeam = randomTeamEvnt.teamId;

        randomTeamEvnt.Send();
    }

    private void ForceConfirmForSlot(XboxOneOnlineTeamSelectionSlot aSlot)
    {
        // Reuses RandomizeTeamNotification with the slot's current team, so every peer receives a
        // final assignment for that slot.
        var randomTeamEvnt = RandomizeTeamNotification.Create( GlobalTargets.Everyone );
        randomTeamEvnt.uid = aSlot.UID;
        randomTeamEvnt.teamId = aSlot.CurrentTeam;
        randomTeamEvnt.Send();
    }
}
