/*
 * Flying fireball: Activate launches it flat at 20 units per second, and touching any collider not
 * tagged Creature makes it explode, killing every Character within 4 units.
 */
#region

using System.Collections.Generic;
using UnityEngine;

#endregion

public class DragonFireBall : ChainsawBehaviour {
  private ParticleSystem mFireFx;
  private List<IHitable> mExplosionHits;
  private Character mTempCharacter;

  public void Activate(Vector3 aDirection) {
    // Zeroing y before normalising keeps the speed at exactly 20 in the horizontal plane.
    aDirection.y = 0;
    aDirection.Normalize();

    rigidbody.velocity = aDirection * 20f;
    mFireFx = GetComponentInChildren<ParticleSystem>();

    AudioController.Play(ESound.DragonFireballWhoosh.ToString(), transform);
  }

  private void OnTriggerEnter(Collider aCollider) {
    if (aCollider.tag != ETag.Creature.Stringify()) {
      Explode();
    }
  }

  private void Explode() {
    FXSpawner.Instance.RequestFX(EFX.BERSERKER_EXPLOSION.Name, new Vector3(transform.position.x, 3f, transform.position.z));
    AudioController.Play(ESound.BombExplosion.ToString(), transform.position, null, 0.8f);
    mExplosionHits = HittableManager.Instance.GetAllHittablesInRange(4f, transform.position);
    for (int i = 0; i < mExplosionHits.Count; i++) {
      mTempCharacter = mExplosionHits[i] as Character;
      if (mTempCharacter != null) {
        mTempCharacter.Kill(true);
      }
    }

    if (DataManager.Instance.OptionsData.CameraShake) {
      ChainsawSingleton<CameraShaker>.Instance.ShakeCamera(ShakeValues.MEDIUM);
    }

    // Stopping the ball and disabling its collider keeps it from exploding again; destruction
    // waits 1 s so the flame particles can fade out.
    rigidbody.velocity = Vector3.zero;
    collider.enabled = false;
    mFireFx.Stop();

    Invoke("Deactivate", 1f);
  }

  private void Deactivate() {
    Destroy(gameObject);
  }
}
