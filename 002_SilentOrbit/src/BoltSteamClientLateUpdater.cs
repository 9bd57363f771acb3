/*
 * Calls BoltSteamClient.Update from Update, FixedUpdate and LateUpdate, so it runs several times
 * per frame.
 */
using UnityEngine;

public class BoltSteamClientLateUpdater : MonoBehaviour
{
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
