/// <summary>
/// Menu item that starts online matchmaking when confirmed. It locks the menu, shows the screen
/// transition and subscribes to the invite-cancel and matchmaking-failed global events. When the
/// transition goes idle, it unhooks itself, starts matchmaking for the first control's user and
/// shows a cancelable matchmaking popup. The popup's cancel stops matchmaking and returns to the
/// online mode menu, as does failure. An invite cancel closes the popup and registers for
/// MATCHMAKING_CANCELED before asking to cancel, then goes to the main menu once that event
/// arrives. Each exit first unregisters both events registered on confirm.
/// </summary>
public class OnlineModeMatchmaking : AbstractMenuItem
{
	public override void OnConfirmSelection(AbstractControls aControls)
	{
		mMenu.Locked = true;

		Transition.Instance.TransitionIdleReached += OnTransitionIdleReached;
		Transition.Instance.Show();

		GlobalEvents.RegisterEvent("CANCEL_MATCHMAKING_AFTER_INVITE", CancelMatchmakingAfterInvite);
		GlobalEvents.RegisterEvent("MatchmakingFailedEvent", OnMatchmakingFailed);
	}

	private void OnMatchmakingFailed(GlobalEventObject obj)
	{
		UnregisterEvents();

		mMenu.TransitionToNextMenu(OnlineModeSelectMenu.Instance);
		HideMatchmakingPopup();
	}

	private void HideMatchmakingPopup()
	{
		var popup = ChainsawSingleton<PopupSpawner>.Instance.GetActivePopupOfType<CancelableWaitingPopup>(EPopupTypes.MATCHMAKING_POPUP);
		if (popup != null)
		{
			popup.DoneWaiting();
		}
	}

	private void OnConnectionDone(GlobalEventObject obj)
	{
		UnregisterEvents();

		HideMatchmakingPopup();
		mMenu.TransitionToNextMenu(XboxOneOnlineLevelSelect.OnlineLevelSelectInstance);
	}

	private void UnregisterEvents()
	{
		GlobalEvents.UnregisterEvent("MatchmakingFailedEvent", OnMatchmakingFailed);
		GlobalEvents.UnregisterEvent("CANCEL_MATCHMAKING_AFTER_INVITE", CancelMatchmakingAfterInvite);
	}

	private void OnTransitionIdleReached()
	{
		Transition.Instance.TransitionIdleReached -= OnTransitionIdleReached;
		// We are now in "looking for match" mode

		PlatformManager.OnlineStarter.StartMatchmaking(ControlsManager.Instance.FirstControl.User);
		ChainsawSingleton<PopupSpawner>.Instance.ShowPopup(EPopupTypes.MATCHMAKING_POPUP, OnMatchmakingCancel, ControlsManager.Instance.FirstControl);
	}

	private void CancelMatchmakingAfterInvite(GlobalEventObject aEventObject)
	{
		UnregisterEvents();

		HideMatchmakingPopup();
		GlobalEvents.RegisterEvent("MATCHMAKING_CANCELED", OnMatchmakingCancelAfterInvite);
		PlatformManager.OnlineStarter.CancelMatchmaking();
	}

	private void OnMatchmakingCancelAfterInvite(GlobalEventObject aEventObj)
	{
		GlobalEvents.UnregisterEvent("MATCHMAKING_CANCELED", OnMatchmakingCancelAfterInvite);
		mMenu.TransitionToNextMenu(MainMenu.Instance);
	}

	private void OnMatchmakingCancel(AbstractControls aControls)
	{
		UnregisterEvents();

		PlatformManager.OnlineStarter.CancelMatchmaking();
		mMenu.TransitionToNextMenu(OnlineModeSelectMenu.Instance);
	}
}
