/*
 * Runs a character-selection screen where controllers claim numbered slots. Every controller
 * starts in an idle pool. Each frame, any idle controller pressing a button other than cancel is
 * seated in the first empty slot and removed from the pool, and the next free index is recomputed.
 * Leaving returns the controller to the pool and can log its user out. Show clears the slots and
 * then either restores them from saved playing-character data or seats the first controller. A
 * user-change prompt registers two global events, and whichever one fires removes both.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BaseCharacterSelectionMenu : BaseTransitioningMenu
{
	protected const int PLAYER_SLOT_START_INDEX = 1;
	protected const string PLAYER_SLOT_PREFIX = "player_";
	protected const string SHADOW_SLOT_PREFIX = "shadow_";

	/// <summary>
	/// Number of slots subclasses build in SetupSlots.
	/// </summary>
	public int nbrSlots = 8;

	/// <summary>
	/// Controllers not occupying any slot. It is filled from every known controller at Start,
	/// shrunk by PlayerJoin and refilled by PlayerLeave, and only these controllers are polled for
	/// joins.
	/// </summary>
	protected List<AbstractControls> mIdleControls;

	/// <summary>
	/// Index into mSlots of the first empty slot, or -1 when all are full. HandlePlayerJoin refuses
	/// joins at -1, and the index is recomputed after every join and leave.
	/// </summary>
	protected int mNextSlot;

	protected pumpkin.display.MovieClip mVisual;
	protected List<BaseSelectionSlot> mSlots;

	/// <summary>
	/// Status handed to GameStatus each time the menu is shown.
	/// </summary>
	protected EGameStatus mMenuGameStatus;

	/// <summary>
	/// The movie clip is cached before SetupSlots because subclass slot setup looks up slot visuals
	/// in it. The menu hides itself, so it stays inactive until Show.
	/// </summary>
	protected virtual void Start()
	{
		mVisual = GetComponent<MovieClipBehaviour>().movieClip;

		CreateIdleControls();

		Hide();

		// setup the slots
		SetupSlots();
	}

	/// <summary>
	/// Resets the list and the next index to 0. Overrides call this first and then append slots, so
	/// index 0 points at the first slot they add.
	/// </summary>
	protected virtual void SetupSlots()
	{
		mSlots = new List<BaseSelectionSlot>();

		mNextSlot = 0;
	}

	private void CreateIdleControls()
	{
		mIdleControls = new List<AbstractControls>();

		AbstractControls[] controls = ControlsManager.Instance.AllControls.ToArray();

		foreach(AbstractControls control in controls)
		{
			mIdleControls.Add(control);
		}
	}

	/// <summary>
	/// Slots are emptied before refilling so that occupants from a previous visit do not remain.
	/// </summary>
	public override void Show()
	{
		base.Show();

		ClearSlots();

		// Player joining from cache
		if(ShouldLoadSlotsWithData())
		{
			LoadSlotsWithData();
		}
		else
		{
			// The first controller is seated automatically only while it is idle. Its slot is
			// flagged isFirst, which FirstPlayerConfirms uses to decide whose confirm counts.
			if(mIdleControls.Contains(ControlsManager.Instance.FirstControl))
			{
				HandlePlayerJoin(ControlsManager.Instance.FirstControl).isFirst = true;
			}
		}
		

		ControlsVisual.Instance.SetTexts("all_confirm", "all_back");

		GameStatus.SetGameStatus(mMenuGameStatus);
	}

	/// <summary>
	/// True when saved playing-character data holds at least one entry; null or an empty list falls
	/// back to seating the first controller.
	/// </summary>
	protected virtual bool ShouldLoadSlotsWithData()
	{
		return DataManager.Instance.PlayingCharacters != null && DataManager.Instance.PlayingCharacters.Count > 0;
	}

	protected virtual void Update()
	{
		UpdateIdleControls();

		UpdateSlots();
	}

	/// <summary>
	/// Matches saved data against idle controllers by runtime type name and by controls data.
	/// Returns null when no idle controller matches.
	/// </summary>
	protected AbstractControls GetControlsFromData(PlayingCharacterData aData)
	{
		foreach(AbstractControls controls in mIdleControls)
		{
			if(controls.GetType().Name == aData.controlType && controls.ControlsData.Equals(aData.controlData))
			{
				return controls;
			}
		}

		return null;
	}

	protected void UpdateSlots()
	{
		foreach(BaseSelectionSlot slot in mSlots)
		{
			if(!slot.IsEmpty)
			{
				slot.Update();
			}
		}
	}

	public void PlayerLeave(BaseSelectionSlot aSlot)
	{
		PlayerLeave(aSlot, true);
	}

	/// <summary>
	/// The controller goes back to the idle pool unless it is null or already there, so it can
	/// rejoin on a later frame. The slot must already be empty for FindEmptySlot to be able to pick
	/// it again.
	/// </summary>
	public void PlayerLeave(BaseSelectionSlot aSlot, bool aDoLogout)
	{
		if(!mIdleControls.Contains(aSlot.Controls) && aSlot.Controls != null)
		{
			mIdleControls.Add(aSlot.Controls);
		}

		if(aDoLogout)
		{
			PlatformManager.Users.LoggedOut(aSlot.Controls);
		}

		mNextSlot = FindEmptySlot();
	}

	protected virtual void UpdateIdleControls()
	{
		// Iterates backwards because a join removes the controller from mIdleControls, and going
		// from the end keeps the remaining indices valid. A cancel press is excluded so that
		// backing out does not join.
		for(int i = mIdleControls.Count - 1; i >= 0; i--)
		{
			if(mIdleControls[i].AnyButtonDown && !mIdleControls[i].Cancel)
			{
				HandlePlayerJoin(mIdleControls[i]);
			}
		}
	}

	/// <summary>
	/// Returns null without seating anyone when mNextSlot is -1. A controller with no signed-in
	/// user is given a dummy user before it joins.
	/// </summary>
	protected virtual BaseSelectionSlot HandlePlayerJoin(AbstractControls aControls)
	{
		// if no slot open, return
		if(mNextSlot == -1)
		{
			return null;
		}

		// get a dummy user if nobody is signed in
		if(aControls.User == null)
		{
			PlatformManager.Users.GetDummyUser(aControls);
		}

		BaseSelectionSlot slot = PlayerJoin(aControls);

		return slot;
	}

	/// <summary>
	/// parameters[1] holds the controls, and parameters[0] is passed on to the popup. When the
	/// popup closes, OnPopupHidden retries the join for the same controls.
	/// </summary>
	protected virtual void OnUserAlreadySignedIn(GlobalEventObject obj)
	{
		ChainsawSingleton<PopupSpawner>.Instance.ShowPopup(EPopupTypes.USER_ALREADY_SIGNED_IN, OnPopupHidden, obj.parameters[1] as AbstractControls, new object[]{obj.parameters[0]});

		NoUserSignedIn(obj.parameters[1] as AbstractControls);

		GlobalEvents.UnregisterEvent("EVENT_USER_SIGNED_IN", OnUserSignedIn);
		GlobalEvents.UnregisterEvent("EVENT_USER_ALREADY_SIGNED_IN", OnUserAlreadySignedIn);
	}
	
	private void OnPopupHidden(AbstractControls aControls)
	{
		HandlePlayerJoin(aControls);
	}

	/// <summary>
	/// The first controller cannot switch user. Other controllers register for both sign-in result
	/// events before the prompt opens, so the answer can be received.
	/// </summary>
	public virtual void ChangeUser(AbstractControls aControls)
	{
		if(ControlsManager.Instance.FirstControl == aControls)
		{
			ChainsawSingleton<PopupSpawner>.Instance.ShowPopup(EPopupTypes.MAIN_USER_SIGNOUT_IMPOSSIBLE);

			return;
		}

		GlobalEvents.RegisterEvent("EVENT_USER_SIGNED_IN", OnUserSignedIn);
		GlobalEvents.RegisterEvent("EVENT_USER_ALREADY_SIGNED_IN", OnUserAlreadySignedIn);

		PlatformManager.Users.PromptUserSignin(aControls, true);
	}

	public virtual void LoadSlotsWithData()
	{
	}

	/// <summary>
	/// Both events are unregistered first so that only one handler runs per prompt. A null
	/// parameters[0] means nobody signed in. Otherwise the slot holding these controls gets the new
	/// nametag, and nothing happens if no slot holds them.
	/// </summary>
	private void OnUserSignedIn(GlobalEventObject aEvent)
	{
		GlobalEvents.UnregisterEvent("EVENT_USER_SIGNED_IN", OnUserSignedIn);
		GlobalEvents.UnregisterEvent("EVENT_USER_ALREADY_SIGNED_IN", OnUserAlreadySignedIn);

		if(aEvent.parameters[0] == null)
		{
			NoUserSignedIn(aEvent.parameters[1] as AbstractControls);
			return;
		}

		AbstractControls controls = aEvent.parameters[1] as AbstractControls;

		BaseSelectionSlot targetSlot = null;

		for(int i = 0; i < mSlots.Count; i++)
		{
			if(mSlots[i].Controls == controls)
			{
				targetSlot = mSlots[i];

				break;
			}
		}

		if(targetSlot != null)
		{
			targetSlot.SetNametag(controls.User);
		}
	}

	protected virtual void NoUserSignedIn(AbstractControls aControls)
	{
	}

	/// <summary>
	/// Seats the controls in mSlots[mNextSlot], so mNextSlot must not be -1; HandlePlayerJoin
	/// checks this.
	/// </summary>
	protected virtual BaseSelectionSlot PlayerJoin(AbstractControls aControls)
	{
		BaseSelectionSlot slot = mSlots[mNextSlot];

		slot.Join(aControls);

		mIdleControls.Remove(aControls);

		mNextSlot = FindEmptySlot();

		return slot;
	}

	public bool IsSlotEmpty()
	{
		for(int i = 0; i < mSlots.Count; i++)
		{
			BaseSelectionSlot slot = mSlots[i];

			if(slot.IsEmpty)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Returns the lowest empty index, so empty slots at 2 and 5 give 2. Returns -1 when all slots
	/// are full or the list is empty.
	/// </summary>
	protected int FindEmptySlot()
	{
		for(int i = 0; i < mSlots.Count; i++)
		{
			BaseSelectionSlot slot = mSlots[i];

			if(slot.IsEmpty)
			{
				return i;
			}
		}

		return -1;
	}

	protected void ClearSlots()
	{
		for(int i = 0; i < mSlots.Count; i++)
		{
			mSlots[i].Clear();
		}
	}

	public virtual void GoBack()
	{
		TransitionToNextMenu(MainMenu.Instance);
	}

	/// <summary>
	/// The base menu never reports itself as empty; BasePlayerJoinMenu overrides this by counting
	/// seated players.
	/// </summary>
	protected virtual bool IsEmpty
	{
		get
		{
			return false;
		}
	}

	/// <summary>
	/// Returns the Confirm state of the isFirst slot that still has controls, or false when no such
	/// slot exists.
	/// </summary>
	protected virtual bool FirstPlayerConfirms
	{
		get
		{
			for(int i = 0; i < mSlots.Count; i++)
			{
				if(mSlots[i].Controls != null && mSlots[i].isFirst)
				{
					return mSlots[i].Controls.Confirm;
				}
			}

			return false;
		}
	}
}
