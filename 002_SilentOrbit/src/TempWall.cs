/*
 * Temporary wall that kills its destructible wall and destroys itself after mTime seconds, or
 * earlier on request.
 */
using UnityEngine;

public class TempWall : ChainsawBehaviour {
    public float mTime = 10;

	// Use this for initialization
	void Start () {
        Invoke("DestroyAfterTime", mTime);
	}

    public void DestroyBeforeTime()
    {
        // Cancelling first stops the scheduled call from running Die a second time.
        CancelInvoke("DestroyAfterTime");
        DestroyAfterTime();
    }

    void DestroyAfterTime()
    {       
        GetComponent<DestructibleWall>().Die();
        Destroy(gameObject);
        
    }
}
