/*
 * Runs the front menu. Until a user signs in, it shows a "press to start" prompt and polls every
 * connected control for any button. The first press opens platform sign-in, loads that user's data
 * and scales the item wheel in. FillWithOffset places menu items into name-sorted slot transforms
 * around the current index, and ChangeItem plays an up or down animation before refilling the
 * slots. Cancel logs the user out, clears saves and scales the wheel back to the prompt. Update is
 * gated by mTweeningIn and Locked during these steps, and each global event handler is
 * unregistered when its wait ends.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using I2.Loc;
using System.Linq;

public class MainMenu : AbstractMenuWithItems
{
	private static MainMenu      mInstance;
	/// <summary>
	/// Static, so it stays false for every later MainMenu instance and only the first Start
	/// dispatches the load events.
	/// </summary>
	private static bool          mVeryFirstOpening = true;

	private Transform            mPressToStart;
	private AudioObject          mMenuMusic;
	private Animation            mAnimatedMenu;
	private List<Transform>		 mSlots;

	private MovieClipWrapper      mClipWrapper;

	private SlidingNameTag       mSlidingNameTag;
	private SlidingNameTag       mAdditionalContent;

	/// <summary>
	/// Set while a scale tween or the delayed ShowAll is pending; Update returns at once while it
	/// is true.
	/// </summary>
	private bool				 mTweeningIn;
	private bool				 mWaitingForSignIn;

	public static MainMenu Instance
	{
		get{ return mInstance; }
	}

	private void Awake()
	{
		mRichPresenceType = ERichPresenceIDs.Idle;
		mInstance = this;
	}

	public void PlayMenuMusic()
	{
		if(mMenuMusic == null)
		{
			// The null guard stops repeated calls from starting a second music track.
			mMenuMusic = AudioController.Play(ESound.MenuMusic.ToString());
		}
	}

	public void StopMenuMusic()
	{
		if(mMenuMusic != null)
		{
			mMenuMusic.Stop(0.5f);
		}
	}

	protected override void Start()
	{
		base.Start();
		PlayMenuMusic();
		
		// Must run before InitVisual and Update, because it sets mPressToStart and mAnimatedMenu.
		InitComplexMenu();

		mSlidingNameTag    = gameObject.GetChildByName("NameTag").GetComponent<SlidingNameTag>();
		mAdditionalContent = gameObject.GetChildByName("AdditionalContent").GetComponent<SlidingNameTag>();

     	Locked = false;
		ControlsVisual.Instance.Hide();

		InitVisual();

		if(mVeryFirstOpening)
		{
			GlobalEvents.Dispatch("MENU_LOADED", this);	
			GlobalEvents.Dispatch("MenuShownEvent", this);
			mVeryFirstOpening = false;
			mCurrentActiveMenu = this;
		}
		else if(ControlsManager.Instance.FirstControl != null)
		{
			mControls = new AbstractControls[]{ControlsManager.Instance.FirstControl};
		}
	}

	protected override void AdditionalStartLogic()
	{
		base.AdditionalStartLogic();
	}

	private void InitVisual()
	{
		pumpkin.display.MovieClip lMC = GetComponent<MovieClipBehaviour>().movieClip;
		mClipWrapper = new MovieClipWrapper(lMC);
		mClipWrapper.AddLabelAction("end",     OnEndReached);
		mClipWrapper.AddLabelAction("showTitle", OnShowTitle);
		
		//hack to fix effects sticking out
		mClipWrapper.Visual.gotoAndStop(1);

		// Deferred through a coroutine so that playAll runs after Start has finished.
		StartCoroutine(DelayStartAnim());
	}

	private void OnShowTitle()
	{
		AudioController.Play(ESound.LogoImpact.ToString());
	}

	public void ForceStopAnim()
	{
		StopCoroutine("DelayStartAnim");
		mClipWrapper.Visual.gotoAndStop("end");
		ForceShowMenu();
	}

	System.Collections.IEnumerator DelayStartAnim()
	{
		yield return new WaitForSeconds(0f);
		PlayAnim();
	}

	private void PlayAnim()
	{
		mClipWrapper.Visual.playAll();
	}

	private void OnEndReached()
	{
		// Removing the label action makes the stop at "end" happen only once.
		mClipWrapper.RemoveLabelAction("end");
		mClipWrapper.Visual.stop();
	}

	protected override void Update()
	{
		// While a tween runs or a sign-in prompt holds Locked, input is ignored completely.
		if(mTweeningIn || Locked)
		{
			return;
		}

		// With no signed-in first control the wheel cannot move, and the menu waits for any button
		// to start sign-in.
		if(ControlsManager.Instance.FirstControl == null)
		{
			mCanMove = false;

	     	HandleUserSignIn();
        }
        else
        {
            base.Update();

            // Wheel movement is blocked while an up or down rotation clip is playing.
            if (mAnimatedMenu.isPlaying)
            {
                mCanMove = false;
            }
        }
    }

    protected bool DLCDown()
	{
		// Returns true if any of the active controls reports RefreshLobbyPressed.
		for(int i = 0; i < mControls.Length; ++i)
		{
			if(mControls[i].RefreshLobbyPressed)
			{
				return true;
			}
		}
		return false;
	}

	protected override void DoCancel()
	{
		// Signed-in state is torn down in this order; FirstControl is cleared so that Update
		// returns to polling for sign-in.
		PlatformManager.RichPresence.SetRichPresence(mRichPresenceType);
		GameStatus.SetGameStatus(EGameStatus.SPLASH_SCREEN);
		PlatformManager.Users.LoggedOut(ControlsManager.Instance.FirstControl, true);
		PlatformManager.Storage.UnloadCurrentStorage();
		ControlsManager.Instance.FirstControl = null;
		DataManager.Instance.ClearSaves();
		DataManager.Instance.SetPlayers(null);
		FetchControls();
		TweenOutMenu();
		mWaitingForSignIn = false;
	}

	private void HandleUserSignIn()
	{
		// Prevents a second prompt while one is still open.
		if(!mWaitingForSignIn)
		{
			AbstractControls lFirstControl = FirstControlPressed();

	     	if(lFirstControl != null)
	     	{
	     		ShowSignInPopup(lFirstControl);
			}
		}
	}

	private void ShowSignInPopup(AbstractControls aControls)
	{
		// Locked keeps Update idle until one of the two sign-in events arrives.
		Locked = true;
		AudioController.Play(ESound.Select.ToString());
		// Both handlers are registered together, and whichever fires unregisters both.
		GlobalEvents.RegisterEvent("EVENT_USER_SIGNED_IN", OnMainUserLoggedIn);
		GlobalEvents.RegisterEvent("EVENT_USER_ALREADY_SIGNED_IN", OnUserAlreadySignedIn);
		PlatformManager.Users.PromptUserSignin(aControls, false);
		mWaitingForSignIn = true;
    }

    private void OnUserAlreadySignedIn(GlobalEventObject obj)
    {
		// parameters[1] is the control and parameters[0] is passed to the popup; when the popup
		// closes, OnUserAlreadySignedInPopup prompts again.
		ChainsawSingleton<PopupSpawner>.Instance.ShowPopup(EPopupTypes.USER_ALREADY_SIGNED_IN, OnUserAlreadySignedInPopup, obj.parameters[1] as AbstractControls, new object[] { obj.parameters[0] });
		GlobalEvents.UnregisterEvent("EVENT_USER_SIGNED_IN", OnMainUserLoggedIn);
		GlobalEvents.UnregisterEvent("EVENT_USER_ALREADY_SIGNED_IN", OnUserAlreadySignedIn);
	}

	private void OnUserAlreadySignedInPopup(AbstractControls aControls)
	{
		ShowSignInPopup(aControls);
	}

	private void OnMainUserLoggedIn(GlobalEventObject obj)
	{
		// parameters[0] is the signed-in user; null means no sign-in, so the menu unlocks and goes
		// back to polling.
		if(obj.parameters[0] != null)
		{
			mWaitingForSignIn = false;
			ControlsManager.Instance.FirstControl = obj.parameters[1] as AbstractControls;
			mControls = new AbstractControls[]{ControlsManager.Instance.FirstControl};

			// Registered before LoadUserData so the handler is already in place when the load
			// event is dispatched.
			GlobalEvents.RegisterEvent("GameUserDataLoadedEvent", OnStorageLoadedInfo);
			GameUserDataLoader.LoadUserData(obj.parameters[0] as PlatformUser);
		}
		else
		{
			Locked = false;
		}
		mWaitingForSignIn = false;

		// Status and presence move to the main menu even when sign-in produced no user.
		GameStatus.SetGameStatus(EGameStatus.MAIN_MENU);
		PlatformManager.RichPresence.SetRichPresence(ERichPresenceIDs.Menus);

		GlobalEvents.UnregisterEvent("EVENT_USER_SIGNED_IN", OnMainUserLoggedIn);
		GlobalEvents.UnregisterEvent("EVENT_USER_ALREADY_SIGNED_IN", OnUserAlreadySignedIn);
	}

	private void OnStorageLoadedInfo(GlobalEventObject obj)
	{
		// Set now so that Update stays idle for the 0.5 s before ShowAll starts the tween.
		mTweeningIn = true;
		Invoke("ShowAll", 0.5f);

		PlatformManager.StatsTracker.ForceUnlocks(ControlsManager.Instance.FirstControl.User);

		GlobalEvents.UnregisterEvent("GameUserDataLoadedEvent", OnStorageLoadedInfo);
	}

	private void ShowAll()
	{
		TweenInMenu();
	}

	private bool DLCMenuShowable
	{
		get
		{
			// The DLC panel is shown only to a signed-in user who lacks the DLC and has not just
			// bought it.
			return ControlsManager.Instance.FirstControl != null && !PlatformManager.Market.IsDLCUnlocked(ControlsManager.Instance.FirstControl.User, PossibleDLC.MORE_MODES_AND_KNIGHTS) && !DataManager.Instance.JustBoughtDlc;
		}
	}

	public void ForceShowMenu()
	{
		// Jumps straight to the end state of TweenInMenu: the wheel at full size and the prompt at
		// 27.5 x 20.
		mPressToStart.gameObject.SetActive(false);
		mAnimatedMenu.gameObject.SetActive(true);
		mAnimatedMenu.transform.localScale = new Vector3(1f, 1f, 1f);
		mPressToStart.transform.localScale = new Vector3(27.5f, 20f, 1f);
	}

	public void ForceHideMenu()
	{
		// Jumps straight to the end state of TweenOutMenu: the wheel at 0.3 and the prompt at 55 x
		// 40.
		mPressToStart.gameObject.SetActive(true);
		mAnimatedMenu.gameObject.SetActive(false);
		mAnimatedMenu.transform.localScale = new Vector3(0.3f, 0.3f, 1f);
		mPressToStart.transform.localScale = new Vector3(55f, 40f, 1f);
	}

	private void TweenInMenu()
	{
		mPressToStart.localScale = new Vector3(55f, 40f, 1f);
		mAnimatedMenu.transform.localScale = new Vector3(0.3f, 0.3f, 1f);
		mAnimatedMenu.gameObject.SetActive(true);
		mTweeningIn = true;
		// The wheel grows from 0.3 to 1 in 0.2 s and then calls TweenInDone on this object.
		// Meanwhile the prompt shrinks from 55 x 40 to 27.5 x 20 over HOLD_TIME_AUTO_MOVE.
		iTween.ScaleTo(mAnimatedMenu.gameObject, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.2f, "easetype", iTween.EaseType.easeOutBack,    "oncomplete", "TweenInDone", "oncompletetarget", gameObject));
		iTween.ScaleTo(mPressToStart.gameObject, iTween.Hash("scale", new Vector3(27.5f, 20f, 1f), "time", HOLD_TIME_AUTO_MOVE, "easetype", iTween.EaseType.easeOutCubic));
	}

	private void TweenInDone()
	{
		// Input returns HOLD_TIME_AUTO_MOVE seconds after the tween ends, when
		// WaitABitAfterTweenIn clears Locked and mTweeningIn.
		Invoke("WaitABitAfterTweenIn", HOLD_TIME_AUTO_MOVE);
		mPressToStart.gameObject.SetActive(false);
	}

	private void WaitABitAfterTweenIn()
	{
		mCanMove = true;
		Locked = false;
		mTweeningIn = false;
	}

	private void TweenOutMenu()
	{
		mPressToStart.gameObject.SetActive(true);
		mPressToStart.localScale = new Vector3(27.5f, 20f, 1f);
		mAnimatedMenu.transform.localScale = new Vector3(1f, 1f, 1f);
		mTweeningIn = true;
		// Reverses TweenInMenu; TweenOutDone then hides the wheel and clears mTweeningIn.
		iTween.ScaleTo(mAnimatedMenu.gameObject, iTween.Hash("scale", new Vector3(0.3f, 0.3f, 1f), "time",     HOLD_TIME_AUTO_MOVE, "easetype", iTween.EaseType.easeOutCubic, "oncomplete", "TweenOutDone", "oncompletetarget", gameObject));
		iTween.ScaleTo(mPressToStart.gameObject, iTween.Hash("scale", new Vector3(55f, 40f, 1f), "time",  0.15f, "easetype", iTween.EaseType.easeOutBack));
	}

	private void TweenOutDone()
	{
		mAnimatedMenu.gameObject.SetActive(false);
		mTweeningIn = false;
	}

	private AbstractControls FirstControlPressed()
	{
		List<AbstractControls> lList = ControlsManager.Instance.AllControls;
		// Returns the first connected control in AllControls order with any button down, or null
		// if there is none.
		for(int i = 0; i < lList.Count; ++i)
		{
			if(lList[i].IsConnected() && lList[i].AnyButtonDown)
			{
				return lList[i];
			}
		}
		return null;
	}

	public override void Show()
	{
		base.Show();
		ControlsVisual.Instance.Hide();

		// Without the DLC offer the panel is hidden at once. Otherwise DLCInstalledEvent hides it
		// later, and that handler is removed in Hide or when it fires.
		if(!DLCMenuShowable)
		{
			mAdditionalContent.ForceHide();
		}
		else
		{
			GlobalEvents.RegisterEvent("DLCInstalledEvent", OnDCLInstalled);
		}
	}

	private void OnDCLInstalled(GlobalEventObject obj)
	{
		GlobalEvents.UnregisterEvent("DLCInstalledEvent", OnDCLInstalled);
		mAdditionalContent.Hide();
	}

	public override void Hide()
	{
		base.Hide();
		GlobalEvents.UnregisterEvent("DLCInstalledEvent", OnDCLInstalled);
	}

	protected override void ChangeItem(int aMovement)
	{
		// Positive movement plays MainMenuUp2 and negative plays MainMenuDown; zero plays no clip
		// but still plays the sound and refills the slots.
		if(aMovement > 0)
		{
			mAnimatedMenu.Play("MainMenuUp2");
		}
		else if(aMovement < 0)
		{
			mAnimatedMenu.Play("MainMenuDown");
		}

		AudioController.Play(ESound.MainMenuChange.ToString());

		base.ChangeItem(aMovement);
		// Refills the slots after base.ChangeItem has updated mCurrentIndex.
		FillWithOffset(mCurrentIndex);
	}

	public override void PlayNextSound()
	{
        AudioController.Play(ESound.MainMenuChange.ToString());
	}
	
	public void Move(int aMovement)
	{
		ChangeItem(aMovement);
	}

	protected void InitComplexMenu()
	{
		mPressToStart  = gameObject.GetChildByName("PressToStart").transform;
		mAnimatedMenu  = GetComponentInChildren<Animation>();

		mSlots = new List<Transform>();
		// Every child of the animated wheel counts as a slot. Sorting by name makes the slot order
		// follow the object names.
		for(int i = 0, lLen = mAnimatedMenu.transform.childCount; i < lLen; i++)
		{
			Transform lTransform = mAnimatedMenu.transform.GetChild(i);
			mSlots.Add(lTransform);
		}
		mSlots.Sort(delegate(Transform a, Transform b) { return a.name.CompareTo(b.name); });

		mItems.ForEach(item => item.gameObject.SetActive(false));

		MapMetaData lCurrentMap = DataManager.Instance.CurrentMap;
		// A Permadeath map selects the first item and any other map selects the second, so at
		// least two items are required.
		if(lCurrentMap != null && lCurrentMap.gameMode == EGameModes.Permadeath)
		{
			SelectItem(mItems[0], false);
		}
		else
		{
			SelectItem(mItems[1], false);
		}

		FillWithOffset(mCurrentIndex);
		// The wheel stays hidden until sign-in tweens it in.
		mAnimatedMenu.gameObject.SetActive(false);
    }

	protected void FillWithOffset(int aOffset)
	{
		// Slot i receives item (i + current − versusIndex − 1), wrapped by Modulo, so the current
		// item lands in slot versusIndex + 1. Example: 5 items, versus at index 1, current 3:
		// offset 1, and slots 0, 1, 2 get items 1, 2, 3.
		aOffset -= mItems.FindIndex(item => item is MultiplayerVersusItem) + 1;

		foreach(AbstractMenuItem item in mItems) 
		{
			item.gameObject.SetActive(false);
			// Every item is detached and hidden first, so any item not placed again stays off.
			item.transform.parent = null;
		}

		for(int i = 0; i < mSlots.Count; i++) 
		{
			int lItemIndex = (i + aOffset).Modulo(mItems.Count);
			AbstractMenuItem lItem = mItems[lItemIndex];
			// Each item goes under its slot's "TextMesh" child, at the local origin and at scale
			// 1.5.
			lItem.transform.parent = mSlots[i].gameObject.GetChildByName("TextMesh").transform;
			lItem.gameObject.SetActive(true);
			lItem.transform.localPosition = Vector3.zero;
			lItem.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
		}
	}

    /// <summary>
    /// Gets the item position from the CURRENT item index;
    /// The MainMenu tries to move with the shortest rotating path; that means that you can not
    /// have a single travel movement with also a journey around the original track. This value has to
    /// stay within [-1, 0, 1] with 0 being the current index
    /// </summary>
    /// <returns>The position from the CURRENT item index</returns>
    /// <param name="aItem">Aitem</param>
    public int ItemPositionFromCurrent(AbstractMenuItem aItem)
    {
        // Worked example with current 2: the item at index 5 gives −3, and −3 / −3 = 1. The item
        // at index 0 gives 2, and 2 / −2 = −1. Differences beyond one are flipped to the wrapped
        // side.
        int indexDifference = mCurrentIndex - mItems.IndexOf(aItem);
        if(Mathf.Abs(indexDifference) > 1)
            indexDifference /= -Math.Abs(indexDifference);
        return indexDifference;
    }
}
