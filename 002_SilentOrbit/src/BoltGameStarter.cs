/*
 * Unity component that listens for Bolt network events. Once Bolt has started, it installs
 * serializers and a prefab pool and then branches into offline, server or client setup. A client
 * waits for MapData and then notifies the server, which counts the ready clients. The shutdown
 * flag makes BoltRunning report false as soon as shutdown begins or a client disconnects, before
 * Bolt itself stops.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class BoltGameStarter : Bolt.GlobalEventListener
{
	protected const string MAP_LOADER = "MapLoader";
	private static BoltGameStarter mInstance;
	protected int mNbrClientHasMapData = 0;
	
	protected bool mInGame = false;
	protected System.Action mOnBoltStartedClient = null;
	
	protected KSBoltPool		mPool;
	
	protected bool 			mShuttingDown = false;

	protected BoltGameStarter()
	{}

	protected abstract void Start();

	protected abstract void OnDestroy();

	/// <summary>
	/// This is null until a subclass component runs Awake, and it holds the most recently awakened
	/// one.
	/// </summary>
	public static BoltGameStarter Instance
	{
		get {
			//There is none for single player mode! wa-hoo
			return mInstance;
		}
	}

    void Awake()
    {
        mInstance = this;
    }
	
	public override void BoltStartDone()
	{
		KSNetworkUtils.InitBoltSerializers();

		mShuttingDown	= false;

		mPool = new KSBoltPool();
		BoltNetwork.SetPrefabPool(mPool);
		
		// Removing before adding keeps this listener registered once if Bolt starts again.
		BoltNetwork.RemoveGlobalEventListener((MonoBehaviour) this);
		BoltNetwork.AddGlobalEventListener((MonoBehaviour) this);

		// The offline check comes before the server check, so offline play never takes the server
		// path.
		if (!DataManager.Instance.IsOnline)
		{
			OfflinePlayReady();
		}
		else if (BoltNetwork.isServer)
		{
			ServerStarted();
		}
		else
		{
			ClientStarted();
		}
	}

	protected virtual void OfflinePlayReady()
	{
		BoltNetwork.LoadScene(MAP_LOADER);
		
		CreateMapClientInfos();
	}

	protected virtual void ServerStarted()
	{
		CreateMapClientInfos();
		StartCoroutine(WaitForPlayers());
	}

	protected virtual void ClientStarted()
	{
		if(mOnBoltStartedClient != null)
			mOnBoltStartedClient.Invoke();
	}

	protected void CreateMapClientInfos()
	{
		KSNetworkUtils.CreateClientPlayersState();
		
		//Testing fix only
		KSNetworkUtils.InstantiateNetworkObjects();
		
		//Datamanager will be created locally before now.
		KSNetworkUtils.CreateMapInfo();
	}

	protected virtual IEnumerator WaitForPlayers()
	{
		yield break;
	}

	/// <summary>
	/// Only a client creates player state and waits for map data; mInGame is set on both sides.
	/// </summary>
	public override void Connected (BoltConnection connection)
	{
		BoltConsole.Write("New client connected, setup the map and tell client to load it.");
		Debug.Log("CONNECTION = " + connection);
		
		if (!BoltNetwork.isServer)
		{
			KSNetworkUtils.CreateClientPlayersState();
			StartCoroutine(WaitForMapData());
		}

		mInGame = true;
	}
	
	/// <summary>
	/// The server ignores disconnects, while a client treats one as the start of shutdown.
	/// </summary>
	public override void Disconnected(BoltConnection connection)
	{
		base.Disconnected(connection);
		
		if(BoltNetwork.isServer) return;

		mShuttingDown = true;
	}

	public override void ConnectFailed (UdpKit.UdpEndPoint endpoint, Bolt.IProtocolToken token)
	{
		GlobalEvents.Dispatch("BOLT_CONNECTION_FAILED");
		Debug.Log ("CONNECTION FAILED!");
	}

	public override void BoltShutdownBegin(Bolt.AddCallback registerDoneCallback)
	{
		Debug.Log("SHUTTING DOWN?");
		mShuttingDown	= true;
		KSNetworkUtils.OnShutdown();
		registerDoneCallback(OnShutdownDone);
	}

	/// <summary>
	/// Sets AutoClear on every control and destroys the pool, and only then dispatches the done
	/// event.
	/// </summary>
	void OnShutdownDone()
	{
		List<AbstractControls> controlsList = ControlsManager.Instance.AllControls;
		
		for(int i = 0; i < controlsList.Count; i++)
			controlsList[i].AutoClear = true;
		
		mPool.DestroyPool();
		mPool = null;

		GlobalEvents.Dispatch("BoltShutdownDoneEvent");
	}

	/// <summary>
	/// Polls every 0.2 seconds until MapData exists, then sends the ready notice to the server
	/// only.
	/// </summary>
	IEnumerator WaitForMapData()
	{
		while (MapData.Instance == null)
		{
			yield return new WaitForSeconds(.2f);
		}

		ClientReadyToLoadMapNotification.Create(Bolt.GlobalTargets.OnlyServer).Send();
	}

	public override void OnEvent(ClientReadyToLoadMapNotification evnt)
	{
		mNbrClientHasMapData++;
	}
	
	// Kind of a hack for GladiatorMode, usefull to an udpkit bug if a client and the server shutdown at the same time.
	public void IsShuttingDown()
	{
		mShuttingDown = true;
	}

	/// <summary>
	/// False while shutdown is under way even if Bolt still reports running.
	/// </summary>
	public bool BoltRunning
	{
		get
		{
			return BoltNetwork.isRunning && !mShuttingDown;
		}
	}
}
