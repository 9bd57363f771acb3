// this is a utility class that helps when logging in to load all of a user's character
// and platform data so that they're all ready to go once they're logged in
public static class GameUserDataLoader
{
    private static WaitingPopup mPopup;
    private static PlatformUser mCurrentUserHandled;
    
    /// <summary>
    /// This is used to handle loading user data from all available data sources.
    /// It's called from all over the place, because everything needs to get the data
    /// in some way, and should all go through this
    /// </summary>
    public static void LoadUserData(PlatformUser aUser)
    {
        // setup response to the two events
        GlobalEvents.RegisterEvent("AllStorageLoadedEvent", OnStorageLoadedInfo);
        GlobalEvents.RegisterEvent("FailedToLoadStorage", OnStorageLoadingFailure);

        mCurrentUserHandled = aUser;

        // show a popup while we wait on the storage to load
        mPopup = ChainsawSingleton<PopupSpawner>.Instance.ShowPopup(EPopupTypes.WAITING_STORAGE) as WaitingPopup;
        
        // kick off storage loading
        PlatformManager.StatsTracker.RequestUserStats(aUser);
        // Stats are only requested; completion waits on storage events alone.
        PlatformManager.Storage.LoadStorageForUser(aUser);
    }


    private static void OnStorageLoadingFailure(GlobalEventObject obj)
    {
        // if this fails, storage not loaded, keep trying until it does
        PlatformManager.Storage.LoadStorageForUser(mCurrentUserHandled);
    }

    private static void OnStorageLoadedInfo(GlobalEventObject obj)
    {
        // once storage is loaded, we're ready to go, we can stop this for next time
        GlobalEvents.UnregisterEvent("AllStorageLoadedEvent", OnStorageLoadedInfo);
        GlobalEvents.UnregisterEvent("FailedToLoadStorage", OnStorageLoadingFailure);
        
        // dispatch the event *after* the popup is hidden
        // makes it much more obvious in subsequent event methods
        mPopup.OnPopupHidden += OnPopupHidden;
        // Subscribing before DoneWaiting makes sure the hide callback is not missed if the popup
        // hides right away.
        mPopup.DoneWaiting();
    }
    
    private static void OnPopupHidden()
    {
        // Unsubscribe first so the completion event fires only once per popup.
        mPopup.OnPopupHidden -= OnPopupHidden;

        // finally, dispatch our event to say all player data was actually loaded successfully 
        GlobalEvents.Dispatch("GameUserDataLoadedEvent", new object[0]);
    }
}
