/*
 * Manages one worm body segment: it keeps its shadow offset, kills any player inside its trigger,
 * and on Kill explodes and leaves its skeleton behind while hiding itself.
 */
using UnityEngine;

public class WormBody : ChainsawBehaviour {

    private GameObject mSkeletonVisual;
    private GameObject mShadow;
    
    private void Awake() {
        this.mSkeletonVisual = transform.gameObject.GetChildByName("Skeleton");
        this.mShadow = transform.gameObject.GetChildByName("Shadow");
    }

    private void Update() {
        mShadow.transform.localPosition = this.transform.InverseTransformPoint(this.transform.position + new Vector3(-0.2f, 0f, 0.2f));
    }

    private void OnTriggerStay(Collider aCollider) {
        Character character;
        if ((aCollider.gameObject.tag == Enums.Stringify(ETag.Player))) {
            character = aCollider.gameObject.GetComponent<Character>();
            character.Kill(true);
        }
    }
    
    public void Kill() {
        FXSpawner.Instance.RequestFX(EFX.BOMB_EXPLOSION.Name, transform.position);
        AudioController.Play(ESound.BombExplosion.ToString(), transform.position, null);
        // Detached first so the skeleton stays visible after the segment deactivates.
        this.mSkeletonVisual.transform.parent = null;
        transform.gameObject.SetActive(false);
    }
}
