// Stand-in for the usual Steamworks.NET SteamManager MonoBehaviour: initialises SteamAPI in Awake, runs its
// callbacks each Update and shuts it down when destroyed.
using Steamworks;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
	static SteamManager sInstance;
	bool mInitialized;

	static SteamManager() { Engine.Resetting += () => sInstance = null; }

	public static bool Initialized { get { return sInstance != null && sInstance.mInitialized; } }

	void Awake()
	{
		// It sits on another manager's object, so a second one removes only itself.
		if (sInstance != null && sInstance != this)
		{
			Destroy(this);
			return;
		}
		sInstance = this;
		mInitialized = SteamAPI.Init();
	}

	void Update()
	{
		if (mInitialized) SteamAPI.RunCallbacks();
	}

	void OnDestroy()
	{
		if (sInstance != this) return;
		sInstance = null;
		if (mInitialized) SteamAPI.Shutdown();
		mInitialized = false;
	}
}
