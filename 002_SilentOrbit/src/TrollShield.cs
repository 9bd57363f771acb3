/*
 * Holds a troll reference and switches its own collider on or off on request.
 */
using UnityEngine;

public class TrollShield : ChainsawBehaviour {
    
    private Troll mTroll;
    
    public void Init(Troll aTroll) {
        this.mTroll = aTroll;
    }
    
    public void Activate() {
        this.collider.enabled = true;
    }
    
    public void Deactivate() {
        this.collider.enabled = false;
    }
    
    private void OnCollisionEnter(Collision aCollision) {
   
    }
}
