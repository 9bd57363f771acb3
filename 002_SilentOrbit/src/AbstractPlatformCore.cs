/*
 * Base for each platform's core services. The base constructor's Init call registers the
 * subclass's events and Destroy unregisters them. Subclasses supply the multiplayer check, profile
 * display, session start, pause, resume and end, and logging.
 */
using System;


public abstract class AbstractPlatformCore : AbstractPlatformLogic
{	
	protected AbstractPlatformCore()
	{
		
	}
	
	protected override void Init()
	{
		// This runs from the AbstractPlatformLogic constructor, so the override executes before
		// any subclass constructor body.
		RegisterEvents();
	}
	
	public override void Destroy()
	{
		UnregisterEvents();
	}
	
	protected abstract void RegisterEvents();
	protected abstract void UnregisterEvents();
	
	public abstract void CoreInitialization();
	
	public abstract void RequestMultiplayerAvailability(AbstractControls aControls, Action<bool, bool> aCallback);
	
	public abstract void ShowPlayerInfos(PlatformUser aCurrentUser, string aShownUserID) ;
	
	public abstract void StartSession();
	
	public abstract void PauseSession();
	
	public abstract void ResumeSession();
	
	public abstract void EndSession(PlatformLeaveSessionReason aReason);
	
	public abstract void LogInfo(string aInfo);
	
	public abstract void LogError(string aError);
}
