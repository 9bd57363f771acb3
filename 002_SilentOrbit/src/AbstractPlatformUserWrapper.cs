/*
 * Tracks the signed-in platform users and which controls each is bound to, keyed by the user's Id
 * cast to int. Init subscribes to controller connect and disconnect events, and Destroy
 * unsubscribes. ForceSignin logs out the control's previous real user, records the new user and
 * can make the control the first control. The LoggedOut overloads unbind a user, optionally
 * rolling back stats and unlocks. NullPlatformUser placeholders are bound to controls but never
 * added to the tracked list or map.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Smooth.Slinq;
using Smooth.Delegates;

public abstract class AbstractPlatformUserWrapper : AbstractPlatformLogic
{
	protected AbstractControls	mPromptingControls	= null;
	
	protected List<PlatformUser>	mLoggedInUsers		= null;
	
	protected Dictionary<int, AbstractControls>	mIdToControls	= null;
	
	
	protected AbstractPlatformUserWrapper()
	:base()
	{
	}
	
	/// <summary>
	/// Events are registered before the collections are created; this runs from the base
	/// constructor.
	/// </summary>
	protected override void Init()
	{
		RegisterEvents();
		mLoggedInUsers	= new List<PlatformUser>();
		
		mIdToControls	= new Dictionary<int, AbstractControls>();
	}
	
	public abstract void AfterInit();
	
	protected virtual void RegisterEvents()
	{
		GlobalEvents.RegisterEvent("controller_disconnected", OnControllerDisconnect);
		GlobalEvents.RegisterEvent("controller_connected", OnControllerConnect);
	}
	
	public override void Destroy()
	{
		UnregisterEvents();
	}
	
	protected virtual void UnregisterEvents()
	{
		GlobalEvents.UnregisterEvent("controller_disconnected", OnControllerDisconnect);
		GlobalEvents.UnregisterEvent("controller_connected", OnControllerConnect);
	}
	
	/// <summary>
	/// The previous real user's unlocks are rolled back only when this control was the first
	/// control. Dictionary.Add throws if the new user's Id is already mapped to controls.
	/// </summary>
	public virtual void ForceSignin(AbstractControls aControls, PlatformUser aUser)
	{
		//Logout the previous user.
		if(aControls.User != null && !(aControls.User is NullPlatformUser))
		{
			LoggedOut(aControls,aControls == ControlsManager.Instance.FirstControl);
		}

		mLoggedInUsers.Add(aUser);

		// A control becomes the first control only when none is set, and only then is the change
		// event dispatched.
		if(ControlsManager.Instance.FirstControl == null)
		{
			ControlsManager.Instance.FirstControl = aControls;
			GlobalEvents.Dispatch("EVENT_FIRST_USER_CHANGED");
		}


		
		aControls.SetUser(aUser);

		mIdToControls.Add((int)aUser.Id, aControls);		
	}
	
	public virtual void PromptUserSignin(AbstractControls aPromptingControl, bool aAllowGuests)
	{
		mPromptingControls	= aPromptingControl;
	}

	/// <summary>
	/// Goes backwards because LoggedOut removes entries from mLoggedInUsers during the loop. Users
	/// are matched by Id.
	/// </summary>
	public void LogOutAllOtherUsers(PlatformUser aUserToKeep)
	{
		for(int i = mLoggedInUsers.Count - 1; i >= 0; i--)
		{
			if(mLoggedInUsers[i].Id == aUserToKeep.Id) continue;
			
			LoggedOut(mLoggedInUsers[i], false);
		}
	}
	
	public void LoggedOut(AbstractControls aControls)
	{
		LoggedOut(aControls, false);
	}
	
	/// <summary>
	/// A placeholder user is just cleared from the control. Otherwise the first-control slot is
	/// emptied when it is this control, without dispatching a change event.
	/// </summary>
	public virtual void LoggedOut(AbstractControls aControls, bool aRollbackUnlocks)
	{
		if(aControls.User is NullPlatformUser)
		{
			aControls.SetUser(null);
			return;
		}
		
		if(aControls == ControlsManager.Instance.FirstControl)
		{
			ControlsManager.Instance.FirstControl = null;
		}
		
		LoggedOut(aControls.User, aRollbackUnlocks);
	}
	
	/// <summary>
	/// When rolling back, buffered stats are cleared before unlocks are rolled back. The user is
	/// then unbound from whatever controls are mapped to its Id, and the Id is sent with the
	/// logged-out event.
	/// </summary>
	private void LoggedOut(PlatformUser aUser, bool aRollbackUnlocks)
	{
		if(aRollbackUnlocks)
		{
			PlatformManager.StatsTracker.ClearStats();
			PlatformManager.StatsTracker.RollbackUnlocks(aUser);
		}
		
		mLoggedInUsers.Remove(aUser);
		int userId				= (int) aUser.Id;

		if( mIdToControls.ContainsKey(userId) )
		{
			mIdToControls[userId].SetUser(null);
			mIdToControls.Remove(userId);
		}

		GlobalEvents.Dispatch("USER_LOGGED_OUT_IN_GAME",userId );
	}
	
	
	/// <summary>
	/// Logs out a real previous user without rollback, then binds a fresh NullPlatformUser that is
	/// not tracked in the list or map.
	/// </summary>
	public virtual PlatformUser GetDummyUser(AbstractControls aControls)
	{
		PlatformUser	usr	= new NullPlatformUser();

		//Logout the previous user.
		if(aControls.User != null && !(aControls.User is NullPlatformUser))
		{
			LoggedOut(aControls);
		}

		aControls.SetUser(usr);

		return usr;
	}
	
	public bool IsUserSignedIn(string UID)
	{
		for(int i = 0; i < mLoggedInUsers.Count; i++)
		{
			if(UID.Equals(mLoggedInUsers[i].UID))
				return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Returns the live list itself, not a copy.
	/// </summary>
	public List<PlatformUser> SignedInUsers
	{
		get{
			return mLoggedInUsers;
		}
	}
	
	/// <summary>
	/// Builds a new array of each user's Id cast to int, in sign-in order.
	/// </summary>
	public int[] SignedInUsersId
	{
		get{
			int[] returnValue 	= new int[mLoggedInUsers.Count];
			for(int i = 0; i < mLoggedInUsers.Count; i++)
				returnValue[i] = (int)mLoggedInUsers[i].Id;
			
			return returnValue;
		}
	}
	
	public abstract bool HasAnyoneLoggedOut();
	
	//Platform Specific Events
	
	protected abstract void OnControllerConnect(GlobalEventObject aEvent) ;
	
	protected abstract void OnControllerDisconnect(GlobalEventObject aEvent);
}

/// <summary>
/// Event-name constants; USER_LOGGED_OUT_IN_GAME and FIRST_USER_CHANGED equal the literal strings
/// dispatched above.
/// </summary>
public class PlatformUserEvents
{
	public const string	USER_SIGNED_IN 			= "EVENT_USER_SIGNED_IN";
	public const string USER_SIGNED_OUT			= "EVENT_USER_SIGNED_OUT";
	public const string USER_LOGGED_OUT_IN_GAME	= "USER_LOGGED_OUT_IN_GAME";
	public const string USER_ALREADY_SIGNED_IN	= "EVENT_USER_ALREADY_SIGNED_IN";
	
	//First user is the character creation logged in user on XBox, host on PS3.
	public const string FIRST_USER_CHANGED 		= "EVENT_FIRST_USER_CHANGED";
}
