/*
 * Polls CommonObjectsLastLoaded every frame and raises OnCommonObjectsLoaded on each change from
 * not loaded to loaded. Loaded reports the latest poll.
 */
using System;
using UnityEngine;

public class CommonObjectsLoadedChecker : MonoBehaviour
{

    private static CommonObjectsLoadedChecker mInstance;
    private bool mLoaded;

    public event Action OnCommonObjectsLoaded;

    public static CommonObjectsLoadedChecker Instance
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

    void Update()
    {
        var prev = mLoaded;
        // A null Instance counts as not loaded. If Instance later becomes null, Loaded falls back
        // to false, and a later return fires the event again.
        mLoaded = CommonObjectsLastLoaded.Instance != null && CommonObjectsLastLoaded.Instance.HasStarted;
        if (mLoaded && !prev && OnCommonObjectsLoaded != null)
            OnCommonObjectsLoaded();
    }

    public bool Loaded
    {
        get
        {
            return mLoaded;
        }
    }


}
