/*
 * Holds one instance of each platform service and exposes them through read-only properties. A
 * subclass's Init must fill the fields, because the constructor then collects them into
 * mAllLogics, and later assignments are not collected. When storage reports it has loaded, each
 * collected service gets either first-start or standard-start processing, and the first-start flag
 * is then saved as cleared. Destruction calls Destroy on every collected service.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class AbstractPlayablePlatform 
{
	protected AbstractPlatformMarketplace 	mMarketplace	= null;	
	protected AbstractPlatformUserWrapper 	mUsers			= null;	
	protected AbstractPlatformCore			mCoreCalls		= null;
	protected AbstractPlatformStatsTracker	mStatsTracker	= null;
	protected AbstractRichPresenceHandler	mRichPresenceHandler	= null;

	//Leaderboard : Mostly on XBOX so far.
	protected AbstractLeaderboard			mLeaderboard	= null;
	
	protected AbstractPlatformStorage		mStorage		= null;
	
	protected AbstractPlatformAchievements	mAchievements	= null;
	
	protected AbstractOnlineStarter			mOnlineStarter	= null;

	protected List<AbstractPlatformLogic>	mAllLogics		= null;
	
	protected WaitingPopup mPopup;
	
	/// <summary>
	/// Order matters: the event handler is attached first, Init fills the fields, and
	/// RegisterLogics reads them. The marketplace and online starter are not collected, so they get
	/// no start processing or Destroy call here.
	/// </summary>
	public AbstractPlayablePlatform()
	{
		GlobalEvents.RegisterEvent("AllStorageLoadedEvent", OnStorageLoadedInfo);
		
		Init();
		RegisterLogics();
		
		// This class is not a MonoBehaviour, so the delayed AfterInit coroutine runs on the
		// PlatformManager singleton.
		ChainsawSingleton<PlatformManager>.Instance.StartCoroutine(AfterInit());
	}
	
	private void OnStorageLoadedInfo(GlobalEventObject obj)
	{
		HandleGenericSave();
		
		Core.LogInfo("STORAGE INFO LOADED!");
		WaitingPopup waiting	= ChainsawSingleton<PopupSpawner>.Instance.GetActivePopupOfType<WaitingPopup>(EPopupTypes.WAITING_STORAGE);
		
		if(waiting != null)
			waiting.DoneWaiting();
	}
	
	/// <summary>
	/// A missing or differently typed generic save entry is treated as a first start.
	/// </summary>
	private void HandleGenericSave()
	{
		KnightSquadData.GenericGameData generic	= Storage.GetInformation(EPlatformStorageData.GENERIC_SAVE_DATA.Name) as KnightSquadData.GenericGameData;
		
		if(generic == null)
		{
			generic	= new KnightSquadData.GenericGameData();
			generic.FirstStart	= true;
		}
		
		for(int i = 0; i < mAllLogics.Count; i++)
		{
			AbstractPlatformLogic logic	= mAllLogics[i];
			
			if(generic.FirstStart)
				logic.ProcessFirstStart();
			else 
				logic.ProcessStandardStart();
			
		}

		// Only a first start writes back, so later loads read FirstStart as false and take the
		// standard path.
		if(generic.FirstStart)
		{
			
			generic.FirstStart = false;
			Storage.SaveInformation(EPlatformStorageData.GENERIC_SAVE_DATA.Name, generic);
			Storage.SaveToStorage();
		}
	}
	
	protected void RegisterLogics()
	{
		mAllLogics		= new List<AbstractPlatformLogic>();
		
		mAllLogics.Add(mUsers);
		mAllLogics.Add(mCoreCalls);
		mAllLogics.Add(mStatsTracker);
		mAllLogics.Add(mRichPresenceHandler);
		mAllLogics.Add(mLeaderboard);
		mAllLogics.Add(mStorage);
		mAllLogics.Add(mAchievements);
		
	}
	
	protected IEnumerator AfterInit()
	{
		// mUsers.AfterInit runs half a second after construction.
		yield return new WaitForSeconds(0.5f);
		
		mUsers.AfterInit();
	}
	
	protected virtual void Init()
	{
		
	}
	
	public AbstractLeaderboard Leaderboard
	{
		get{
			return mLeaderboard;
		}
	}
	
	public AbstractPlatformStatsTracker StatsTracker
	{
		get
		{
			return mStatsTracker;
		}
	}
	
	public AbstractPlatformUserWrapper UserWrapper
	{
		get{
			return mUsers;
		}
	}
	
	public AbstractRichPresenceHandler RichPresenceHandler
	{
		get{
			return mRichPresenceHandler;
		}
	}
	
	public AbstractPlatformCore Core
	{
		get {
			return mCoreCalls;
		}
	}
	
	public AbstractPlatformStorage Storage
	{
		get{
			return mStorage;
		}
	}
	
	public AbstractPlatformAchievements Achievements
	{
		get{
			return mAchievements;
		}
	}
	
	public AbstractOnlineStarter OnlineStarter
	{
		get{
			return mOnlineStarter;
		}
	}
	
	public AbstractPlatformMarketplace Market
	{
		get{
			return mMarketplace;
		}
	}

	public virtual void OnDestroy()
	{
		for(int i = 0; i < mAllLogics.Count; i++)
		{
			mAllLogics[i].Destroy();
		}
		
		mAllLogics.Clear();
	}
}
