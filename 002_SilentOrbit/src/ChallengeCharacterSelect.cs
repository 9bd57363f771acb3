/*
 * Runs character select for challenges. Only the first saved player is restored, into the first
 * slot, and switching users does nothing. Confirming saves every filled slot, logs out all users
 * except the first control's user and moves to the challenges menu.
 */
using UnityEngine;
using System.Collections.Generic;

using pumpkin.text;

public class ChallengeCharacterSelect : CharacterSelectionMenu
{
	private static ChallengeCharacterSelect mChallengeInstance;

	public ChallengeCharacterSelect()
	{
	}

	public static ChallengeCharacterSelect ChallengeInstance
	{
		get
		{
			return mChallengeInstance;
		}
	}

	protected override void Awake()
	{
		// The base Awake is not called, so CharacterSelectionMenu.Instance is not set to this
		// object; only ChallengeInstance is.
		mChallengeInstance = this;
	}

	protected override void Start()
	{
		base.Start();

		TextField lTitle = mVisual.getChildByName<TextField>("title_txt");
		// Overwrites the title that base.Start set.
		lTitle.text = I2.Loc.LocalizationManager.GetTermTranslation("challenges_characterselecttitle",false);

		mMenuGameStatus = EGameStatus.LOCAL_CHARACTER_SELECT;
	}

	public override void ChangeUser(AbstractControls aControls)
	{
	}

	public override void LoadSlotsWithData()
	{
		List<PlayingCharacterData> lList = DataManager.Instance.PlayingCharacters;

		// Expects at least one saved player; on an empty list this index throws.
		PlayingCharacterData lFirst = lList[0];
		CharacterSelectionSlot lSlot = mSlots[0] as CharacterSelectionSlot;
		lSlot.SetToCharacterFromDataWithControls(lFirst.characterType, GetControlsFromData(lFirst));

		mIdleControls.Remove( lSlot.Controls);
		lSlot.isFirst = true;

		// Stores -1 here, where the base menu stores FindEmptySlot().
		mNextSlot = -1;
	}

	protected override void NextAction()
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
		PlatformManager.Users.LogOutAllOtherUsers(ControlsManager.Instance.FirstControl.User);
		TransitionToNextMenu( ChallengesMenu.Instance );
	}
}
