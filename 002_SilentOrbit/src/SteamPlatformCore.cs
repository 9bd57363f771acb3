/*
 * Fills the platform-core contract for Steam with almost no work. Session, event and
 * initialization hooks do nothing, info and error logs both go to the same console log, and
 * multiplayer availability is reported at once as true for both flags.
 */
using UnityEngine;
using Steamworks;

public class SteamPlatformCore : AbstractPlatformCore
{
    #region implemented abstract members of AbstractPlatformCore
    protected override void RegisterEvents()
    {

    }

    protected override void UnregisterEvents()
    {

    }

    public override void StartSession()
    {

    }

    public override void PauseSession()
    {

    }

    public override void ResumeSession()
    {

    }

    public override void EndSession(PlatformLeaveSessionReason aReason)
    {

    }

    public override void LogInfo(string aInfo)
    {
        ConsoleLog.Instance.Log(aInfo);
    }

    public override void LogError(string aError)
    {
        ConsoleLog.Instance.Log(aError);
    }

    /// <summary>
    /// The callback runs before this method returns, not later.
    /// </summary>
    public override void RequestMultiplayerAvailability(AbstractControls aControls, System.Action<bool, bool> aCallback)
    {
        aCallback(true, true);
    }

    public override void ShowPlayerInfos(PlatformUser aCurrentUser, string aShownUserID)
    {
    }
    
    public override void CoreInitialization()
    {
        
    }
    #endregion
}
