/*
 * Moves a projectile thrown by a troll: it flies flat at speed 24, kills a player it touches, and
 * returns itself to TrollManager's pool on a player or wall hit or after four seconds.
 */
using UnityEngine;

public class TrollPic : ChainsawBehaviour {
    
    public void Activate(Vector3 aPosition, Vector3 aDirection) {
        this.transform.position = aPosition;
        aDirection.y = 0;
        this.transform.right = aDirection;
        this.rigidbody.velocity = (this.transform.right * 24);
        this.Invoke("Deactivate", 4f);
    }
    
    private void OnTriggerEnter(Collider aCollider) {
        Character character;
        // Cancels the timeout so it cannot pool this pic a second time.
        this.CancelInvoke();
        if ((aCollider.gameObject.tag == Enums.Stringify(ETag.Player))) {
            character = aCollider.gameObject.GetComponent<Character>();
            character.Kill(true);
            this.Deactivate();
        }
        else if ((aCollider.gameObject.tag == Enums.Stringify(ETag.Wall))) {
            this.Deactivate();
        }
    }
    
    private void Deactivate() {
        TrollManager.Instance.DeactivateTrollPic(this);
        this.gameObject.SetActive(false);
    }
}
