/*
 * Lists available Steam lobbies in a fixed set of menu rows that scroll over a longer list, and
 * lets the first local player refresh, create or join one. mEntries holds the fetched list, mItems
 * the visible rows, and mCurrentOffsetShown the index of the entry shown in the first row;
 * OffsetAllItems copies that window of entries into the rows. Lists are requested through
 * SteamLobbyManager on Show and then every 10 seconds, with mEntries set to null while a request
 * is pending. Creating or joining starts a transition to the lobby level select menu that
 * completes only once OnLobbyJoined sets mLobbyJoined, and a 7 second coroutine cancels it
 * otherwise.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Steamworks;
using I2.Loc;
using Smooth.Pools;
using Smooth.Slinq;

public class LobbySelectionMenu : AbstractMenuWithItems
{
	/// <summary>
	/// Set in Awake so other menus can reach this one through Instance.
	/// </summary>
	private static LobbySelectionMenu mInstance;
	public static LobbySelectionMenu Instance {
		get { return mInstance; }
	}

	/// <summary>
	/// Index in mEntries of the entry shown in row 0; OffsetAllItems keeps it between 0 and
	/// mEntries.Count minus the row count.
	/// </summary>
	int mCurrentOffsetShown;

	/// <summary>
	/// Null while a lobby list request is pending; WaitForLobbiesRequest polls it for that.
	/// </summary>
	List<LobbyEntryData> mEntries; 

	VerticalMenuArrows mUpArrow;
	tk2dSprite mUpArrowSprite;

	VerticalMenuArrows mDownArrow;
	tk2dSprite mDownArrowSprite;

	SimpleSlider mSlider;

	/// <summary>
	/// True from Show until the first list arrives, so only the first list calls
	/// TransitionToThisMenu and only a first-load timeout leaves the menu.
	/// </summary>
	bool mFirstLoading;
	/// <summary>
	/// Read by TransitionCondition; the transition to the lobby menu completes once this turns
	/// true.
	/// </summary>
	bool mLobbyJoined;

	/// <summary>
	/// Lobby chosen in JoinLobby, kept so the data callback can ignore answers about other lobbies.
	/// </summary>
	LobbyEntryData mDataToUpdate;

	void Awake()
	{
		mInstance = this;
		mCanHoldVertMove = true;
	}

	protected override void Start ()
	{
		mUpArrow = gameObject.GetChildByName("Up").GetComponentInChildren<VerticalMenuArrows>();
		mUpArrowSprite = mUpArrow.GetComponent<tk2dSprite>();

		mDownArrow = gameObject.GetChildByName("Down").GetComponentInChildren<VerticalMenuArrows>();
		mDownArrowSprite = mDownArrow.GetComponent<tk2dSprite>();

		mSlider = GetComponentInChildren<SimpleSlider>();

		// base.Start runs after the arrows and slider are found, and the menu stays hidden until a
		// lobby list has been received.
		base.Start();
		
		Hide();
	}	
	
	/// <summary>
	/// Moving past the top or bottom row scrolls the window instead of wrapping; elsewhere the
	/// selection wraps round the rows and skips unselectable ones.
	/// </summary>
	protected override void ChangeItem (int aMovement)
	{
		if (!AnySelectable())
			return;

		if (aMovement < 0 && mCurrentIndex == 0) 
		{
			// At the top row an up move scrolls back one entry when possible; the arrow still
			// animates and the slider updates even when nothing moved.
			if (mCurrentOffsetShown > 0) 
			{
				OffsetAllItems(-1);
				
				PlayNextSound();
			}
			mUpArrow.PlayAnimation();
			HandleArrows();
			SetSliderPos();
			return;
		}
		else if (aMovement > 0 && mCurrentIndex == mItems.Count - 1) 
		{
			// OffsetAllItems clamps the new offset to mEntries.Count minus the row count, so with
			// 20 entries and 5 rows the offset stops at 15 and the last row shows entry 19.
			if (mCurrentOffsetShown < mEntries.Count) 
			{
				OffsetAllItems(1);
				
				PlayNextSound();
			}
			mDownArrow.PlayAnimation();
			HandleArrows();
			SetSliderPos();
			return;
		}
		
		// Modulo wraps round the rows: with 5 rows, moving down from row 3 when row 4 is
		// unselectable gives row 0. The loop ends because AnySelectable found at least one
		// selectable row.
		int lNextIndex = MathHelper.Modulo(mCurrentIndex + aMovement, mItems.Count);
		
		while(!mItems[lNextIndex].IsSelectable)
		{
			lNextIndex = MathHelper.Modulo(lNextIndex + aMovement, mItems.Count);
		}
		
		if (aMovement < 0)
		{
			mUpArrow.PlayAnimation();
	
		} else {
			
			mDownArrow.PlayAnimation();
		}

		Debug.Log("[JS] LobbySelectionMenu - ChangeItem - mCurrentIndex = " + mCurrentIndex + " mCurrentOffsetShown = " + mCurrentOffsetShown);
		
		SelectItem(mItems[lNextIndex]);
	}
	

	void SetSliderPos() 
	{
		// The position is the absolute entry index over the count: row 2 at offset 10 with 20
		// entries gives 12 / 20 = 0.6; an empty list gives 0.
		float lVal = mEntries.Count == 0 ? 0 : (mCurrentIndex + mCurrentOffsetShown) / (float)mEntries.Count;
		
		mSlider.SetPercent(lVal);
	}

	/// <summary>
	/// Also runs from base menu code and from SetupLobbyEntries, so the slider is moved only once
	/// it and the list exist.
	/// </summary>
	public override void SelectItem (AbstractMenuItem aMenuItem, bool aPlaySound)
	{
		base.SelectItem(aMenuItem, aPlaySound);

		HandleArrows();

		if (mSlider != null && mEntries != null) 
		{
			SetSliderPos();
		}
	}

	void HandleArrows() 
	{
		// Up is lit when anything lies above the selected entry, down when the selected row is not
		// the last or more entries lie past the window; both stay gray with fewer than two
		// entries.
		bool lHasLeftItems = mCurrentIndex > 0 || mCurrentOffsetShown > 0;
		bool lHasRightItems = mCurrentIndex < mItems.Count - 1 || mCurrentOffsetShown + mItems.Count < mEntries.Count;
		
		lHasLeftItems = lHasLeftItems && mEntries != null && mEntries.Count > 1;
		lHasRightItems = lHasRightItems && mEntries != null && mEntries.Count > 1;
		
		mUpArrowSprite.color = lHasLeftItems ? Color.white : Color.gray;
		mDownArrowSprite.color = lHasRightItems ? Color.white : Color.gray;
	}

	protected bool AnySelectable()
	{
		for (int i = 0; i<mItems.Count; i++)
		{
			if (mItems [i].IsSelectable) 
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Runs when a new list arrives: the window goes back to the first entry and row 0 is selected
	/// without a sound.
	/// </summary>
	protected void SetupLobbyEntries()
	{
		mCurrentOffsetShown = 0;
		
		OffsetAllItems (0);

		SelectItem(mItems[0], false);
	}
	
	/// <summary>
	/// Callers pass -1, 0 or +1; 0 only refills the rows. Rows past the end of the list are hidden
	/// and given null data.
	/// </summary>
	protected void OffsetAllItems(int aOffsetDirection)
	{
		mCurrentOffsetShown += aOffsetDirection;

		if (aOffsetDirection > 0)
		{
			mCurrentOffsetShown = Mathf.Min(mCurrentOffsetShown, mEntries.Count - mItems.Count);
		}
		else
		{
			mCurrentOffsetShown = Mathf.Max(mCurrentOffsetShown, 0);
		}
		
		for (int i = 0; i<mItems.Count; i++)
		{
			int index = i + mCurrentOffsetShown;
			
			if (index < mEntries.Count) 
			{
				(mItems[i] as LobbyEntryItem).SetVisible(true);
				(mItems[i] as LobbyEntryItem).SetLobbyData(mEntries[index]);
			}
			else
			{
				(mItems[i] as LobbyEntryItem).SetVisible(false);
				(mItems[i] as LobbyEntryItem).SetLobbyData(null);
			}
		}
	}

    protected override void Update()
    {
        if (Locked)
            return;

        base.Update();

        // Only the controls set in Show are read; when both buttons go down on the same frame,
        // creating wins.
        bool lNewLobbyPressed = mControls.Slinq().Any(control => control.NewLobbyPressed);
        bool lRefreshPressed = mControls.Slinq().Any(control => control.RefreshLobbyPressed);

        if (lNewLobbyPressed)
        {
            CreateNewLobby();
        }
        else if (lRefreshPressed)
        {
            RefreshLobbies();
        }
    }

    /// <summary>
    /// A lobby is joinable only when no game runs there and its players plus the local players fit
    /// in 8, e.g. 6 + 2 passes and 6 + 3 does not. The listed data may be old, so fresh data is
    /// requested and checked again in OnJoiningLobbyDataReceived.
    /// </summary>
    public void JoinLobby(LobbyEntryData aLobbyData)
    {
        mDataToUpdate = aLobbyData;

        if (!aLobbyData.currentlyPlaying && aLobbyData.numberPlayers + DataManager.Instance.PlayingCharacters.Count <= 8)
        {
            DoLobbyOperation();

            // Stopped so a periodic GetLobbies cannot replace mEntries during the join; the
            // failure path restarts it.
            StopCoroutine("RefreshPeriodic");
            SteamLobbyManager.Instance.OnLobbyDataReceived += OnJoiningLobbyDataReceived;
            SteamLobbyManager.Instance.RequestLobbyData(aLobbyData.lobbyId);

            Locked = true;
        }
        else
        {
            Locked = false;
        }
    }

    /// <summary>
    /// Data for other lobbies is ignored and the handler stays subscribed until the chosen lobby
    /// answers or WaitForFailure removes it.
    /// </summary>
    void OnJoiningLobbyDataReceived(LobbyEntryData obj)
    {
        if (obj.lobbyId != mDataToUpdate.lobbyId)
            return;

        SteamLobbyManager.Instance.OnLobbyDataReceived -= OnJoiningLobbyDataReceived;

        if (!obj.currentlyPlaying && obj.numberPlayers + DataManager.Instance.PlayingCharacters.Count <= 8)
        {
            SteamLobbyManager.Instance.OnLobbyJoinFailure += OnLobbyJoinFailure;
            SteamLobbyManager.Instance.JoinLobby(obj.lobbyId);
        }
        else
        {
            Locked = false;
            OnLobbyJoinFailure();
        }
    }

	/// <summary>
	/// Drops both outcome handlers and stops the 7 second timeout, then returns to the list once
	/// the running transition has settled.
	/// </summary>
	void OnLobbyJoinFailure ()
	{
		SteamLobbyManager.Instance.OnLobbyJoinFailure -= OnLobbyJoinFailure;
		SteamLobbyManager.Instance.OnLobbyJoinedEvent -= OnLobbyJoined;

		StopCoroutine ("WaitForFailure");

		StartCoroutine(WaitForTransitionShown());
	}

	IEnumerator WaitForTransitionShown() 
	{
		// Polls every 0.2 s until the transition started by DoLobbyOperation is idle, then
		// requests a fresh list, waits 0.6 s, cancels the conditional transition and restarts the
		// periodic refresh.
		while (!Transition.Instance.ReachedIdle)
		{
			yield return new WaitForSeconds(0.2f);
		}

		GetLobbies ();

		yield return new WaitForSeconds (0.6f);

		CancelTransitionWithCondition();

		StartCoroutine ("RefreshPeriodic");
	}

	private void CreateNewLobby()
	{
		DoLobbyOperation();

		SteamLobbyManager.Instance.CreateLobby(ELobbyType.k_ELobbyTypePublic);
	}

	/// <summary>
	/// Shared by create and join: resets the joined flag, starts the 7 s timeout, attaches the
	/// joined handler and starts the conditional transition, all before the caller makes its lobby
	/// call.
	/// </summary>
	private void DoLobbyOperation()
	{
		mLobbyJoined = false;
		
		StartCoroutine("WaitForFailure");
		
		SteamLobbyManager.Instance.OnLobbyJoinedEvent += OnLobbyJoined;
		
		ShowLobbyMenu();
	}
	
	private void ShowLobbyMenu()
	{
		Debug.Log("SHOW LOBBY");
		
		TransitionToNextMenuWithCondition(LobbyLevelSelectMenu.LobbyInstance, TransitionCondition);
	}
	
	bool TransitionCondition()
	{
		return mLobbyJoined;
	}

	/// <summary>
	/// Started by name so StopCoroutine("WaitForFailure") can end it; after 7 s without a join it
	/// removes all three lobby handlers and cancels the transition.
	/// </summary>
	private IEnumerator WaitForFailure()
	{
		yield return new WaitForSeconds(7);

		SteamLobbyManager.Instance.OnLobbyJoinedEvent -= OnLobbyJoined;
		SteamLobbyManager.Instance.OnLobbyJoinFailure -= OnLobbyJoinFailure;
		SteamLobbyManager.Instance.OnLobbyDataReceived -= OnJoiningLobbyDataReceived;

		CancelTransitionWithCondition();
	}

	/// <summary>
	/// Sets mLobbyJoined, which TransitionCondition reports, and stops the timeout.
	/// </summary>
	void OnLobbyJoined ()
	{
		SteamLobbyManager.Instance.OnLobbyJoinedEvent -= OnLobbyJoined;
		SteamLobbyManager.Instance.OnLobbyJoinFailure -= OnLobbyJoinFailure;

		mLobbyJoined = true;
		
		Debug.Log("LOBBY JOINED!");
		
		StopCoroutine("WaitForFailure");
	}
	
	protected override void DoCancel ()
	{
		TransitionToNextMenu(PlayerJoinMultiMenu.Instance);
	}

	private void RefreshLobbies()
	{
		Debug.Log("Refreshing lobbies");

		GetLobbies();

		mLocked = true;
	}

	public override void Show ()
	{
		gameObject.SetActive(true);

		mFirstLoading = true;
		
		mLobbyJoined = false;

		ControlsVisual.Instance.SetTexts("lobby_select_join", "lobby_select_back", "lobby_select_refresh", "lobby_select_create", Vector2.zero, Vector2.zero);

		SteamLobbyManager.Instance.OnLobbyListReceived += OnLobbiesReceived;

		// Only the first playing character's controls drive this menu.
		mControls = new AbstractControls[1]{ ControlsManager.Instance.GetControlsByInstanceId(DataManager.Instance.PlayingCharacters[0].inputInstanceId) };

		// RefreshPeriodic requests a list at once, and the first list arriving while mFirstLoading
		// is set brings the menu on screen.
		StartCoroutine ("RefreshPeriodic");
	}

	/// <summary>
	/// Runs until stopped by name in Hide, JoinLobby or the restart paths; StopCoroutine with a
	/// string only stops coroutines started with that string, hence the string starts.
	/// </summary>
	IEnumerator RefreshPeriodic()
	{
		while(true)
		{
			GetLobbies ();
			
			yield return new WaitForSeconds (10f);
		}
	}

	public override void Hide ()
	{
		base.Hide ();

		StopCoroutine ("RefreshPeriodic");

		SteamLobbyManager.Instance.OnLobbyListReceived -= OnLobbiesReceived;
	}

	/// <summary>
	/// Locks input and sets mEntries to null until OnLobbiesReceived; WaitForLobbiesRequest watches
	/// for that null to end.
	/// </summary>
	private void GetLobbies()
	{
		StartCoroutine("WaitForLobbiesRequest");
		
		mLocked = true;
		
		mEntries = null;

		SteamLobbyManager.Instance.RequestAvailableLobbies ();
	}

	/// <summary>
	/// The rows are filled and row 0 selected before the menu is shown on first load, then the
	/// arrows, lock and slider are updated for the new list.
	/// </summary>
	private void OnLobbiesReceived(List<LobbyEntryData> aLobbies)
	{
		mEntries = aLobbies;
		
		
		Debug.Log("NUMBER OF LOBBIES ACTIVE = " + mEntries.Count);
		
		StopCoroutine ("WaitForLobbiesRequest");
		
		SetupLobbyEntries();
		
		
		if (mFirstLoading)
		{
			TransitionToThisMenu();
		}
		
		HandleArrows();
		
		mFirstLoading = false;
		
		mLocked = false;

		SetSliderPos();
	}

	/// <summary>
	/// Builds 20 entries named Test0 to Test19; the int form of Random.Range excludes its upper
	/// bound, so player counts run from 0 to 7.
	/// </summary>
	List<LobbyEntryData> CreateDummyEntries()
	{
		List<LobbyEntryData> entries = new List<LobbyEntryData>();
		
		for (int i = 0; i<20; i++)
		{
			LobbyEntryData data = new LobbyEntryData();
			data.hostName = "Test" + i; 
			data.numberPlayers = Random.Range(0, 8);
			
			entries.Add(data);
		}
		return entries;
	}
	
	/// <summary>
	/// Checks every 0.3 s; the sum passes 10 after 34 checks, about 10.2 s. A timeout on first load
	/// returns to the player join menu, while on later refreshes the coroutine just ends.
	/// </summary>
	private IEnumerator WaitForLobbiesRequest()
	{
		float time = 0;
		
		while (mEntries == null)
		{
			yield return new WaitForSeconds(0.3f);
			
			time += 0.3f;
			
			if (time > 10)
			{
				if (mFirstLoading)
				{
					TransitionToNextMenu(PlayerJoinMultiMenu.Instance);
				}
				
				yield break;
				
			}
		}
	}
}
