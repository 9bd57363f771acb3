using UnityEngine;
using System.Collections;

/// <summary>
/// This class is used to handle connecting to multiplayer server (Steam, PSN, ...)
/// </summary>
public abstract class AbstractOnlineStarter : AbstractPlatformLogic
{
    protected enum EMatchmakingState
    {
        IDLE = 1
    }

    /// <summary>
    /// The state machine is keyed by int, so enum states are cast when registered.
    /// </summary>
    protected SimpleStateMachine<int> mStateMachine;

    /// <summary>
    /// Create a dedicated lobby
    /// </summary>
    /// <param name="aUser"></param>
    public abstract void CreateLobbySession(PlatformUser aUser);

    /// <summary>
    /// Display a message and set the M button to create a new session if the previous one failed! Will reset the automatic
    /// search for a new lobby
    /// </summary>
    public abstract void LobbySessionCreationTimeOut();

    /// <summary>
    /// Prevent the lobby create button from being enabled on the main menu
    /// </summary>
    public abstract void StopLobbySessionCreation();

    /// <summary>
    /// Create a dedicated matchmaking session
    /// </summary>
    /// <param name="aUser"></param>
    public abstract void CreateMatchmakingSession(PlatformUser aUser);

    /// <summary>
    /// Display the invite friends platform UI
    /// </summary>
    /// <param name="aUserInviting"></param>
    public abstract void InviteFriends(PlatformUser aUserInviting);

    /// <summary>
    /// Start the matchmaking process to find a match
    /// </summary>
    /// <param name="aUser"></param>
    public abstract void StartMatchmaking(PlatformUser aUser);

    /// <summary>
    /// Start Matchmaking after an invite has been sent for synchronisation purpose
    /// </summary>
    /// <param name="aUser"></param>
    public abstract void StartMatchmakingAfterInvite(PlatformUser aUser);

    /// <summary>
    /// The party wants to cancel its matchmaking search
    /// </summary>
    public abstract void CancelMatchmaking();

    /// <summary>
    /// Sets up the matchmaking state machine in IDLE and starts ticking it.
    /// </summary>
    protected override void Init()
    {
        base.Init();

        // Creates the connection state machine
        {
            mStateMachine = new SimpleStateMachine<int>();
            mStateMachine.RegisterState(
                (int)EMatchmakingState.IDLE,
                new SimpleState(OnIdleEnter, OnIdleUpdate, OnIdleExit)
                );
            // Entering IDLE here runs OnIdleEnter during Init, so overrides must be ready by then.
            mStateMachine.ChangeState((int)EMatchmakingState.IDLE);

            // Add the ticking for the state machine to the platform manager
            ChainsawSingleton<PlatformManager>.Instance.StartCoroutine(UpdateStateMachine());
        }
    }

    /// <summary>
    /// Iterates the connection state machine every frame
    /// </summary>
    /// <returns></returns>
    protected IEnumerator UpdateStateMachine()
    {
        // Loops forever, one state machine update per frame, for as long as the PlatformManager
        // runs it.
        while (true)
        {
            mStateMachine.Update();
            yield return null;
        }
    }

    #region States functions

    /// <summary>
    /// Empty hooks for subclasses to override; the base does nothing while idle.
    /// </summary>
    protected virtual void OnIdleEnter() { }
    protected virtual void OnIdleUpdate() { }
    protected virtual void OnIdleExit() { }

    #endregion
}
