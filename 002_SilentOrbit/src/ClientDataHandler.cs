/*
 * Bolt entity behaviour over a replicated player list: each attached handler joins a static list,
 * and the owner's handler becomes OwnerInstance. Once the replicated ready flag turns true, the
 * player list is copied locally. When the entity detaches while Bolt is still running, that copy
 * is used to announce each named player as having left and to dispatch their user id on
 * PlayerMenuDataPlayerLeft.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bolt;
using I2.Loc;
using Smooth.Slinq;
using UnityEngine;
using Object = System.Object;

public class ClientDataHandler : EntityBehaviour<IClientPlayersState>
{
    public static List<ClientDataHandler> ALL_DATA_HANDLERS = new List<ClientDataHandler>();

    private static ClientDataHandler mOwnerInstance;
    public static ClientDataHandler OwnerInstance
    {
        get { return mOwnerInstance; }
    }

    public List<PlayerSpawnData> mOfflinePlayersData;

    public override void Attached()
    {
        if (entity.isOwner)
        {
            mOwnerInstance = this;
        }

        state.AddCallback("ready", OnReady);

        ALL_DATA_HANDLERS.Add(this);
    }

    /// <summary>
    /// Runs on each change of ready; the callback is removed once ready is true, so the copy is
    /// taken only once and later roster changes are not captured.
    /// </summary>
    private void OnReady()
    {
        if (state.ready)
        {
            state.RemoveCallback("ready", OnReady);
            mOfflinePlayersData = state.players.ToList();
        }
    }

    public override void Detached()
    {
        ALL_DATA_HANDLERS.Remove(this);

        if (BoltGameStarter.Instance.BoltRunning)
        {
            
            // Without a ready snapshot there is nothing to announce.
            if (mOfflinePlayersData == null)
            {
                return;
            }
            for (int i = 0; i < mOfflinePlayersData.Count; i++)
            {
                if (string.IsNullOrEmpty(mOfflinePlayersData[i].userName))
                {
                    continue;
                }

                KSNotificationManager.Instance.ShowMessage(mOfflinePlayersData[i].userName + LocalizationManager.GetTermTranslation("online_player_left"));

                GlobalEvents.Dispatch("PlayerMenuDataPlayerLeft", mOfflinePlayersData[i].userId);
                
            }

        }

    }

    public void SetReady()
    {
        state.ready = true;
    }

    public bool IsReady
    {
        get
        {
            if (!state.ready)
            {
                return false;
            }

            // Every player also needs a nonzero teamId; an empty players list passes All, so then
            // ready alone decides.
            return state.players.Slinq().All(data => data.teamId != 0);
        }
    }
}
