/*
 * Runs timed rumbles: StartRumble starts a coroutine that turns rumble on, waits aTime seconds and
 * turns it off.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Singleton helper to manage rumbling of different joypads
/// </summary>
public class RumbleManager : MonoBehaviour {

    private static RumbleManager mInstance;

    public static RumbleManager Instance
    {
        get
        {
            return mInstance;
        }
    }

    void Awake()
    {
        mInstance = this;
    }

    public void StartRumble(AbstractControls aControls, float aTime)
    {
        // A request while the controls already rumble is dropped rather than extending the current
        // rumble.
        if (aControls.Rumbling)
        {
            return;
        }

        StartCoroutine(Rumble(aControls, aTime));
    }

    IEnumerator Rumble(AbstractControls aControls, float aTime)
    {
        aControls.StartRumble();
        yield return new WaitForSeconds(aTime);
        aControls.StopRumble();
    }
}
