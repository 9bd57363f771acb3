/*
 * Weapon that adds a temporary wall at its own position whenever base.Use accepts a use.
 */
using UnityEngine;
using SmoothMoves;

public class WallCreator : Weapon {
	
	protected override void Awake () {
		base.Awake ();
		mReloadTime = 0.5f;
		mWeaponType = EPowerUp.WallCreator;
	}
	
	public override bool Use () {

		if(	base.Use ()){
			WallManager.Instance.AddTempWall(transform.position);
			return true;
		}
			return false;
	}
}
