using System;



/// <summary>
/// Base for DLC ownership checks and store access.
/// </summary>
public abstract class AbstractPlatformMarketplace : AbstractPlatformLogic
{	
	protected AbstractPlatformMarketplace()
	{
		
	}
	
	/// <summary>
	/// Not called by this base; a subclass must invoke it itself if it needs events.
	/// </summary>
	protected virtual void RegisterEvents()
	{
	}
	
	//Use this to synchronously check if the user has access to the DLC.
	public abstract bool IsDLCUnlocked(PlatformUser aUser, PossibleDLC aDLC);
	
	//Use this to show the store page for your DLC, this will also be used in situation where the current user has 
	//not bought the DLC yet. Set the credentials to null if you want to show the Store without a user being logged in.
	public abstract void ShowStoreToPurchaseItem(PlatformUser aUser, PossibleDLC aDLC, Action<bool> aCallback);
}
