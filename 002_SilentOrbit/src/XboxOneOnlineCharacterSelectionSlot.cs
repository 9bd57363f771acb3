/*
 * Slot for one networked player, tied to its PlayerMenuData. A local player's skin browsing is
 * pushed to that data, and a pick is sent to the server as a request that locks the slot. A remote
 * player's slot follows skin-change events instead. ConfirmSelection, called by the menu or when
 * the data is bound, finalizes the pick.
 */
using pumpkin.display;
using UnityEngine;
using Bolt;

public class XboxOneOnlineCharacterSelectionSlot : CharacterSelectionSlot
{
    private PlayerMenuData mData = null;

    public XboxOneOnlineCharacterSelectionSlot(MovieClip aVisual, MovieClip aShadow, CharacterSelectionMenu aMenu) 
        : base(aVisual, aShadow, aMenu)
    {
        mShowNametag = true;
        // Every slot receives every skin change, and OnSkinChanged filters by UID.
        GlobalEvents.RegisterEvent(PlayerMenuData.SkinChangedEvent, OnSkinChanged);
    }

    public void SetPlayerMenuData(PlayerMenuData aData)
    {
        mData = aData;

        // A player who confirmed before this slot was bound is shown as confirmed straight away.
        if (mData.state.characterSelected)
            ConfirmSelection(mData.state.skinId);
    }

    public void ClearUser()
    {
        mData = null;
    }

    private void OnSkinChanged(GlobalEventObject aEvent)
    {
        var uid = aEvent.parameters[0] as string;
        // Only the slot of a remote player whose UID matches, and which is not locked, follows the
        // change.
        if (mData == null || mData.entity.isOwner || !mData.state.UID.Equals(uid) || mIsLocked) return;
        AudioController.Play(ESound.Next2_3d.ToString(), mSoundPosition);
        SetToCharacterFromDataWithControls(mData.state.skinId, null);
    }

    protected override void Select()
    {
        if (mJoined.CanJoin())
        {
            var evnt = CharacterSelectionRequest.Create(GlobalTargets.OnlyServer);
            evnt.skinId = mCurrentSkin;
            evnt.uid = mData.state.UID;
            evnt.Send();
            // The lock stays until the menu calls ConfirmSelection or ClearLock.
            mIsLocked = true;
        }
    }

    public override void Leave()
    {
        // Only the first local player's leave action exits, through the menu's GoBack.
        if (isFirst)
            mMenu.GoBack();
    }

    public override void Update()
    {
        // Cancel is checked before the lock, so the first player can leave even after confirming.
        if (mControls != null && mControls.Cancel && isFirst)
        {
            Leave();
            return;
        }

        if (mControls == null || mIsLocked)
            return;

        UpdateControls();
    }

    protected override void SkinChanged()
    {
        if (mData == null) return;

        mData.ChangeSkin(mCurrentSkin);
    }

    public override void DoCancel()
    {

    }

    public override void CancelSelection(bool aForce)
    {

    }

    public void ConfirmSelection(int aSkinId)
    {
        // A local slot redraws through its controls, and a remote one through its platform user.
        if (mControls != null)
            SetToCharacterFromDataWithControls(aSkinId, mControls);
        else
            SetToCharacterFromDataWithPlatformUser(aSkinId, mUser);

        mData.ChangeCharacterSelected(true);

        mJoined.Select();
        mMenu.PlayerSelect(aSkinId, this);
        mIsSelected = true;
        mIsLocked = true;
        mNametagHandler.Select();
    }

    public void ClearLock()
    {
        mIsLocked = false;
    }

    /// <summary>
    /// Returns an empty string when no data or state is bound.
    /// </summary>
    public string UID { get{ return ((mData != null) && (mData.state != null) ? mData.state.UID : string.Empty); } }
}
