/*
 * Invite slot that can be filled either from a platform user or from a bare UID and gamer name,
 * and keeps that UID for lookup.
 */
using pumpkin.display;
using UnityEngine;
using I2.Loc;

public class XboxOneFriendsInviteSlot : BasePlayerJoinSlot
{
    protected string mUID = string.Empty;

    public XboxOneFriendsInviteSlot(MovieClip aSlot, BaseCharacterSelectionMenu aMenu) : base(aSlot, aMenu)
    {
        // The empty-state text is the invite prompt, shifted 20 units down.
        mText.text = LocalizationManager.GetTermTranslation("invite_menu_empty");
        mText.y += 20f;
    }

    /// <summary>
    /// Fills the slot without a PlatformUser by setting the name tag and swapping the empty visual
    /// for the joined one. It shows the controller icon rather than the keyboard one.
    /// </summary>
    public void Join(string aUID, string aGamerName)
    {
        mUID = aUID;
        SetNametag(aGamerName);

        mJoined.visible = true;
        mEmpty.visible = false;
        mIsEmpty = false;
        mController.visible = true;
        mKeyboard.visible = false;
    }

    public override void Join(PlatformUser aUser)
    {
        base.Join(aUser);
        mUID = aUser.UID;
    }

    /// <summary>
    /// Empties the slot and tells the menu before the controls are dropped.
    /// </summary>
    public override void Leave()
    {
        mIsEmpty = true;
        mNametagHandler.gameObject.SetActive(false);

        mJoined.visible = false;
        mEmpty.visible = true;

        mMenu.PlayerLeave(this);
        mControls = null;
    }

    public string UID { get{ return mUID; } }
}
