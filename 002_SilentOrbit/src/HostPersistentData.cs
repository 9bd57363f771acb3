/*
 * Wraps a replicated isMatchmaking flag on a Bolt entity. Only the attached owner may change it,
 * and peers that are not the owner turn each change into a MATCHMAKING_STARTED or
 * MATCHMAKING_STOPPED global event. A static Instance is set in Awake.
 */
using Bolt;
using UdpKit;
using UnityEngine;

public class HostPersistentData : EntityBehaviour<IHostPersistentState>
{
    private static HostPersistentData mInstance;
    public static HostPersistentData Instance
    {
        get { return mInstance; }
    }

    public override void Attached()
    {
        state.AddCallback("isMatchmaking", OnMatchmakingChanged);

    }

    private void OnMatchmakingChanged()
    {
        // The owner returns here, so the event fires only on peers that receive the change.
        if (entity.isAttachedAndOwner())
        {
            return;
        }

        GlobalEvents.Dispatch(state.isMatchmaking ? HostPersistentEvents.MATCHMAKING_STARTED : HostPersistentEvents.MATCHMAKING_STOPPED);


    }

    public bool IsMatchmaking
    {
        get { return state.isMatchmaking; }

        set
        {
            // Writes from non-owners are silently ignored.
            if (entity.isAttachedAndOwner())
            {
                state.isMatchmaking = value;
            }
        }
    }

    void Awake()
    {
        mInstance = this;
    }
}

public static class HostPersistentEvents
{
    public static string MATCHMAKING_STARTED = "MATCHMAKING_STARTED";
    public static string MATCHMAKING_STOPPED = "MATCHMAKING_STOPPED";
}
