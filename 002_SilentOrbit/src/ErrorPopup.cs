/*
 * Single-button message popup: SetupPopup sets the button label, then picks the localized title
 * and body texts for the given popup type. HandlePopupCondition closes the popup when a player
 * presses cancel and the optional close check agrees. AdditionalPositioningOperations places the
 * button below the content, and OnHideAlphaValueTweened fades the button along with the popup. The
 * nested PopupButton groups the button's container, sprite and label.
 */
using UnityEngine;
using Smooth.Slinq;
using Smooth.Delegates;
using I2.Loc;

public class ErrorPopup : BaseKSPopup
{
    protected PopupButton mButton;
    /// <summary>
    /// Extra close condition, assigned only in ShowError from mAdditionalData[0]; while it is null,
    /// any cancel closes the popup.
    /// </summary>
    protected System.Func<AbstractControls, bool> mAdditionalLogicToClose;

    protected override void Awake()
    {
        base.Awake();

        mButton = new PopupButton(gameObject.GetChildByName("Button"));
    }

    protected override void HandlePopupCondition()
    {
        for (int i = 0; i < mControls.Count; i++)
        {
            mControls[i].OverriddenControls = false;

            // Cancel closes only when CheckAdditionalLogic passes, and the loop stops at the first
            // control that closes the popup.
            if (mControls[i].Cancel && CheckAdditionalLogic(mControls[i]))
            {
                Hide(mControls[i]);
                return;
            }
        }

        // When no control closed the popup, every control known to ControlsManager is overridden,
        // not only the ones in mControls.
        ControlsManager.Instance.AllControls.Slinq().ForEach((controls) =>
        {
            controls.OverriddenControls = true;
        });
    }

    protected bool CheckAdditionalLogic(AbstractControls aControls)
    {
        return mAdditionalLogicToClose == null || mAdditionalLogicToClose(aControls);
    }

    protected override void SetupPopup(EPopupTypes aType)
    {
        CommonButtonSetup();

        // Types not listed here keep whatever title and body text the meshes already hold.
        if (aType == EPopupTypes.ERROR)
            ShowError();
        else if (aType == EPopupTypes.LOGGED_OUT_USER)
            ShowGenericPopup("popup_user_logged_out_title", "popup_user_logged_out_text");
        else if (aType == EPopupTypes.USER_ALREADY_SIGNED_IN)
            ShowAlreadyLoggedIn();
        else if (aType == EPopupTypes.MAIN_USER_SIGNOUT_IMPOSSIBLE)
            ShowGenericPopup("popup_main_user_no_signout_title", "popup_main_user_no_signout_text");
        else if (aType == EPopupTypes.MATCHMAKING_FAILED)
            ShowGenericPopup("popup_matchmaking_failed_title", "popup_matchmaking_failed_text");
        else if (aType == EPopupTypes.NO_XBOX_GOLD)
            ShowGenericPopup("popup_no_live_gold_title", "popup_no_live_gold_text");
        else if (aType == EPopupTypes.ONLINE_BANNED)
            ShowGenericPopup("popup_online_banned_title", "popup_online_banned_text");
        else if (aType == EPopupTypes.HOST_DISCONNECTED)
            ShowGenericPopup("popup_host_disconnected_title", "popup_host_disconnected_text");
        else if (aType == EPopupTypes.FAILED_REGISTER_MATCHMAKING)
            ShowGenericPopup("popup_failed_register_matchmaking_title", "popup_failed_register_matchmaking_text");
        else if (aType == EPopupTypes.GAME_FULL)
            ShowGenericPopup("popup_game_is_full_title", "popup_game_is_full_text");
        else if (aType == EPopupTypes.NO_USER_LINKED_CONTROLLER)
            ShowGenericPopup("popup_no_user_linked_to_controller_title", "popup_no_user_linked_to_controller_text");
        else if (aType == EPopupTypes.DLC_PURCHASED)
            ShowGenericPopup("popup_dlc_purchase_title", "popup_dlc_purchase_text");
        else if (aType == EPopupTypes.INVITE_MATCH_FAILED)
            ShowGenericPopup("popup_invite_match_failed_title", "popup_invite_match_failed_text");
        else if (aType == EPopupTypes.XBOX_LIVE_UNREACHABLE)
            ShowGenericPopup("popup_live_unreachable_title", "popup_live_unreachable_text");

        base.SetupPopup(aType);
    }

    protected virtual void CommonButtonSetup()
    {
        mButton.ButtonTextMesh.text = LocalizationManager.GetTermTranslation("popup_controller_disconnect_button");
        mButton.ButtonTextMesh.Commit();
    }

    private void ShowAlreadyLoggedIn()
    {
        SetTextMeshText(TITLE_TXT_MESH, LocalizationManager.GetTermTranslation("popup_user_already_logged_in_title"));
        string text = LocalizationManager.GetTermTranslation("popup_user_already_logged_in_text");
        // mAdditionalData[0] supplies the user name that replaces the {{username}} placeholder in
        // the translated text.
        SetTextMeshText(TEXT_TXT_MESH, text.Replace("{{username}}", mAdditionalData[0] as string));
    }

    protected void ShowError()
    {
        // The close check is read only when mAdditionalData has an entry; an entry of another type
        // becomes null, which lets cancel close freely.
        mAdditionalLogicToClose = (mAdditionalData != null && mAdditionalData.Length > 0) ? (mAdditionalData[0] as System.Func<AbstractControls, bool>) : null;

        SetTextMeshText(TITLE_TXT_MESH, LocalizationManager.GetTermTranslation("popup_controller_disconnect_title"));
        SetTextMeshText(TEXT_TXT_MESH, LocalizationManager.GetTermTranslation("popup_controller_disconnect_text"));
    }

    private void ShowGenericPopup(string aTitleLocalization, string aTextLocalization)
    {
        SetTextMeshText(TITLE_TXT_MESH, LocalizationManager.GetTermTranslation(aTitleLocalization));
        SetTextMeshText(TEXT_TXT_MESH, LocalizationManager.GetTermTranslation(aTextLocalization));
    }

    protected override void OnHideAlphaValueTweened(float obj)
    {
        base.OnHideAlphaValueTweened(obj);
        // The button fades opposite to the tween value: obj 0.25 gives alpha 0.75, and obj 1 makes
        // it fully transparent.
        Color c = new Color(1.0f, 1.0f, 1.0f, 1.0f - obj);
        mButton.ButtonSprite.color = c;
        mButton.ButtonTextMesh.color = c;
    }

    protected override Bounds AdditionalPositioningOperations(Bounds aBaseBounds)
    {
        // The bounds are measured before the container moves.
        Bounds bounds = mButton.Container.ComputeBounds();
        Transform t = mButton.Container.transform;
        t.position = aBaseBounds.center;
        // Drops the button below the content by half the content height plus 1.25 times half the
        // button height: with content 4 units tall and a button 2 units tall, it moves down 2 +
        // 1.25 = 3.25.
        t.SetLocalY(t.localPosition.y - (aBaseBounds.size.y / 2.0f + (bounds.size.y / 2.0f * 1.25f)));
        // Shifts x by the gap between the button's bounds centre, measured before the move, and
        // its new position.
        t.SetLocalX(t.localPosition.x - (bounds.center.x - t.position.x));
        // A small negative z keeps the button just off the content's plane.
        t.SetLocalZ(-0.0001f);

        // The container is measured again after the move, so the returned bounds include the
        // button where it now sits.
        aBaseBounds.Encapsulate(mButton.Container.ComputeBounds());

        return aBaseBounds;
    }

    public class PopupButton
    {
        protected GameObject mContainer;
        protected tk2dSprite mButtonSprite;
        protected tk2dTextMesh mButtonTextMesh;

        public PopupButton(GameObject aButtonContainers)
        {
            mContainer = aButtonContainers;
            // The first sprite and the first text mesh found under the container become the
            // button's graphic and label.
            mButtonSprite = aButtonContainers.GetComponentInChildren<tk2dSprite>();
            mButtonTextMesh = aButtonContainers.GetComponentInChildren<tk2dTextMesh>();
        }


        #region Properties

        public GameObject Container
        {
            get
            {
                return mContainer;
            }
        }

        public tk2dSprite ButtonSprite
        {
            get
            {
                return mButtonSprite;
            }
        }

        public tk2dTextMesh ButtonTextMesh
        {
            get
            {
                return mButtonTextMesh;
            }
        }

        public Bounds Bounds
        {
            get
            {
                // Combines the sprite bounds with the estimated size of the current label text.
                Bounds bounds = mButtonSprite.GetBounds();
                bounds.Encapsulate(mButtonTextMesh.GetEstimatedMeshBoundsForString(mButtonTextMesh.text));

                return bounds;
            }
        }
        #endregion
    }
}
