/*
 * Plays the use animation on every machine, but only the controlling machine spawns the
 * projectile. It is spawned as a Bolt entity whose token names the shooter for the projectile to
 * read.
 */
using UnityEngine;

public class SimpleProjectileWeapon : Weapon {
	
	protected Bolt.PrefabId mProjectilePrefabId;

	protected override void UseWrapper () {
		if (BoltNetwork.isServer) {
			SendUseNetwork();
		}
		DoUse (Vector2.zero, 0);
		if (!mCharacter.IsCharacterIsHandledByMe) {
			return;
		}
		ShootProjectile ();
	}

	protected void ShootProjectile () {
		ShootProjectile (0);
	}

	protected void ShootProjectile (float additionalRotation) {
		ProjectileToken lToken = new ProjectileToken();
		lToken.weaponPlayer = mCharacter.entity;

		Vector3 lRotation = transform.rotation.eulerAngles;
		// Degrees added to the weapon's yaw: a yaw of 90 plus 15 gives 105.
		lRotation.y += additionalRotation;
		Quaternion lFinalRotation = Quaternion.Euler (lRotation);

		BoltNetwork.Instantiate(mProjectilePrefabId, lToken, transform.position, lFinalRotation);
	}
}
