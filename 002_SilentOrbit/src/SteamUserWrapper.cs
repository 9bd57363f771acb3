/*
 * Tracks local Steam users. Every user shares the local SteamID, so each sign-in or dummy user
 * gets the lowest player index not yet taken. Sign-in adds the user to the list and raises
 * EVENT_USER_SIGNED_IN; LoggedOut removes the user from the list and clears the controls' user.
 */
using System.Collections.Generic;
using Steamworks;

public class SteamUserWrapper : AbstractPlatformUserWrapper
{
	protected List<SteamPlatformUser> mUsers;

	public SteamUserWrapper()
	{
	}

	protected override void Init()
	{
		base.Init();
		mUsers = new List<SteamPlatformUser>();
	}

	protected override void OnControllerConnect(GlobalEventObject aEvent)
	{
	}

	protected override void OnControllerDisconnect(GlobalEventObject aEvent)
	{
	}

	public override void PromptUserSignin(AbstractControls aPromptingControl, bool aAcceptGuests)
	{
		base.PromptUserSignin(aPromptingControl, aAcceptGuests);
		SteamPlatformUser steamPlatformUser = new SteamPlatformUser(SteamUser.GetSteamID(), GetNextUserIndex());
		aPromptingControl.SetUser(steamPlatformUser);
		mUsers.Add(steamPlatformUser);
		GlobalEvents.Dispatch("EVENT_USER_SIGNED_IN", new object[2] { steamPlatformUser, aPromptingControl });
	}

	public override PlatformUser GetDummyUser(AbstractControls aControls)
	{
		// The index is chosen while any previous user is still listed, so that user's index is not
		// reused here; the dummy is not added to mUsers, so its own index can be handed out again.
		PlatformUser platformUser = new SteamPlatformUser(SteamUser.GetSteamID(), GetNextUserIndex());
		if (aControls.User != null && !(aControls.User is NullPlatformUser))
		{
			LoggedOut(aControls);
		}
		aControls.SetUser(platformUser);
		return platformUser;
	}

	/// <summary>
	/// Scans upward from 0: with indexes 0 and 2 in use it returns 1, and with no users it returns
	/// 0.
	/// </summary>
	protected int GetNextUserIndex()
	{
		int index = 0;
		bool inUse = true;
		while (inUse)
		{
			inUse = false;
			for (int i = 0; i < mUsers.Count; i++)
			{
				if (mUsers[i].PlayerIndex == index)
				{
					inUse = true;
					break;
				}
			}
			if (inUse)
			{
				index++;
			}
		}
		return index;
	}

	public override void LoggedOut(AbstractControls aControls, bool aRollbackUnlocks)
	{
		base.LoggedOut(aControls, aRollbackUnlocks);
		SteamPlatformUser aUser = aControls.User as SteamPlatformUser;
		// List.Remove relies on SteamPlatformUser.Equals, which matches id, index and UID.
		mUsers.Remove(aUser);
		aControls.SetUser(null);
	}

	public override void AfterInit()
	{
	}

	public override bool HasAnyoneLoggedOut()
	{
		return false;
	}
}
