/*
 * Caches the radius of its CapsuleCollider once and exposes it.
 */
using UnityEngine;

public class WormFollowedObject : ChainsawBehaviour {
    
    private float mRadius;
    
    private void Awake() {
        this.mRadius = ((CapsuleCollider)(this.collider)).radius;
    }
    
    public float Radius {
        get {
            return this.mRadius;
        }
    }
}
