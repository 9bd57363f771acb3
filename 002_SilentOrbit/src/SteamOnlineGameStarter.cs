/*
 * Starts an online match over Steam and Bolt. The lobby owner starts the server in
 * DoStartOnlineGame, then WaitForPlayers broadcasts a join notice carrying the server's Steam id
 * over lobby chat, and each other member connects to that id in OnClientJoinGameNotification. The
 * host polls until enough clients are connected and have map data, then loads the map loader
 * scene. When Bolt shuts down during an online session not yet handled elsewhere, the player is
 * returned to lobby selection and the lobby is left.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Steamworks;

public class SteamOnlineGameStarter : BoltGameStarter
{
    const string START_MENUS = "StartMenus";

    protected override void Start()
    {
        SteamLobbyManager.ChatHandler.OnClientJoinGameNotification += OnClientJoinGameNotification;

        GlobalEvents.RegisterEvent("BoltShutdownDoneEvent", OnShutdownDone);
    }

    void OnShutdownDone(GlobalEventObject obj)
    {
        if (!DataManager.Instance.IsOnline || DataManager.Instance.OnlineLeavingHandled)
        {
            return;
        }

        // Outside the menu scene the player goes back to the menus; inside it, lobby selection is
        // shown, and only the transition is hidden if that menu is already current.
        if (Application.loadedLevelName != START_MENUS)
        {
            MenuNavigator.Instance.GoBackToMenus(true);
        }
        else
        {
            if (BaseTransitioningMenu.CurrentMenu == LobbySelectionMenu.Instance)
            {
                Transition.Instance.Hide();
            }
            else
            {
                BaseTransitioningMenu.CurrentMenu.TransitionToNextMenu(LobbySelectionMenu.Instance);
            }
        }

        SteamLobbyManager.Instance.LeaveLobby();
    }

    protected override void OnDestroy()
    {
        SteamLobbyManager.ChatHandler.OnClientJoinGameNotification -= OnClientJoinGameNotification;

        GlobalEvents.UnregisterEvent("BoltShutdownDoneEvent", OnShutdownDone);
    }

    public void DoStartOnlineGame()
    {
        DataManager.Instance.IsOnline = true;
        if (SteamLobbyManager.Instance.IsLobbyOwner)
        {
            KSNetworkUtils.StartServer();
        }
    }

    /// <summary>
    /// Polls twice a second. The host is itself a lobby member, so with 4 members the game starts
    /// once 3 ClientDataHandler objects exist and 3 clients have map data; the counter is then
    /// reset for the next match.
    /// </summary>
    protected override IEnumerator WaitForPlayers()
    {
        SteamClientJoinGameNotification joinGame = new SteamClientJoinGameNotification(BoltSteamServer.SteamId.m_SteamID);

        SteamLobbyManager.Instance.SendLobbyData(EChatMessageType.CLIENTS_JOIN_GAME_NOTIFICATION, joinGame);
        while (true)
        {
            yield return new WaitForSeconds(0.5f);

            int nbrPlayers = FindObjectsOfType<ClientDataHandler>().Length;

            if (nbrPlayers >= SteamLobbyManager.Instance.AllLobbyUsers.Count - 1 && mNbrClientHasMapData >= SteamLobbyManager.Instance.AllLobbyUsers.Count - 1)
            {
                Debug.Log("START GAME");
                BoltNetwork.LoadScene(MAP_LOADER);
                mNbrClientHasMapData = 0;
                yield break;
            }
        }
    }

    /// <summary>
    /// The host receives its own broadcast and ignores it. hostName carries the host's Steam id as
    /// a number, which is turned back into a CSteamID to connect.
    /// </summary>
    protected void OnClientJoinGameNotification(SteamClientJoinGameNotification aNotification)
    {
        if(BoltNetwork.isServer)
        {
            return;
        }

        mOnBoltStartedClient = KSNetworkUtils.ConnectClient(new CSteamID(aNotification.hostName));
    }
}
