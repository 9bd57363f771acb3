/*
 * Calls BoltSteamClient.Update from Update, FixedUpdate and LateUpdate, and exposes this component
 * through a static Instance.
 */
using Bolt;
using UnityEngine;

public class BoltSteamClientUpdater : MonoBehaviour
{
    private static BoltSteamClientUpdater mInstance;

    public static BoltSteamClientUpdater Instance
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
        BoltSteamClient.Update();
    }
    
    void FixedUpdate()
    {
        BoltSteamClient.Update();
    }
    
    void LateUpdate()
    {
        BoltSteamClient.Update();
    }
}
