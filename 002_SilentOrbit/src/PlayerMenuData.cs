/*
 * One Bolt entity per lobby player, carrying skin, team, ready flag and character-selected flag.
 * Each entity joins a static registry on attach and leaves it on detach. The registry supports
 * linear lookups by UID or skin and a static selection cursor that cycles through the players. The
 * player's UID, gamer name and DLC flag come from the attach token. The owner changes state
 * through the Change methods, and the callbacks rebroadcast each change through GlobalEvents.
 */
using UnityEngine;
using Bolt;
using I2.Loc;
using System.Collections.Generic;


public class PlayerMenuData : Bolt.EntityBehaviour<IMenuPlayerData> {
	public const string PlayerLeftEvent = PlayerMenuDataEvents.PLAYER_LEFT;
	public const string SkinChangedEvent = PlayerMenuDataEvents.SKIN_CHANGED;
	
	/// <summary>
	/// Shared cursor used to pick one player in turn; mSelectedIndex is its position in mAllData.
	/// </summary>
	private static PlayerMenuData mSelectingUser;
	private static int mSelectedIndex;
	
	private bool mHasDLC;
	private string mGamerName = string.Empty;
	private string mUID = string.Empty;
	
	private static List<PlayerMenuData> mAllData = new List<PlayerMenuData>();
	
	public static PlayerMenuData GetDataForPlayer(string aUID)
	{
		for( int i = 0; i < mAllData.Count; ++i)
		{
			// Matches on the replicated state.UID, while SetSelectingUserByUID compares the UID
			// read from the attach token.
			if(mAllData[i].state.UID.Equals(aUID))
			{
				return mAllData[i];
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Destroys the first match this peer owns and stops; matches owned elsewhere are skipped and
	/// the scan continues.
	/// </summary>
	public static void DestroyDataForPlayer(string aUID)
	{
		for( int i = 0; i < mAllData.Count; ++i)
		{
			if(mAllData[i].state.UID.Equals(aUID))
			{
				if(mAllData[i].entity.isOwner)
				{
					BoltNetwork.Destroy(mAllData[i].entity.gameObject);
					return;
				}
			}
		}
	}
	
	/// <summary>
	/// Returns the first player using that skin, or null if none does.
	/// </summary>
	public static PlayerMenuData GetDataForPlayerBySkinId(int aSkinId)
	{
		for( int i = 0; i < mAllData.Count; ++i)
		{
			if(mAllData[i].state.skinId.Equals(aSkinId))
			{
				return mAllData[i];
			}
		}
		
		return null;
	}
	
	public static List<PlayerMenuData> AllMenuPlayerData { get { return mAllData; } }
	
	/// <summary>
	/// An empty registry leaves the selection unchanged. With no current user the index is only
	/// wrapped (index 5 with 3 players gives 2); otherwise it advances and wraps (index 2 with 3
	/// players gives 0).
	/// </summary>
	public static void SelectNextUser()
	{
		if(AllMenuPlayerData == null || AllMenuPlayerData.Count == 0)
		{
			return;
		}
		
		if( mSelectingUser == null )
		{
			mSelectedIndex %= AllMenuPlayerData.Count;
		}
		else
		{
			mSelectedIndex = ( mSelectedIndex + 1 ) % AllMenuPlayerData.Count;
		}
		
		mSelectingUser = AllMenuPlayerData[mSelectedIndex];
	}
	
	/// <summary>
	/// The loop does not break, so if UIDs repeat, the last match wins; no match leaves the
	/// selection as it was.
	/// </summary>
	public static void SetSelectingUserByUID( string aUID )
	{
		for( int i = 0; i < mAllData.Count; ++i)
		{
			if(mAllData[i].UID == aUID)
			{
				mSelectingUser = mAllData[i];
				mSelectedIndex = i;
			}
		}
	}
	
	public static PlayerMenuData SelectingUser { get { return mSelectingUser; } }

	public string UID { get { return mUID; } }

	public string GamerName { get { return mGamerName; } }	
	
	public bool HasDLC { get { return mHasDLC; } }
	
	/// <summary>
	/// Registers before reading the token; the entity is expected to carry a
	/// PlayerMenuDataAttachedToken.
	/// </summary>
	public override void Attached()
	{
		mAllData.Add(this);

		state.AddCallback("skinId", OnSkinChanged);
		state.AddCallback("teamId", OnTeamChanged);
		state.AddCallback("statsReady", OnStatsReadyChanged);
		state.AddCallback("characterSelected", OnCharacterSelectedChanged );
		
		PlayerMenuDataAttachedToken token = this.entity.attachToken as PlayerMenuDataAttachedToken;		
		mUID = token.UID;
		mGamerName = token.gamerName;
		mHasDLC = token.hasDLC;
		
		GlobalEvents.Dispatch("PlayerMenuDataNewPlayerJoined", token.UID, token.gamerName, token.hasDLC );
		
	}
	
	void OnCharacterSelectedChanged()
	{
		// The guard keeps a change reported while the entity is not attached from being broadcast.
		if( entity.isAttached )
		{
			GlobalEvents.Dispatch("CharacterSelectedChangedEvent", state.UID, state.characterSelected);
		}
	}
	
	/// <summary>
	/// Unregisters the entity and its callbacks. The localized "player left" notice is shown only
	/// while Bolt is still running; the left event is always dispatched with the token UID.
	/// </summary>
	public override void Detached()
	{
		mAllData.Remove(this);
		
		state.RemoveCallback("skinId", OnSkinChanged);
		state.RemoveCallback("teamId", OnTeamChanged);
		state.RemoveCallback("statsReady", OnStatsReadyChanged);
		state.RemoveCallback("characterSelected", OnCharacterSelectedChanged );
		
		if( BoltGameStarter.Instance.BoltRunning )	
		{
			ChainsawSingleton<KSNotificationManager>.Instance.ShowMessage(mGamerName + LocalizationManager.GetTermTranslation("online_player_left"));
		}
		GlobalEvents.Dispatch("PlayerMenuDataPlayerLeft", mUID );
	}
	
    void OnSkinChanged()
    {
		if( !entity.isAttached )
		{
			return;
		}
		
        GlobalEvents.Dispatch("PlayerMenuDataSkinChangedEvent", state.UID, state.skinId );
    }
	
	void OnTeamChanged()
    {
		if( !entity.isAttached )
		{
			return;
		}
		GlobalEvents.Dispatch("PlayerMenuDataTeamChangedEvent", state.UID, state.teamId );
    }

	void OnStatsReadyChanged()
	{
		if( !entity.isAttached )
		{
			return;
		}
		GlobalEvents.Dispatch("PlayerMenuDataStatsReadyChangedEvent", state.UID, state.statsReady );
	}
	
	/// <summary>
	/// These setters check only isOwner, unlike LevelMenuData, which also requires the entity to be
	/// attached.
	/// </summary>
	public void ChangeSkin( int aSkin )
	{
		if( entity.isOwner )
		{
			state.skinId = aSkin;
		}
	}
	
	public void ChangeCharacterSelected( bool aSelected )
	{
		if( entity.isOwner )
		{
			state.characterSelected = aSelected;
		}
	}
	
	public void ChangeTeam( int aTeam )
	{
		if( entity.isOwner )
		{
			state.teamId = aTeam;
		}
	}
	
	public void ChangeReady( bool aReady )
	{
		if( entity.isOwner )
		{
			state.statsReady = aReady;
		}
	}
}

/// <summary>
/// Read must consume the fields in the order Write produces them: UID, gamer name, then DLC flag.
/// </summary>
public class PlayerMenuDataAttachedToken : Bolt.IProtocolToken {
    public string UID;
    public string gamerName;
	public bool hasDLC;

	public PlayerMenuDataAttachedToken() {//default constructor
	}
   
	public void Read(UdpKit.UdpPacket packet) {
        UID = packet.ReadString();
        gamerName = packet.ReadString();
		hasDLC = packet.ReadBool();
	}

	public void Write(UdpKit.UdpPacket packet) {
        packet.WriteString(UID);
        packet.WriteString(gamerName);
        packet.WriteBool(hasDLC);
	}
}
