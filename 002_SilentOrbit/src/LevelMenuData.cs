/*
 * A networked Bolt entity that holds the lobby's shared level settings: map, AI difficulty,
 * additional info, game mode, selector index, current menu and countdown. On attach, the owner
 * fills the state from its local DataManager settings. The Change methods write state only on the
 * attached owner, and Bolt replicates it. On every peer, property callbacks then rebroadcast each
 * change as a GlobalEvents message for the menus. A static Instance points at the last awakened
 * copy, and Update mirrors the replicated state into a static struct.
 */
using UnityEngine;
using Bolt;

//violating the gmaemanager pattern thing.
public class LevelMenuData : Bolt.EntityBehaviour<IMenuLevelData> {
	public const string GameModeChangedEvent = LevelMenuDataEvents.GAME_MODE_CHANGED;
	public const string BotDifficultyChangedEvent = LevelMenuDataEvents.BOT_DIFF_CHANGED;
	public const string AdditionalInfoChangedEvent = LevelMenuDataEvents.ADDITIONAL_INFO_CHANGED;
	public const string LevelDataDestroyedEvent = LevelMenuDataEvents.DATA_OBJECT_DESTROYED;
	public const string CountdownStartedEvent = XboxOneMenuCallbacksEvents.COUNTDOWN_STARTED;
	/// <summary>
	/// Set in Awake, so it holds whichever instance woke last; it is not cleared on detach.
	/// </summary>
	private static LevelMenuData mInstance;
	/// <summary>
	/// Taken from the attach token, so every peer learns which player controls these settings.
	/// </summary>
	private string mUIDInControl;
	
	public struct OnlineLevelData
	{
		public EAiDifficulty aiDifficulty;
		public int specialParam;
		public string mapScene;
	}
	
	/// <summary>
	/// Starts at Medium difficulty with an empty map and keeps that until Update first copies the
	/// replicated state.
	/// </summary>
	private static OnlineLevelData mMenuLevelDataDuplicate = new OnlineLevelData() {aiDifficulty = EAiDifficulty.Medium, mapScene = string.Empty};
	
	public static LevelMenuData Instance {
    	get {
			return mInstance;
		}
	}

	void Awake() {
		mInstance = this;
	}

	
	public override void Attached()
	{		
		if( this.entity.isOwner ) //if i'm the one controlling the data, my local setting should be sent to the other players.
		{
			state.mapScene = DataManager.Instance.CurrentMap.mapScene;
			state.aiDifficulty = (int)DataManager.Instance.AIDifficulty;
			// A random map sends 0; otherwise it sends the condition value for the current map's
			// game mode.
			state.additionalInfo = DataManager.Instance.IsRandom?0:GameConditionsManager.GameConditions[DataManager.Instance.CurrentMap.gameMode].ConditionValue;
			
		}
		
		// The entity is expected to be attached with a MapInfosProtocolToken whose ownerUID names
		// the controlling player.
		MapInfosProtocolToken mp3p = this.entity.attachToken as MapInfosProtocolToken;
		mUIDInControl = mp3p.ownerUID;
		
		
		// Each callback fires when Bolt reports a property change and forwards the new value
		// through GlobalEvents.
		state.AddCallback("gameMode", OnGameModeChanged);
		state.AddCallback("mapScene", OnMapChanged);
		state.AddCallback("aiDifficulty", OnBotDifficultyChanged);
		state.AddCallback("additionalInfo", OnAdditionalInfoChanged);
		// Both countdown properties share a handler that tells the menus when the countdown started.
		state.AddCallback("lastCountdownTime", OnCountdownMenuChanged);
		state.AddCallback("lastCountdownMenu", OnCountdownMenuChanged);
		state.AddCallback("currentSelectorIndex", OnSelectorIndexChanged );
		state.AddCallback("currentMenu", OnCurrentMenuChanged );

		//this tells to all that this object has been created.
		GlobalEvents.Dispatch("LevelDataObjectCreatedEvent");
	}
	
	/// <summary>
	/// Lets listeners drop references to the shared settings when the entity leaves the network.
	/// </summary>
	public override void Detached()
	{
		GlobalEvents.Dispatch("LevelDataObjectDestroyedEvent");
	}
	
	private void OnCountdownMenuChanged()
	{
		GlobalEvents.Dispatch(CountdownStartedEvent, state.lastCountdownTime, state.lastCountdownMenu);
	}
	
	public void ChangeCurrentIndex( int aCurrentIndex )
	{
		// Calls on peers that do not own the entity are ignored; those peers get the value only
		// through replication.
		if( entity.isAttachedAndOwner() )
		{
			state.currentSelectorIndex = aCurrentIndex;
		}
	}
	
	public void ChangeMap(string aNewMap)
	{
		if(entity.isAttachedAndOwner())
		{
			state.mapScene = aNewMap;
		}
	}
	
	public void ChangeAIDifficulty(int aAiDiff)
	{
		if(entity.isAttachedAndOwner())
		{
			state.aiDifficulty = aAiDiff;
		}
	}
	
	public void ChangeAdditionalInfo(int aAdditional)
	{
		if(entity.isAttachedAndOwner())
		{
			state.additionalInfo = aAdditional;
		}
	}
	
	public void ChangeGameMode(int aGameMode)
	{
		if( entity.isAttachedAndOwner())
		{
			state.gameMode = aGameMode;
		}
	}
	
	
	public void ChangeCurrentMenu( EConsoleMenus aMenu )
	{
		if( entity.isAttachedAndOwner() )
		{
			state.currentMenu = (int) aMenu;
		}

	}
	
	
	/// <summary>
	/// Only the owner may destroy the networked object; on other peers, and when the entity is
	/// null, this does nothing.
	/// </summary>
	public void DestroyData()
	{
		if(entity != null)
		{
			if(entity.isAttachedAndOwner())
			{
				BoltNetwork.Destroy(entity.gameObject);
			}
		}
	}
	
	public string UIDInControl 
	{
		get { return mUIDInControl; }
		set { mUIDInControl = value; }
	}
	
	void OnMapChanged() {
		GlobalEvents.Dispatch("LevelDataMapChanged", state.mapScene);
	}
	
	void OnBotDifficultyChanged() {
		GlobalEvents.Dispatch("LevelDataBotDifficultyChanged", state.aiDifficulty);	
	}
	
	void OnAdditionalInfoChanged() {
		GlobalEvents.Dispatch("LevelDataAdditionalInfoChanged", state.additionalInfo);	
	}
	
	void OnGameModeChanged()    {
		GlobalEvents.Dispatch("LevelDataGameModeChanged", state.gameMode);	
	}
	
	void OnSelectorIndexChanged()    {
		GlobalEvents.Dispatch("CurrentSelectorIndexChanged", state.currentSelectorIndex);	
	}
	
	void OnCurrentMenuChanged()    {
		GlobalEvents.Dispatch("CURRENT_MENU_CHANGED", state.currentMenu );
	}
	
	/// <summary>
	/// The null check skips frames before the state exists; afterwards the static copy tracks the
	/// state every frame.
	/// </summary>
	void Update()
	{
		if(state != null)
		{
			mMenuLevelDataDuplicate.aiDifficulty = (EAiDifficulty)state.aiDifficulty;
			mMenuLevelDataDuplicate.mapScene = state.mapScene;
			mMenuLevelDataDuplicate.specialParam = state.additionalInfo;
		}
	}
}
