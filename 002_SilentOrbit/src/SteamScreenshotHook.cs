/// <summary>
/// Takes over Steam's screenshot key and answers each request by calling
/// ScreenShot.Instance.TakeSnapshot. When a playing character's type matches the WHITE skin, the
/// white overlay camera is enabled first. An OnSnapshotTaken handler then disables it again.
/// </summary>
public class SteamScreenshotHook : ChainsawBehaviour
{
    private Steamworks.Callback<Steamworks.ScreenshotRequested_t> mScreenshotCallback;

    void Start()
    {
        // The callback is kept in a field so that it stays referenced while registered.
        mScreenshotCallback = Steamworks.Callback<Steamworks.ScreenshotRequested_t>.Create(OnScreenshotRequest);
        // With hooking on, Steam raises ScreenshotRequested_t for the game to handle instead of
        // capturing the screen itself.
        Steamworks.SteamScreenshots.HookScreenshots(true);
    }
    
    void Update()
    {
    }

    void OnScreenshotRequest(Steamworks.ScreenshotRequested_t aCallback)
    {
        if(WhiteChosen())
        {
            HandleWhiteOverlay();
            ScreenShot.Instance.OnSnapshotTaken += OnScreenshotTaken;
        }
        
        ScreenShot.Instance.TakeSnapshot();
    }
    
    void HandleWhiteOverlay()
    {
        var overlay = WhiteCameraOverlay.Instance.gameObject;
        overlay.GetComponent<UnityEngine.Camera>().enabled = true;
    }
    
    void OnScreenshotTaken()
    {
        var overlay = WhiteCameraOverlay.Instance.gameObject;
        overlay.GetComponent<UnityEngine.Camera>().enabled = false;
    }
    
    bool WhiteChosen()
    {
        if(DataManager.Instance.PlayingCharacters == null)
        {
            return false;
        }
        return DataManager.Instance.PlayingCharacters.Exists(player => player.characterType == CharacterSelectVisuals.WHITE.SkinId - 1);
    }
}
