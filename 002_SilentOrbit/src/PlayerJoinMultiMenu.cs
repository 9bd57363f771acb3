/*
 * Gathers the local players who will play online, each tied to a signed-in platform user, before
 * lobby selection. When everyone is ready and the first player confirms, the players' controls and
 * user details are written to DataManager and the menu moves to LobbySelectionMenu, which reads
 * the first entry's controls. The same record is written on going back.
 */
using UnityEngine;
using System.Collections.Generic;
using pumpkin.events;
using pumpkin.display;
using pumpkin.text;
using Smooth.Pools;
using I2.Loc;
using pumpkin.geom;
using Smooth.Slinq;

public class PlayerJoinMultiMenu : BasePlayerJoinMenu
{
	private static PlayerJoinMultiMenu mInstance;
	public static PlayerJoinMultiMenu Instance
	{
		get { return mInstance; }
	}
	
	/// <summary>
	/// Update starts a session only while this and mIsSessionReady are false; Show resets both.
	/// </summary>
	bool mIsCreatingSession;
	bool mIsSessionReady;

	void Awake()
	{
		mInstance = this;
	}
	
	protected override void Start ()
	{
		base.Start ();
		
		TextField tf = mVisual.getChildByName<TextField>("title_txt");
		tf.text = LocalizationManager.GetTermTranslation("online_numberplayertitle", false);

		mIsCreatingSession = false;
		
		mMenuGameStatus = EGameStatus.ONLINE_PLAYER_SIGNIN;
	}

	public override void Show ()
	{
		mIsCreatingSession = false;
		mIsSessionReady = false;
		
		base.Show ();
	}
	
	protected override BaseSelectionSlot PlayerJoin (AbstractControls aControls)
	{
		// Controls with no signed-in user are asked to pick one before joining.
		if (aControls.User == null || aControls.User.user == null)
		{
			ChangeUser(aControls);
		}
		
		return base.PlayerJoin (aControls);
	}

	protected override BasePlayerJoinSlot CreateSlot (MovieClip aSlotVisual, NameTagHandler aNameTag)
	{
		return new PlayerJoinMultiSlot(aSlotVisual, this){NametagHandler = aNameTag};
	}
	
	protected override void Update ()
	{
		if (Locked)
			return;
		
		if (IsReady && FirstPlayerConfirms && !mIsCreatingSession && !mIsSessionReady)
		{
			StartSession();
		}
		else
		{
			base.Update();
		}
	}

	void StartSession()
	{
		RememberPlayersControls();
		
		TransitionToNextMenu(LobbySelectionMenu.Instance);
		
		// Locked so Update returns at once and StartSession is not called again.
		Locked = true;
	}
	
	public override void GoBack ()
	{
		RememberPlayersControls();

		base.GoBack ();
	}
	
	/// <summary>
	/// The slot using these controls is emptied and the next join goes to the first empty slot.
	/// </summary>
	protected override void NoUserSignedIn (AbstractControls aControls)
	{		
		BaseSelectionSlot lSlot = null;

		for (int i = 0; i<mSlots.Count; i++)
		{
			if (mSlots[i].Controls == aControls)
			{
				lSlot = mSlots[i];
				break;
			}
		}
		
		if (lSlot != null)
		{
			lSlot.Clear();
			
			mNextSlot = FindEmptySlot();
		}
	}
	
	protected override bool ShouldLoadSlotsWithData ()
	{
		return PlatformManager.Users.SignedInUsers != null && PlatformManager.Users.SignedInUsers.Count > 0;
	}
	
	/// <summary>
	/// Signed-in user i goes into slot i, so a user whose controls are not found leaves a gap that
	/// FindEmptySlot then points at. DataManager's player list is replaced with the users that did
	/// join.
	/// </summary>
	public override void LoadSlotsWithData ()
	{
		List<PlatformUser> lUsers = PlatformManager.Users.SignedInUsers;
		
		List<PlayingCharacterData> lDatas = new List<PlayingCharacterData>();
		
		for (int i = 0; i<lUsers.Count; i++)
		{
			PlatformUser lUser = lUsers[i];
			
			AbstractControls lControls = GetControlsFromUser(lUser);
			
			if (lControls != null && lControls.User != null && lControls.User.user != null)
			{
				PlayerJoinMultiSlot lSlot = mSlots[i] as PlayerJoinMultiSlot;
				lSlot.Join(lControls);
				mIdleControls.Remove(lSlot.Controls);
				// Marks the slot holding the first control; leaving that slot backs out of the
				// menu.
				lSlot.isFirst = lControls == ControlsManager.Instance.FirstControl;
				
				lDatas.Add (CreatePlayingCharacterDataFromUser(lControls));
			}
		}
		
		DataManager.Instance.SetPlayers(lDatas);
		
		mNextSlot = FindEmptySlot();
	}
	
	private PlayingCharacterData CreatePlayingCharacterDataFromUser(AbstractControls aControls)
	{
		return new PlayingCharacterData()
		{ 
			controlType 	= aControls.GetType().ToString(),
			controlData 	= aControls.ControlsData,
			inputInstanceId	= aControls.GetInstanceID(),
			userName 		= aControls.User.UserName,
			uid				= aControls.User.UID
		};
	}
	
	/// <summary>
	/// Returns the first controls whose user equals the given one, or null.
	/// </summary>
	private AbstractControls GetControlsFromUser(PlatformUser aUser)
	{
		List<AbstractControls> lControls = ControlsManager.Instance.AllControls;
		
		for (int i = 0; i<lControls.Count; i++)
		{
			if (lControls[i].User != null && lControls[i].User.Equals(aUser))
			{
				return lControls[i];
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Reads the first NbrPlayers slots, so it relies on each of them holding controls with a user.
	/// </summary>
	private void RememberPlayersControls()
	{
		int lNbr = NbrPlayers;
		
		List<PlayingCharacterData> lDatas = new List<PlayingCharacterData>();
		
		for (int i = 0; i<lNbr; i++)
		{
			PlayingCharacterData lData = new PlayingCharacterData();
			lData.controlData = mSlots[i].Controls.ControlsData;
			lData.controlType = mSlots[i].Controls.GetType().ToString();
			lData.inputInstanceId = mSlots[i].Controls.GetInstanceID();
			lData.userName = mSlots[i].Controls.User.UserName;
			lData.uid = mSlots[i].Controls.User.UID;
			
			lDatas.Add(lData);
		}

		DataManager.Instance.SetPlayers(lDatas);
	}
}
