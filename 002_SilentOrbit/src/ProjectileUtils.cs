/*
 * Casts one ray against the destructible-wall layer and layers 9 and 19. It returns the first
 * collider and its point, or null and Vector3.zero on a miss.
 */
using UnityEngine;

public static class ProjectileUtils{
	private static RaycastHit mTempInfo; 
	
	public static Collider CheckCollision(Vector3 aStartPos, Vector3 aDirection, float aDistance, out Vector3 aHitPosition){
		int lLayermask = 1 << (int)ELayer.DestructibleWall | 
			1 << 9 | 
			1 << 19;

		if ( Physics.Raycast(aStartPos, aDirection, out mTempInfo, aDistance, lLayermask) ) {
			aHitPosition = mTempInfo.point;
			return mTempInfo.collider;
		}
		else {
			aHitPosition = Vector3.zero;
			return null;
		}
	}
}
