/*
 * Online team selection slot bound to one PlayerMenuData. Only a slot whose entity is owned
 * locally sends a TeamChangeRequest to the server. It then stays locked until a matching
 * PlayerMenuDataTeamChangedEvent moves it or MoveFailed clears the lock. Handlers match events on
 * the entity's UID, and a matching PlayerMenuDataPlayerLeft turns the slot into a bot slot with
 * its current skin.
 */
using UnityEngine;

public class XboxOneOnlineTeamSelectionSlot : NewTeamSelectionSlot
{
    protected bool mWaitingForServer;
    
    protected PlayerMenuData mData;

    protected bool mLocked;

    public override void OnMenuShown()
    {
        GlobalEvents.RegisterEvent("PlayerMenuDataTeamChangedEvent", OnTeamChanged);
        GlobalEvents.RegisterEvent("PlayerMenuDataPlayerLeft", OnPlayerLeft);
    }

    public override void OnMenuHidden()
    {
        GlobalEvents.UnregisterEvent("PlayerMenuDataTeamChangedEvent", OnTeamChanged, true);
        GlobalEvents.UnregisterEvent("PlayerMenuDataPlayerLeft", OnPlayerLeft, true);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvents.UnregisterEvent("PlayerMenuDataTeamChangedEvent", OnTeamChanged, true);
        GlobalEvents.UnregisterEvent("PlayerMenuDataPlayerLeft", OnPlayerLeft, true);
    }

    protected override void DoMove(int aTeam)
    {
        // Move requests from slots owned by other peers are dropped.
        if (!mData.entity.isOwner)
        {
            return;
        }

        Debug.Log("MOVING HERE HUZZAH WITH TEAM = " + aTeam);


        // Stays locked until the server answer arrives through OnTeamChanged or MoveFailed;
        // ShouldLockUpdate reads this flag.
        mLocked = true;

        var evnt = TeamChangeRequest.Create(Bolt.GlobalTargets.OnlyServer);

        evnt.UID = mData.state.UID;
        evnt.team = aTeam;
        evnt.Send();
    }

    public void MoveFailed()
    {
        mLocked = false;
        AudioController.Play(ESound.SelectDisabled.ToString());
    }

    public void Unlock()
    {
        mLocked = false;
    }

    public override void MoveToTeam(int aTeam)
    {
        base.MoveToTeam( aTeam );

        Debug.Log("MOVE TO TEAM! = " + aTeam);
    }

    private void OnPlayerLeft(GlobalEventObject obj)
    {
        // Ignores detached entities and other players; the event's first parameter is compared
        // with this slot's UID.
        if (mData == null || !mData.entity.isAttached || !mData.state.UID.Equals(obj.parameters[0] as string))
        {
            return;
        }

        SetupBotSlot(mSkinId);
    }

    private void OnTeamChanged(GlobalEventObject obj)
    {
        if (mData == null || !mData.entity.isAttached)
        {
            return;
        }

        // parameters[0] is the UID and parameters[1] is the new team id.
        if(mData.state.UID != (obj.parameters[0] as string))
        {
            return;
        }

        Debug.Log("TEAM CHANGED VIA STATES! = " + obj.parameters[1]);

        // The server's answer clears the lock and applies the team.
        mLocked = false;
        MoveToTeam((int)obj.parameters[1]);
    }

    public void SetData(PlayerMenuData aData)
    {
        mData = aData;
    }

    public PlayerMenuData Data
    {
        get { return mData; }
    }

    protected override bool ShouldLockUpdate
    {
        get
        {
            return base.ShouldLockUpdate || mLocked;
        }
    }


    public override bool HandledByMe
    {
        get
        {
            // A slot without data is never handled locally.
            return mData != null? mData.entity.isOwner: false;
        }
    }

    public string UID
    {
        get
        {
            // Null when there is no data or state, so GetSlotByUID never matches such a slot.
            return mData != null && mData.state != null? mData.state.UID: null;
        }
    }

    public void Lock()
    {
        mLocked = true;
    }
}
