/*
 * Runs local character selection. SetupSlots builds one slot per numbered visual, saved players
 * are reloaded into slots in order, and each joining player gets a random free skin.
 * mSelectedSkins tracks taken skins, and PlayerSelect tells the other slots when one is taken.
 * Once every joined slot has confirmed and the first player confirms, the slot data is saved to
 * DataManager and the menu moves to level selection; GoBack saves as well. Returning from level or
 * challenge selection cancels every selection.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

using pumpkin.display;
using pumpkin.text;

using Smooth.Slinq;
using Smooth.Delegates;

public class CharacterSelectionMenu : BaseCharacterSelectionMenu
{
	private static CharacterSelectionMenu mInstance;

	private bool mBackFromLevelSelect;

	protected List<int> mSelectedSkins;

	public CharacterSelectionMenu()
	{
	}

	/// <summary>
	/// Hides the base Instance; it is set in Awake.
	/// </summary>
	public static new CharacterSelectionMenu Instance
	{
		get
		{
			return mInstance;
		}
	}

	protected override void Start()
	{
		base.Start();

		// The list is created in Start, so PlayerSelect, CheckSkinAvailable and the other skin
		// methods need Start to have run.
		mSelectedSkins = new List<int>();

		TextField lTitle = mVisual.getChildByName<TextField>("title_txt");
		lTitle.text = I2.Loc.LocalizationManager.GetTermTranslation("characterselect_title",false);
		mMenuGameStatus = EGameStatus.LOCAL_CHARACTER_SELECT;
	}

	protected virtual void Awake()
	{
		mInstance = this;
	}

	protected override void SetupSlots()
	{
		base.SetupSlots();
		// Visuals and nametags are numbered from 1; for example, the second slot uses
		// PLAYER_SLOT_PREFIX + "2" and the object "Name2".
		for( int i = 1; i <= nbrSlots; ++i )
		{
			MovieClip lSlotVisual = mVisual.getChildByName<MovieClip>(PLAYER_SLOT_PREFIX+i.ToString());
			MovieClip lShadowVisual = mVisual.getChildByName<MovieClip>(SHADOW_SLOT_PREFIX+i.ToString());
			NameTagHandler lNametag = gameObject.GetChildByName("Name" + i).GetComponent<NameTagHandler>();
			// Init runs before the handler is given to the slot, whose setter then hides it.
			lNametag.Init();
			CreateSlot( lSlotVisual, lShadowVisual, lNametag );
		}
	}

	protected virtual void CreateSlot(MovieClip aSlotVisual, MovieClip aShadowVisual, NameTagHandler aNametag)
	{
		CharacterSelectionSlot lSlot = new CharacterSelectionSlot( aSlotVisual, aShadowVisual, this );
		lSlot.NametagHandler = aNametag;
		mSlots.Add( lSlot );
	}

	public override void LoadSlotsWithData()
	{
		List<PlayingCharacterData> lList = DataManager.Instance.PlayingCharacters;

		int lSlotIndex = 0;
		foreach( PlayingCharacterData lData in lList )
		{
			// Saved player i goes into slot i, so the saved list must not be longer than mSlots.
			CharacterSelectionSlot lSlot = mSlots[lSlotIndex] as CharacterSelectionSlot;
			lSlot.SetToCharacterFromDataWithControls(lData.characterType, GetControlsFromData(lData));

			mIdleControls.Remove( lSlot.Controls);
			lSlot.isFirst = lSlotIndex == 0;

			lSlotIndex++;
		}

		mNextSlot = FindEmptySlot();
	}

	protected override BaseSelectionSlot HandlePlayerJoin(AbstractControls aControls)
	{
		CharacterSelectionSlot lSlot = base.HandlePlayerJoin(aControls) as CharacterSelectionSlot;

		// No slot is left for a ninth player; the base gives null then.
		if( lSlot != null )
			lSlot.SetToCharacterFromDataWithControls( GetUnselectedSkin(), aControls );

		return lSlot;
	}

	/// <summary>
	/// Picks a random start from 0 to 7 (Range's int maximum is exclusive) and wraps modulo 8. For
	/// example, start 5 tries 5, 6, 7, 0, 1, 2, 3, 4. It returns 0 if all eight are taken.
	/// </summary>
	protected int GetUnselectedSkin()
	{
		int lStart = UnityEngine.Random.Range(0, 8);

		for( int i = 0; i < 8; ++i )
		{
			int lAttempt = ( lStart + i ) % 8;
			if( CheckSkinAvailable( lAttempt ) )
			{
				return lAttempt;
			}
		}

		return 0;
	}

	public override void GoBack()
	{
		SavePlayers();

		base.GoBack();
	}

	protected override void OnTransitionShown()
	{
		base.OnTransitionShown();

		// `this == null` is Unity's check for a destroyed object. Clearing is skipped while a
		// level loads or after destruction.
		if( Application.isLoadingLevel || this == null )
		{
			return;
		}

		UnselectAllPlayers();
	}

	private void UnselectAllPlayers()
	{
		mSlots.Slinq().ForEach(slot => slot.Clear());
	}

	protected override void Update()
	{
		if( !mVisual.visible || Locked )
		{
			return;
		}

		// The frame that triggers NextAction skips base.Update.
		if( CheckForNextAction() )
		{
			NextAction();
			return;
		}

		base.Update();
	}

	protected virtual bool CheckForNextAction()
	{
		return IsReady && FirstPlayerConfirms;
	}

	protected virtual void NextAction()
	{
		GotoLevelSelect();
	}

	private void GotoLevelSelect()
	{
		SavePlayers();

		TransitionToNextMenu( NewLevelSelectionMenu.Instance );
	}

	protected void SavePlayers()
	{
		List<PlayingCharacterData> lPlayers = new List<PlayingCharacterData>();
		foreach( CharacterSelectionSlot lSlot in mSlots )
		{
			PlayingCharacterData lData = lSlot.SlotData;
			if( lData != null )
			{
				lPlayers.Add(lData);
			}
		}
		DataManager.Instance.SetPlayers(lPlayers);
	}

	public override void Show()
	{
		base.Show();

		if(BaseTransitioningMenu.mLastActiveMenu == NewLevelSelectionMenu.Instance || 
		   BaseTransitioningMenu.mLastActiveMenu == ChallengesMenu.Instance )
		{
			foreach( CharacterSelectionSlot lSlot in mSlots )
			{
				lSlot.CancelSelection();
			}

			mSelectedSkins.Clear();
			mBackFromLevelSelect = true;
		}

		if(nbrSlots>1)
			ControlsVisual.Instance.SetTexts("all_confirm","all_back",null,null,Vector2.zero);
	}

	/// <summary>
	/// Ready when every non-empty slot is both selected and able to unselect, and at least one slot
	/// is. Example: slot A is selected, slot B is joined but not selected and slot C is empty,
	/// which gives lUnselected 1 and so false; once B selects, the count is 0 and the result is
	/// true.
	/// </summary>
	protected bool IsReady
	{
		get
		{
			int lUnselected = 0;
			int lCanUnselect = 0;
			foreach( CharacterSelectionSlot lSlot in mSlots )
			{
				if(lSlot.IsSelected && lSlot.CanUnselect())
				{
					lCanUnselect ++;
				}

				if(!lSlot.IsSelected || !lSlot.CanUnselect())
				{
					if(!lSlot.IsEmpty)
					{
						lUnselected ++;
					}
				}
			}

			return lUnselected == 0 && lCanUnselect > 0;
		}
	}

	protected override void OnDestroy()
	{
		if( mSlots != null )
		{
			foreach( CharacterSelectionSlot lSlot in mSlots )
			{
				if( lSlot != null )
				{
					lSlot.OnDestroy();
				}
			}
		}
		
		base.OnDestroy();
	}

	public void PlayerSelect(int aSkin, CharacterSelectionSlot aSlot)
	{
		// This guard keeps duplicates out of the list, so PlayerUnselect's single Remove frees the
		// skin.
		if(!mSelectedSkins.Contains(aSkin))
		{
			mSelectedSkins.Add(aSkin);
		}

		foreach( CharacterSelectionSlot lSlot in mSlots )
		{
			if(lSlot != aSlot)
			{
				lSlot.SkinWasSelected(aSkin);
			}
		}
	}

	/// <summary>
	/// Marks the skin as taken without notifying the other slots, unlike PlayerSelect.
	/// </summary>
	public void ForceAddToSelected(int aSkin)
	{
		if(!mSelectedSkins.Contains(aSkin))
		{
			mSelectedSkins.Add(aSkin);
		}
	}

	public void PlayerUnselect(int aSkin, CharacterSelectionSlot aSlot)
	{
		mSelectedSkins.Remove(aSkin);
	}

	public bool CheckSkinAvailable(int aSkinId)
	{
		return !mSelectedSkins.Contains(aSkinId);
	}

	public bool IsBackFromLevelSelect
	{
		get
		{
			return mBackFromLevelSelect;
		}
		set
		{
			mBackFromLevelSelect = value;
		}
	}

	/// <summary>
	/// Checks controls only, so slots joined through a PlatformUser, whose controls are null, read
	/// as empty here.
	/// </summary>
	protected override bool IsEmpty
	{
		get
		{
			return !mSlots.Exists(s => s.Controls != null);
		}
	}
}
