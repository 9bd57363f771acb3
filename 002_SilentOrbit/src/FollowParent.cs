/*
 * Keeps the object at its parent's position plus a fixed offset, optionally detaching from the
 * parent half a second after start. Once detached, it still follows the remembered parent, and it
 * destroys itself when that parent is gone.
 */
using UnityEngine;
using System.Collections;

public class FollowParent : ChainsawBehaviour {

    public bool resetRotation = true;
    public bool autoUnparent = true;

    private Vector3 mOffset;
    private Transform mParent;

    private bool mPaused;

    public FollowParent()
    {
    }

    private void Awake() {
        mParent = transform.parent;
        // The local position at Awake becomes the offset. Later it is added in world space, so it
        // matches only if the parent is unrotated and unscaled.
        mOffset = transform.localPosition;
    }

    private void Start() {
        if (autoUnparent)
        {
            StartCoroutine(DelayUnparenting());
        }
    }

    private IEnumerator DelayUnparenting() {
        yield return new WaitForSeconds(0.5f);
        Unparent();
    }

    private void OnEnable() {
        // Snaps to the parent as soon as it is re-enabled, instead of waiting a frame.
        Update();
    }

    public void Unparent()
    {
        transform.parent = null;

        if (resetRotation)
        {
            // The rotation is forced to 90 degrees around x when detaching, because it no longer
            // inherits the parent's rotation.
            transform.rotation = Quaternion.Euler(90,0,0);
        }

        transform.position = mParent.position + mOffset;
    }

    private void Update() {
		if(mPaused) { return; }

        if (mParent != null){
            transform.position = mParent.position + mOffset;
        } else {
            // A destroyed parent compares equal to null in Unity, so the follower is removed along
            // with it.
            Destroy(transform.gameObject);
        }
    }

    public void ForceOffset(Vector3 aOffset)
    {
        mOffset = aOffset;
    }

    /// <summary>
    /// Whether or not this FollowParent updates
    /// </summary>
	public bool Paused { 
		get {
			return mPaused;
		}
		set {
			mPaused = value;
			// Resuming snaps the position at once, so there is no frame at the stale position.
			if(!mPaused) {
				Update();
			}
		}
	}
}
