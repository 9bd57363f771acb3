/*
 * Draws a network overlay from OnGUI.
 */
using UnityEngine;
using Bolt;
using Smooth.Delegates;
using Smooth.Slinq;

public class PingDisplay : MonoBehaviour
{
	static PingDisplay mInstance;

	class NetworkData
	{
		public int bitsOut;
		public int bitsIn;
		
		public void Reset()
		{
			bitsOut = 0;
			bitsIn = 0;
		}
	}
	
	NetworkData   mNetData;
	
	bool mShown = true;
	
	void Awake()
	{
		mInstance = this;	
		mNetData = new NetworkData();
	}
	
	public static PingDisplay Instance
	{
		get { return mInstance; }
	}
	
	void OnGUI()
	{ 
		if (!mShown)
			return;

		if(BoltNetwork.server != null)
		{
			// PingNetwork is scaled by 1000 for display in milliseconds, and is shown only while a
			// server connection exists.
			GUI.Label(new Rect( 5, Screen.height - 30, 150, 100), "Ping : " + (BoltNetwork.server.PingNetwork * 1000f).ToString() + " ms");	
		}

		// The shared totals are cleared each call, then every connection's bit rates are added in,
		// with mNetData passed as the delegate's extra argument.
		mNetData.Reset();
		
		BoltNetwork.connections.Slinq().ForEach(delegate(BoltConnection connection, NetworkData netData)
		{
			netData.bitsOut	+= connection.BitsPerSecondOut;
			netData.bitsIn	+= connection.BitsPerSecondIn;
		}, mNetData);
		
		// Bits are divided by 1024 and 8, so 81920 bits per second shows as 10 kb/s.
		GUI.Label(new Rect( 160, Screen.height - 30, 150, 100), "Out : " + (mNetData.bitsOut / 1024f / 8f ).ToString() + " kb/s");
		GUI.Label(new Rect( 320, Screen.height - 30, 150, 100), "In : " + (mNetData.bitsIn / 1024f / 8f ).ToString() + " kb/s");
	}
}
