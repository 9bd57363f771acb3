/*
 * Calls BoltSteamServer.Update from Update, FixedUpdate and LateUpdate, and exposes this component
 * through a static Instance.
 */
using Bolt;
using UnityEngine;

public class BoltSteamServerUpdater : MonoBehaviour
{
    private static BoltSteamServerUpdater mInstance;

    public static BoltSteamServerUpdater Instance
    {
        get { return mInstance; }
    }

    void Awake()
    {
        // The last component to run Awake becomes Instance.
        mInstance = this;
    }

    void Update()
    {
        BoltSteamServer.Update();
    }
    
    void FixedUpdate()
    {
        BoltSteamServer.Update();
    }
    
    void LateUpdate()
    {
        BoltSteamServer.Update();
    }
}
