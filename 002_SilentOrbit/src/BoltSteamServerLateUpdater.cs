/*
 * Calls BoltSteamServer.Update from Update, FixedUpdate and LateUpdate, so it runs several times
 * per frame.
 */
using UnityEngine;

public class BoltSteamServerLateUpdater : MonoBehaviour
{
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
