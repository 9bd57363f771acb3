/*
 * Stats slot for one online player that listens for two global events matching the player's UID.
 * Either event confirms the slot without syncing, and a synced confirm marks the player ready.
 * SetData must run before the events matter, and Destroy unregisters the same two handlers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Smooth.Slinq;

public class XboxOneOnlineStatsSlot : BaseStatsScreen.BaseStatSlot {

    protected PlayerMenuData mData;
    protected string mUID;

    public XboxOneOnlineStatsSlot(pumpkin.display.MovieClip aVisual, GameObject aSlotTextsContainer, List<EStats> aStats) : base(aVisual, aSlotTextsContainer, aStats) {

    }

    public void SetData(PlayerMenuData aData) {
        mData = aData;
        // The UID is cached so events can be matched without touching mData.
        mUID = aData.state.UID;
        GlobalEvents.RegisterEvent("PlayerMenuDataPlayerLeft", OnPlayerLeft);
        GlobalEvents.RegisterEvent("PlayerMenuDataStatsReadyChangedEvent", OnStatsReadyChanged);
    }

    public override void Destroy() {
        base.Destroy();
        GlobalEvents.UnregisterEvent("PlayerMenuDataPlayerLeft", OnPlayerLeft);
        GlobalEvents.UnregisterEvent("PlayerMenuDataStatsReadyChangedEvent", OnStatsReadyChanged);
    }

    private void OnStatsReadyChanged(GlobalEventObject obj) {
        // A non-string parameter gives null, which never equals the UID, so the event is ignored.
        if(!string.IsNullOrEmpty(mUID) && mUID.Equals(obj.parameters[0] as string)) {
            // False passes no sync, so the player's ready state is not changed in return.
            Confirm(false);
        }
    }

    private void OnPlayerLeft(GlobalEventObject obj) {
        if(!string.IsNullOrEmpty(mUID) && mUID.Equals(obj.parameters[0] as string)) {
            Confirm(false);            
        }
    }

    protected override void Confirm(bool aSync) {
        base.Confirm(aSync);
        // Only a synced confirm marks the player ready, and only once SetData has supplied the
        // data.
        if(aSync && mData != null) {
            mData.ChangeReady(true);
        }
    }
}
