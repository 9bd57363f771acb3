/*
 * A team-selection slot for online Steam lobbies. It sends the local player's moves to the lobby
 * owner instead of moving at once, and shows other users' moves by polling lobby member data.
 * DoMove sends the request and locks input until the menu calls StopWaiting.
 */
using UnityEngine;
using Steamworks;

public class SteamNewTeamSelectionSlot : NewTeamSelectionSlot
{
	protected bool	mWaitingForServer;
	
	protected override void Update()
	{
		base.Update();

		// Runs only for slots that belong to another Steam user; the local slot moves through the
		// request and response path instead.
		if ((mUser != null) && (mUser.user.Equals(SteamUser.GetSteamID()) == false))
		{
			SteamPlatformUser	lUser = mUser as SteamPlatformUser;
			string				lData = SteamLobbyManager.Instance.GetDataForUser(lUser.SteamID, "team__" + lUser.PlayerIndex);
			// Missing or non-numeric team data leaves the slot where it is.
			if (string.IsNullOrEmpty(lData))
			{
				return;
			}

			int		lTeam;
			if (int.TryParse(lData, out lTeam) == false)
			{
				return;
			}

			if (lTeam != mCurrentTeam)
			{
				MoveToTeam(lTeam);
			}
		}
	}

	////////////////////////////////////////////////////////////////////////////////////////////
	// MOVEMENT EVENTS

	protected override void DoMove(int aTeam)
	{
		// No local move happens here; the slot waits until the owner's answer reaches the menu's
		// ForceChangeTeam.
		mWaitingForServer = true;
		SteamUserCharacterInfo	lCharacterInfo = SlotInfo;
		lCharacterInfo.teamId = aTeam;
		// The request carries the target team and a success flag of false from SlotInfo.
		SteamNewTeamSelectionMenu.SteamInstance.RequestTeamChange(lCharacterInfo);
	}
	
	protected override bool ShouldLockUpdate
	{
		get
		{
			return (base.ShouldLockUpdate || mWaitingForServer);
		}
	}

	////////////////////////////////////////////////////////////////////////////////////////////
	// UTILS

	public void StopWaiting()
	{
		mWaitingForServer = false;
	}

	public void CharacterHasLeft()
	{
		// The slot goes back to the center, then becomes a bot with the same skin.
		MoveToTeam(0);
		mUser = null;
		SetupBotSlot(mSkinId);
	}

	////////////////////////////////////////////////////////////////////////////////////////////
	// GETTERS

	public override bool HandledByMe
	{
		get
		{
			if (User == null)
			{
				return false;
			}
			CSteamID	lId = (User as SteamPlatformUser).SteamID;
			// True only when the slot has local controls and belongs to the local Steam account.
			return base.HandledByMe && (lId == SteamUser.GetSteamID());
		}
	}

	public SteamUserCharacterInfo SlotInfo
	{
		get
		{
			SteamPlatformUser	lUser = User as SteamPlatformUser;
			return new SteamUserCharacterInfo(lUser.SteamID, lUser.PlayerIndex, mSkinId, mCurrentTeam, false);
		}
	}
}
