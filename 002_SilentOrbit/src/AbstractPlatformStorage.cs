using System.Collections.Generic;
using Smooth.Slinq;

/// <summary>
/// In-memory save data for one user, keyed by EPlatformStorageData names; subclasses persist it.
/// </summary>
public abstract class AbstractPlatformStorage : AbstractPlatformLogic
{
	protected Dictionary<string, object>	mSavedData;
	
	protected PlatformUser					mCurrentLoadedUser;
	
	protected bool mContainsChange;
	
	protected AbstractPlatformStorage()
	{
	}
	
	protected override void Init()
	{
		mSavedData	= new Dictionary<string, object>();
	}
	
	public abstract void LoadStorageForUser(PlatformUser aUser);	
	//Reloads all the savedatas from the storages.
	public abstract void ReloadStorage();	
	
	public virtual void UnloadCurrentStorage()
	{
		mCurrentLoadedUser = null;
		mSavedData.Clear();
	}
	
	//Use this to save information to the storage itself. Use the stuff in EPlatformStorageData to access the different entries here.
	public virtual void SaveInformation(string aKey, object aData)
	{
		if(mSavedData.ContainsKey(aKey))
			mSavedData[aKey] = aData;
		else
			mSavedData.Add(aKey, aData);
		
		mContainsChange	= true;
	}
	
	//Call this to save the current storage state back to the system that handles where we store it.
	public abstract void SaveToStorage();
	
	/// <summary>
	/// Returns null for missing keys.
	/// </summary>
	public virtual object GetInformation(string aKey)
	{
		object	returnValue	= null;
		mSavedData.TryGetValue(aKey, out returnValue);
		
		return returnValue;
	}
	
	/// <summary>
	/// True only when every registered save entry has a value, for example 3 of 3.
	/// </summary>
	public bool Loaded
	{
		get{
			return mSavedData.Count == EPlatformStorageData.ALL_SAVEABLE_ENTRIES.Count;
		}
	}
	
	//Will return whether the storage is valid and ready to use or not. 
	//On some platforms, it needs to be initialized first to be opened.
	public virtual bool StorageValid
	{
		get{
			return true;
		}
	}
	
	public abstract void ClearAllStorage(PlatformUser aUser);
}
