/*
 * Replaces the level-based sword hit box with one fixed box for every level.
 */
using UnityEngine;

public class NinjaSword : Sword {

	protected override void SetSize(){
		BoxCollider lBoxCollider = collider as BoxCollider;

		lBoxCollider.center = new Vector3(-0.05f, 0.25f, 0);
		lBoxCollider.size = new Vector3(0.3f, 1.2f, 1);

	}
}
