/*
 * Drives the leave flow for online menus. It locks the calling menu, plays a cancel sound and
 * shows a leave confirmation popup. Cancel unlocks the stored menu; accept calls its OnQuit and
 * shows the transition.
 */
using System;

public static class XboxOneOnlineMenuUtils
{
    /// <summary>
    /// Only one menu is tracked; a second call replaces it.
    /// </summary>
    private static BaseTransitioningMenu mHandlingMenu;

	public static void HideLeaveConfirmationPopup()
	{
		ConfirmationPopup popup = PopupSpawner.Instance.GetActivePopupOfType<ConfirmationPopup>(EPopupTypes.ONLINE_MENU_LEAVE_CONFIRMATION);

		if (popup != null)
		{
			popup.ForceHide();
		}
	}

	public static void HandleQuitConfirmationAndFlow(BaseTransitioningMenu aHandlingMenu)
    {
        mHandlingMenu = aHandlingMenu;
        aHandlingMenu.Locked = true;

        AudioController.Play(ESound.Cancel.ToString());

        PopupSpawner.Instance.ShowPopup(EPopupTypes.ONLINE_MENU_LEAVE_CONFIRMATION,null, ControlsManager.Instance.FirstControl, new Action(OnAcceptQuit) ,new Action(OnCancelQuit));
    }

    private static void OnCancelQuit()
    {
        mHandlingMenu.Locked = false;
        mHandlingMenu = null;
    }

    private static void OnAcceptQuit()
    {
        mHandlingMenu.OnQuit();

        Transition.Instance.TransitionIdleReached += OnQuitTransitionShown;
        Transition.Instance.Show();
    }

    private static void OnQuitTransitionShown()
    {
        // Unsubscribes, so the handler runs once per shown transition.
        Transition.Instance.TransitionIdleReached -= OnQuitTransitionShown;
    }
}
