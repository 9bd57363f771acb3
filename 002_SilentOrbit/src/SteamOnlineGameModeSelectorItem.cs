/// <summary>
/// Game mode selector for the lobby: hover works only for the owner, and confirming starts level
/// selection.
/// </summary>
public class SteamOnlineGameModeSelectorItem : OnlineGameModeSelector
{
    public override void OnConfirmSelection(AbstractControls aControls)
    {
        (mMenu as LobbyLevelSelectMenu).DoHostLevelSelection();
    }

    public override void OnMouseEnter()
    {
        if (SteamLobbyManager.Instance.IsLobbyOwner)
            base.OnMouseEnter();
    }
}
