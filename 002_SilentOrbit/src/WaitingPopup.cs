/*
 * Busy popup that no input closes: SetupPopup shows the localized title and text, overrides every
 * player's controls and starts an endless pulse of the popup's scale. DoneWaiting clears the
 * waiting flag, and once the popup is shown, HandlePopupCondition releases the controls, stops the
 * pulse and hides the popup.
 */
using UnityEngine;
using Smooth.Slinq;
using Smooth.Delegates;
using EasyEffects;

public class WaitingPopup : BaseKSPopup
{
    private ScaleByEffect mScaleEffect;
    private Vector3 mStartScale;

    private bool mStillWaiting = true;

    protected override void HandlePopupCondition()
    {
        // Controls stay overridden on every check until waiting ends.
        ControlsManager.Instance.AllControls.Slinq().ForEach((control) =>
        {
            control.OverriddenControls = true;
        });

        // Both conditions are needed: if DoneWaiting comes before the popup is shown, the hide is
        // left to a later call.
        if (!mStillWaiting && mShown)
        {
            ControlsManager.Instance.AllControls.Slinq().ForEach((control) =>
            {
                control.OverriddenControls = false;
            });
            mScaleEffect.Stop();
            Hide(null);
        }
    }

    protected override void SetupPopup(EPopupTypes aType)
    {
        if (aType == EPopupTypes.WAITING_STORAGE)
            ShowGenericWaitingPopup("popup_waiting_storage_title", "popup_waiting_storage_text");
        else if (aType == EPopupTypes.HOST_LEFT_POPUP)
            ShowGenericWaitingPopup("popup_waiting_host_left_title", "popup_waiting_host_left_text");
        else if (aType == EPopupTypes.CREATING_ROOM_POPUP)
            ShowGenericWaitingPopup("popup_create_room_title", "popup_create_room_text");
        else if (aType == EPopupTypes.JOINING_INVITE_ROOM)
            ShowGenericWaitingPopup("popup_join_invite_room_title", "popup_join_invite_room_text");
        else if (aType == EPopupTypes.OPENING_STORE)
            ShowGenericWaitingPopup("popup_dlc_showstore_title", "popup_dlc_showstore_text");
        else if (aType == EPopupTypes.INVITE_MATCHMAKING_WAIT)
            ShowGenericWaitingPopup("popup_wait_matchmaking_title", "popup_wait_matchmaking_text");

        ControlsManager.Instance.AllControls.ForEach((control) =>
        {
            control.OverriddenControls = true;
        });

        base.SetupPopup(aType);
        // Captured after the base setup; both pulse steps snap back to this scale, so the eased
        // steps cannot drift it.
        mStartScale = transform.localScale;
        OnScaleDownDone();
    }

    private void OnScaleUpDone()
    {
        // Starts from the enlarged scale and shrinks by 0.05 over 1.0 with expo ease out; from (1,
        // 1, 1) that goes from (1.05, 1.05, 1) back to (1, 1, 1).
        transform.localScale = this.mStartScale + new Vector3(0.05f, 0.05f);
        mScaleEffect = ScaleByEffect.Create(this.gameObject, new Vector3(-0.05f, -0.05f), 1.0f, Easings.EXPO_EASE_OUT, false);
        mScaleEffect.Start();
        mScaleEffect.OnFinished = OnScaleDownDone;
    }

    private void OnScaleDownDone()
    {
        transform.localScale = mStartScale;
        // Grows by 0.05 in x and y only; each finished step hands over to the other, forming a
        // loop that runs until HandlePopupCondition stops it.
        mScaleEffect = ScaleByEffect.Create(this.gameObject, new Vector3(0.05f, 0.05f), 1.0f, Easings.EXPO_EASE_IN, false);
        mScaleEffect.Start();
        mScaleEffect.OnFinished = OnScaleUpDone;
    }


    private void ShowGenericWaitingPopup(string aTitle, string aText)
    {
        SetTextMeshText(TITLE_TXT_MESH, I2.Loc.LocalizationManager.GetTermTranslation(aTitle));
        SetTextMeshText(TEXT_TXT_MESH, I2.Loc.LocalizationManager.GetTermTranslation(aText));
    }

    public void DoneWaiting()
    {
        mStillWaiting = false;

        HandlePopupCondition();
    }
}
