/*
 * A character slot tied to one local player of one Steam lobby member. The local user's skin
 * choice is published as lobby member data by SkinChanged and mirrored on other clients by Update,
 * while a confirmed pick goes through the menu's validation request, locking the slot until
 * ValidateSelection or SelectionFailed unlocks it.
 */
using UnityEngine;
using Steamworks;
using pumpkin.display;

public class MultiplayerCharacterSelectionSlot : CharacterSelectionSlot 
{
	public CSteamID steamUser = CSteamID.Nil;
	/// <summary>
	/// Which of that user's local players the slot shows, counted from 0.
	/// </summary>
	public int steamUserPlayerId;
	
	public MultiplayerCharacterSelectionSlot(MovieClip aVisual, MovieClip aShadow, CharacterSelectionMenu aMenu):base(aVisual, aShadow, aMenu)
	{
		mShowNametag = true;
	}
	
	public override void Update ()
	{
		base.Update();

		// Remote slots that are neither chosen nor waiting copy the published skin each frame;
		// empty or non-numeric data is skipped.
		if (steamUser != CSteamID.Nil && steamUser != SteamUser.GetSteamID() && !mIsSelected && !mIsLocked)
		{
			string lSkin = SteamLobbyManager.Instance.GetDataForUser(steamUser, "player_" + steamUserPlayerId.ToString());

			if (string.IsNullOrEmpty(lSkin))
				return;

			int lSkinChosen;
			if (!int.TryParse(lSkin, out lSkinChosen))
				return;

			if (lSkinChosen != mCurrentSkin)
			{
				SetToCharacterFromDataWithControls(lSkinChosen, null);
			}
		}
	}

	public void DoBaseLeave()
	{
		base.Leave();
	}
	
	/// <summary>
	/// Only the lobby owner's own slot acts on leave, by cancelling selection for the whole lobby;
	/// DoBaseLeave gives the normal leave.
	/// </summary>
	public override void Leave ()
	{
		if (steamUser == SteamUser.GetSteamID() && SteamLobbyManager.Instance.IsLobbyOwner)
		{
			(mMenu as MultiplayerCharacterSelectionMenu).SendCancelNotification();
		}
	}
	
	public override void DoCancel ()
	{
		mMenu.PlayerUnselect(mCurrentSkin, this);
        mIsSelected = false;
	}
	
	/// <summary>
	/// The skin is only requested here; mIsLocked holds the slot until the response.
	/// </summary>
	protected override void Select ()
	{
		if (mJoined.CanJoin())
		{
			(mMenu as MultiplayerCharacterSelectionMenu).SendCharacterSelectionRequest(steamUser, steamUserPlayerId, mCurrentSkin);
			
			mIsLocked = true;
		}
	}

	public void SelectionFailed()
	{
		mIsLocked = false;
	}
	
	public void ValidateSelection(int aSkinId)
	{
		SetToCharacterFromDataWithControls(aSkinId, mControls);
		
		mJoined.Select();
		
		mMenu.PlayerSelect(aSkinId, this);
		
		mIsSelected = true;
		
		mIsLocked = false;
		
		mNametagHandler.Select();
	}
	
	public void SetSteamUser(CSteamID aUser, int aPlayerId)
	{
		steamUser = aUser;
		steamUserPlayerId = aPlayerId;
	}
	
	public void ClearUser()
	{
		steamUser = CSteamID.Nil;
		steamUserPlayerId = 0;
	}
	
	protected override void SkinChanged ()
	{
		if (steamUser == SteamUser.GetSteamID())
		{
			SteamLobbyManager.Instance.SetDataForMyUser("player_" + steamUserPlayerId.ToString(), mCurrentSkin.ToString());
		}
	}
}
