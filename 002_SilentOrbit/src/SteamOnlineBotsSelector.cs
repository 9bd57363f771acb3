/// <summary>
/// Bot difficulty selector for the lobby: only the owner gets hover, confirming starts the lobby's
/// level selection, and the player count comes from the lobby's "nbrPlayers" data, which is 0 when
/// unset and 1 outside a lobby.
/// </summary>
public class SteamOnlineBotsSelector : BotsDifficultySelector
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

    protected override int NumberPlayers
    {
        get
        {
            if (SteamLobbyManager.Instance.IsInLobby)
            {
                string data = SteamLobbyManager.Instance.GetLobbyData("nbrPlayers");
                return string.IsNullOrEmpty(data) ? 0 : int.Parse(data);
            }
            return 1;
        }
    }
}
