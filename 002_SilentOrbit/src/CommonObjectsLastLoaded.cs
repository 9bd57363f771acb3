/*
 * Holds the most recently awakened instance in a static Instance. HasStarted turns true once Unity
 * has run Start, and CommonObjectsLoadedChecker polls it every frame.
 */
using UnityEngine;

public class CommonObjectsLastLoaded : MonoBehaviour {

    private static CommonObjectsLastLoaded mInstance;
    private bool mHasStarted;


    public static CommonObjectsLastLoaded Instance {
        get {
            return mInstance;
        }
    }

    void Awake() {
        // Each Awake overwrites the static, so the last object to awaken wins.
        mInstance = this;
    }

    void Start () {
        mHasStarted = true;
    }

    public bool HasStarted {
        get {
            return mHasStarted;
        }
    }

}
