/*
 * Sets up a two-machine Bolt test session. It registers one local player and marks the session
 * online, then makes the editor the server and any build a client. The editor server picks a fixed
 * map and medium AI, and it loads the MapLoader scene once two ClientDataHandler objects exist.
 * Clients create their player state entity when connected, and token classes are registered when
 * Bolt finishes starting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UdpKit;
using Bolt;
using Bolt.Matchmaking;

public class BoltNetworkTest : GlobalEventListener
{
	public string serverIPAddress;

	private UdpEndPoint serverEndPoint = new UdpEndPoint(UdpIPv4Address.Localhost, 45432);	
	private UdpEndPoint clientEndPoint = new UdpEndPoint(UdpIPv4Address.Localhost, 0);

	private void Start()
	{
        GeneratePlayerData();

        DataManager.Instance.IsOnline = true;

        //In editor the ip address will be set to an empty string "" to make it easier to start a server and client session
        //If we are in the editor, we will default to a Server and let client connect to it
        if (Application.isEditor)
        {
            DataManager.Instance.CurrentMap = MapsManager.Instance.GetMapByName("KillThemAll_01");
            DataManager.Instance.AIDifficulty = EAiDifficulty.Medium;
            KSNetworkUtils.StartServer(serverEndPoint.Port);
            StartCoroutine(WaitToLoadMap());
        }
		else
		{
            // Uses the same port the editor server is started with.
            UdpEndPoint endPoint = new UdpEndPoint(UdpIPv4Address.Parse(serverIPAddress), serverEndPoint.Port);
            KSNetworkUtils.ConnectClient(endPoint);
		}
	}

    public override void ConnectFailed(UdpEndPoint endpoint, IProtocolToken token)
    {
        BoltConsole.Write("Connection Failed should start server and wait for a connection.");
    }

    public override void ConnectRefused(UdpEndPoint endpoint, IProtocolToken token)
    {        
        BoltConsole.Write("Connection Failed should start server and wait for a connection.");
    }

	public override void Connected(BoltConnection connection)
	{
		base.Connected(connection);
        BoltConsole.Write("New client connected, setup the map and tell client to load it.");
        
        Debug.Log("CONNECTION = " + connection);
        // Only the client side creates its player state entity here.
        if (!BoltNetwork.isServer)
        {
            KSNetworkUtils.CreateClientPlayersState();
        }
    }

    public override void BoltStartDone()
    {
        // Token classes must be registered before any token of those types is sent or read.
        KSNetworkUtils.InitBoltSerializers();
    }

    private IEnumerator WaitToLoadMap()
    {
        int nbrDataHandler = FindObjectsOfType<ClientDataHandler>().Length;
        IEnumerable<BoltConnection> clients = BoltNetwork.clients;
        // Checks every 0.2 s; the map loads only once a second ClientDataHandler appears.
        while(nbrDataHandler < 2)
        {
            yield return new WaitForSeconds(0.2f);
            nbrDataHandler = FindObjectsOfType<ClientDataHandler>().Length;
        }
        BoltNetwork.LoadScene("MapLoader");
    }

    private void GeneratePlayerData()
    {
        List<PlayingCharacterData> dataList = new List<PlayingCharacterData>();
        PlayingCharacterData data = new PlayingCharacterData();
        // The editor player gets character type and team 1 and a build gets 2, so the two sides
        // differ.
        data.characterType = Application.isEditor ? 1 : 2;
        data.teamId = Application.isEditor ? 1 : 2;
        // Takes the first connected control; with none, Find returns null and the next line
        // throws.
        AbstractControls control = ControlsManager.Instance.AllControls.Find(aControl => aControl.IsConnected());
        data.inputInstanceId = control.GetInstanceID();
        data.controlType = control.GetType().ToString();
        data.controlData = control.ControlsData;
        dataList.Add(data);
        DataManager.Instance.SetPlayers(dataList);
    }
}
