/*
 * On confirm, locks the menu and waits until the transition overlay is fully shown. It then asks
 * the platform whether the first control may play online. If permission is granted, the menu moves
 * to the player-join menu. Otherwise it unlocks, hides the overlay and, if the request itself
 * failed, shows an unreachable-service popup.
 */
using UnityEngine;

public class OnlineMultiplayerItem : MainMenuItem
{
    #region public
    protected override void Awake()
    {
        base.Awake();
    }

    public override void OnConfirmSelection(AbstractControls aControls)
    {
        mMenu.Locked = true;
            
        if (Transition.Instance.IsShown)
        {
            // If the overlay is already shown, the request goes out at once.
            OnTrasitionIdleReached();
        }
        else
        {
            Transition.Instance.TransitionIdleReached += OnTrasitionIdleReached;
            Transition.Instance.Show();
        }
   }
    #endregion

    #region private
    private void OnTrasitionIdleReached()
    {
        // Unsubscribing first makes the handler run once per confirm.
        Transition.Instance.TransitionIdleReached -= OnTrasitionIdleReached;
        PlatformManager.Core.RequestMultiplayerAvailability(ControlsManager.Instance.FirstControl, OnPlatformAvailabilityResponse);
    }

    private void OnPlatformAvailabilityResponse(bool aCallSuccess, bool aPermissionGranted)
    {
        if (aPermissionGranted)
        {
            mMenu.TransitionToNextMenu(PlayerJoinMultiMenu.Instance);
        }
        else
        {
            mMenu.Locked = false;
            Transition.Instance.Hide();

            // A successful call that denies permission returns to the menu without a popup.
            if (!aCallSuccess)
            {
                ChainsawSingleton<PopupSpawner>.Instance.ShowPopup(EPopupTypes.XBOX_LIVE_UNREACHABLE);
            }
        }
    }
    #endregion
}
