/*
 * Static helpers that start and stop Bolt sessions, over Steam when DataManager marks the game
 * online and as single player otherwise. They also create the shared network entities. The Steam
 * server path finishes asynchronously in SteamServerStarted, while the Steam client path registers
 * session callbacks in static fields that OnShutdown later unregisters. Other methods register
 * Bolt token classes, spawn map and client player state entities, and tear down connections and
 * scene entities. The cached empty entity and the two Steam callbacks are the only state changed
 * between calls.
 */
using System;
using System.Collections.Generic;
using UdpKit;
using UnityEngine;

using Bolt;
using Steamworks;

public class KSNetworkUtils
{
    /// <summary>
    /// Read once when the class is first used; without the environment variable it falls back to
    /// the local loopback address.
    /// </summary>
    private static readonly string ZEUS_IP_ADDRESS = Environment.GetEnvironmentVariable("ZEUS_IP_ADDRESS") ?? "127.0.0.1";
    private const string EMPTY_STRING = "";
    private const string MAP_LOADER = "MapLoader";
    private static BoltEntity mEmptyEntity;
    /// <summary>
    /// Kept so OnShutdown can unregister them; null when no Steam client session was started or
    /// after shutdown.
    /// </summary>
    private static Callback<P2PSessionRequest_t> SteamSessionRequestCallback;
    private static Callback<P2PSessionConnectFail_t> SteamSessionConnectFailed;

    /// <summary>
    /// We can't instantiate custom BoltEntities through code. We create a hardcoded canvas in the scene.
    /// Server needs to know that scene entity so we are able to instantiate BoltEntities without prefabs for custom RPCs
    /// </summary>
    public static BoltEntity EmptyEntity
    {
        get
        {
            // Unity's overloaded == also treats a destroyed entity as null, so the lookup runs
            // again after a scene change; it throws if the scene has no BoltEmptyEntity.
            if (mEmptyEntity == null)
            {
                mEmptyEntity = GameObject.FindObjectOfType<BoltEmptyEntity>().GetComponent<BoltEntity>();
            }
            return mEmptyEntity;
        }
    }

    public static void ClearConnection()
    {
        // The server disconnects every client and notifies BoltGameStarter before Bolt itself is
        // shut down; a client only shuts down.
        if (BoltNetwork.isServer)
        {
            foreach (var item in BoltNetwork.connections)
            {
                item.Disconnect();
            }


            BoltGameStarter.Instance.IsShuttingDown();
        }

        //Shuts down all connections
        BoltLauncher.Shutdown();

        if (PingDisplay.Instance != null)
        {
            GameObject.Destroy(PingDisplay.Instance.gameObject);
        }
    }

    public static void OnShutdown()
    {        
        // Offline sessions never created Steam objects, so nothing is done.
        if (DataManager.Instance.IsOnline)
        {
            if (SteamSessionConnectFailed != null)
            {
                SteamSessionConnectFailed.Unregister();
                SteamSessionConnectFailed = null;
            }

            if (SteamSessionRequestCallback != null)
            {
                SteamSessionRequestCallback.Unregister();
                SteamSessionRequestCallback = null;
            }

            // Tears down whichever Steam side this peer ran, along with its updater object.
            if (BoltNetwork.isServer)
            {
                BoltSteamServer.Shutdown();
                GameObject.Destroy(BoltSteamServerUpdater.Instance.gameObject);
            }
            else
            {
                BoltSteamClient.Shutdown();
                GameObject.Destroy(BoltSteamClientUpdater.Instance.gameObject);
            }
        }
    }


    public static void ClearScene()
    {
        foreach (var item in BoltNetwork.entities)
        {
            // Only entities this peer owns that don't persist across scene loads are destroyed;
            // the rest are left alone.
            if (!item.persistsOnSceneLoad && item.isOwner)
            {
                BoltNetwork.Destroy(item.gameObject);
            }
        }
    }


    //May not be needed anymore, accroding to BoltSupport, creating a MapLoader everytime you change maps is good practice (basically clear things)
    public static void StartGame()
    {
        StartServer();
    }



    public static void StartServer()
    {
        StartServer((ushort)54321);
    }

    public static void StartServer(ushort aServerPort)
    {
        if (DataManager.Instance.IsOnline)
        {
            ResourcesLoader.Instantiate("Network/BoltSteamServer");
            // Success continues in SteamServerStarted; failure is only logged.
            BoltSteamServer.Start(SteamServerStarted, () =>
                {
                    Debug.Log("STEAM SERVER INIT FAILED");
                });
            
        }
        else
            BoltLauncher.StartSinglePlayer();
    }

    private static void SteamServerStarted()
    {

        Debug.Log("STEAM SERVER STARTED!!");
        // The server's endpoint is the local Steam user's ID, and the Steam platform is set before
        // Bolt starts so the server uses Steam transport.
        UdpEndPoint endPoint = new UdpEndPoint(new UdpSteamID(SteamUser.GetSteamID().m_SteamID));
        BoltLauncher.SetUdpPlatform(new SteamPlatform());
        BoltLauncher.StartServer(endPoint);

    }

    

    private static void OnSteamSessionRequest(P2PSessionRequest_t aRequest)
    {
        // Accepts the P2P session from whichever remote user asked, so their packets can arrive.
        SteamNetworking.AcceptP2PSessionWithUser(aRequest.m_steamIDRemote);
    }

    private static void OnSteamSessionConnectFailed(P2PSessionConnectFail_t aConnectFailed)
    {
        Debug.Log("FAILED TO ESTABLISH CONNECTION TO USER ");
    }

    public static void InitBoltSerializers()
    {
        // BoltNetworkTest calls this from BoltStartDone on both server and client, so each side
        // registers the same classes in the same order.
        BoltNetwork.RegisterTokenClass<ProjectileToken>();
        BoltNetwork.RegisterTokenClass<CharacterSpawnToken>();
        BoltNetwork.RegisterTokenClass<InputControlsToken>();
        BoltNetwork.RegisterTokenClass<CapturableProtocolToken>();
        BoltNetwork.RegisterTokenClass<SimplePositionToken>();
        BoltNetwork.RegisterTokenClass<PlayerMenuDataAttachedToken>();
        BoltNetwork.RegisterTokenClass<MapInfosProtocolToken>();
        BoltNetwork.RegisterTokenClass<PlayerCommandToken>();
        BoltNetwork.RegisterTokenClass<SerialKillerTargetListProtocolToken>();
        BoltNetwork.RegisterTokenClass<SoulCreateProtocolToken>();
        BoltNetwork.RegisterTokenClass<DestroyWallToken>();
    }
    public static void InstantiateNetworkObjects()
    {
        BoltNetwork.Instantiate(BoltPrefabs.NetworkFXRequester);
    }

    public static void CreateMapInfo()
    {
        // Creates a new MapData entity on each call and writes the chosen map's scene name and AI
        // difficulty into its state, with the start time zeroed.
        BoltEntity mapDataEntity = BoltNetwork.Instantiate(BoltPrefabs.MapData);
        IMapData mapData = mapDataEntity.GetState<IMapData>();

        //Setup things here.
        mapData.aiDifficulty = (int)DataManager.Instance.AIDifficulty;
        mapData.mapName = DataManager.Instance.CurrentMap.mapScene;
        mapData.startServerTime = 0f;
    }

    /// <summary>
    /// aHostName is not used; the connection always goes through the Zeus address (setting
    /// ZEUS_IP_ADDRESS, this machine by default) on port 24000.
    /// </summary>
    public static void ConnectClient(string aHostName)
    {
        BoltLauncher.StartClient();
        Bolt.Zeus.Connect(new UdpKit.UdpEndPoint(UdpKit.UdpIPv4Address.Parse(ZEUS_IP_ADDRESS), 24000));
    }

    public static void ConnectClient(UdpEndPoint aEndpoint)
    {
        BoltLauncher.StartClient();
        // Direct Bolt connect to a known endpoint, with no Steam setup.
        BoltNetwork.Connect(aEndpoint);
    }

    public static Action ConnectClient(CSteamID aSteamId)
    {
        // The Steam client and session callbacks come first, then the Steam platform is set before
        // Bolt's client starts.
        BoltSteamClient.Start();
        ResourcesLoader.Instantiate("Network/BoltSteamClient");

        SteamSessionRequestCallback = Callback<P2PSessionRequest_t>.Create(OnSteamSessionRequest);
        SteamSessionConnectFailed = Callback<P2PSessionConnectFail_t>.Create(OnSteamSessionConnectFailed);

        BoltLauncher.SetUdpPlatform(new SteamPlatform());
        BoltLauncher.StartClient();

        // The actual connect to the host's Steam ID is deferred to the returned delegate, so the
        // caller chooses when to invoke it.
        return () =>
        {
            BoltNetwork.Connect(new UdpEndPoint(new UdpSteamID(aSteamId.m_SteamID)));
        };
    }

    public static void CreateClientPlayersState()
    {
        Debug.Log("CREATING CLIENT DATA HERE!");
        BoltEntity clientPlayerData = BoltNetwork.Instantiate(BoltPrefabs.ClientPlayersData);
        // TakeControl gives this peer control of its own player list entity.
        clientPlayerData.TakeControl();

        IClientPlayersState clientPlayerState = clientPlayerData.GetState<IClientPlayersState>();
        List<PlayingCharacterData> playerDatas = DataManager.Instance.PlayingCharacters;
        // Always fills eight slots: with two local players, slots 0 and 1 get their data and slots
        // 2 to 7 are blanked.
        for (int i = 0; i < 8; i++)
        {
            if (i < playerDatas.Count)
            {
                playerDatas[i].ToPlayerSpawnData(clientPlayerState.players[i]);
            } 
            else
            {
                // An empty slot is marked by -1 ids and empty strings.
                clientPlayerState.players[i].characterType = -1;
                clientPlayerState.players[i].controlType = string.Empty;
                clientPlayerState.players[i].inputInstanceId = -1;
                clientPlayerState.players[i].teamId = -1;
                clientPlayerState.players[i].userId = string.Empty;
                clientPlayerState.players[i].userName = string.Empty;
            }
        }
       
    }
}
