/*
 * Keeps one process-wide game status, starting at SPLASH_SCREEN. SetGameStatus dispatches
 * GAME_STATUS_CHANGED through GlobalEvents, with the new status as payload, whenever the value
 * actually changes. IsInGame groups the online, challenge and local in-game states.
 */
using UnityEngine;


public static class GameStatus
{
    public const string GAME_STATUS_CHANGED = "GAME_STATUS_CHANGED";

    //=================================================================================
    // FIELDS
    //=================================================================================
    static private EGameStatus mCurrentGameStatus = EGameStatus.SPLASH_SCREEN;

    //=================================================================================
    // GET,SET OPERATIONS
    //=================================================================================
    static public EGameStatus Current
    {
        get { return mCurrentGameStatus; }
    }

    static public bool IsInGame
    {
        get
        {
            // True for exactly these three states; every other status, including SPLASH_SCREEN,
            // reads as not in game.
            return   mCurrentGameStatus == EGameStatus.ONLINE_IN_GAME ||
                     mCurrentGameStatus == EGameStatus.IN_CHALLENGE ||
                     mCurrentGameStatus == EGameStatus.LOCAL_IN_GAME;
        }
    }

    //=================================================================================
    // PUBLIC METHODS
    //=================================================================================
    static public void SetGameStatus(EGameStatus aStatus)
    {
        var previous = mCurrentGameStatus;
        mCurrentGameStatus = aStatus;

        // Setting the current status again dispatches nothing, so listeners see one event per real
        // transition.
        if (previous != mCurrentGameStatus) {
            GlobalEvents.Dispatch(GAME_STATUS_CHANGED, aStatus);
        }
    }
}
