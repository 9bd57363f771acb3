/*
 * Jittering hit volume of a dragon: it kills any Player collider it overlaps and passes every hit
 * on to its Dragon as one life point.
 */
#region

using UnityEngine;

#endregion

public class DragonCollision : ChainsawBehaviour, IHitable {
  private Dragon mDragon;
  private Vector3 mLocalPosition;

  public void Activate(Dragon aDragon) {
    mDragon = aDragon;
    mLocalPosition = transform.localPosition;
  }

  private void OnTriggerStay(Collider aCollider) {
    if (aCollider.tag == ETag.Player.Stringify()) {
      aCollider.GetComponent<Character>().Kill(true);
    }
  }

  private void FixedUpdate() {
    // Shakes up to 0.1 units around the local position saved in Activate.
    transform.localPosition = mLocalPosition + (Random.insideUnitSphere * 0.1f);
  }

  public void OnHit(Character aCharacter, EPowerUp aType, int aDamage) {
    mDragon.OnHit(aCharacter);
  }
}
