/*
 * Each method replaces one axis of a transform's world or local position and keeps the other two.
 * The position is a Vector3 struct returned by value, so the code edits a copy and assigns it
 * back.
 */
using UnityEngine;

public static class TransformExtensions {
	public static void SetX(this Transform aTrans, float aX) {
		var aV3 = aTrans.position;
		aV3.x = aX;
		aTrans.position = aV3;
	}

	public static void SetY(this Transform aTrans, float aY) {
		var aV3 = aTrans.position;
		aV3.y = aY;
		aTrans.position = aV3;
	}

	public static void SetZ(this Transform aTrans, float aZ) {
		var aV3 = aTrans.position;
		aV3.z = aZ;
		aTrans.position = aV3;
	}
	
	/// <summary>
	/// The local variants work in the parent's space, so SetLocalX(0) lines a child up with its
	/// parent's origin.
	/// </summary>
	public static void SetLocalX(this Transform aTrans, float aX) {
		var aV3 = aTrans.localPosition;
		aV3.x = aX;
		aTrans.localPosition = aV3;
	}
	
	public static void SetLocalY(this Transform aTrans, float aY) {
		var aV3 = aTrans.localPosition;
		aV3.y = aY;
		aTrans.localPosition = aV3;
	}
	
	public static void SetLocalZ(this Transform aTrans, float aZ) {
		var aV3 = aTrans.localPosition;
		aV3.z = aZ;
		aTrans.localPosition = aV3;
	}
}
