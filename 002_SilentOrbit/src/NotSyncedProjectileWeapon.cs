/*
 * Weapon flagged as non-standard whose local use sends a UseProjectileWeaponResponse event to the
 * character's own entity before DoUse runs. The event carries the position and the wrapped yaw.
 */
using UnityEngine;

public class NotSyncedProjectileWeapon : Weapon {

	protected static int mStartId;
	protected static int mCurrentId;

	protected override void Awake(){
		base.Awake ();
		mIsStandardWeapon = false;
	}

	protected override void UseWrapper () {
		if (mCharacter.IsCharacterIsHandledByMe) {
			SendUseNetwork();
		}
		DoUse (mCharacter.transform.position.XZ (), Mathf.Repeat (mCharacter.transform.rotation.eulerAngles.y, 360));
	}

	/// <summary>
	/// Declared without override, so it hides Weapon.SendUseNetwork and runs only from this class's
	/// UseWrapper.
	/// </summary>
	protected void SendUseNetwork () {
		UseProjectileWeaponResponse lResponse = UseProjectileWeaponResponse.Create(mCharacter.entity, Bolt.EntityTargets.OnlySelf);
		lResponse.position = mCharacter.transform.position;
		lResponse.rotation = Mathf.Repeat (mCharacter.transform.rotation.eulerAngles.y, 360);
		lResponse.Send ();
	}
}
