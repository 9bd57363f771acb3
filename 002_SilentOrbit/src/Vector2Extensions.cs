using UnityEngine;

public static class Vector2Extensions
{
	/// <summary>
	/// Back from a ground-plane (x, z) position to 3D, at the transform's height.
	/// </summary>
	public static Vector3 ToVector3WithYFromTrans(this Vector2 aVector, Transform aTransform)
	{
		return new Vector3(aVector.x, aTransform.position.y, aVector.y);
	}
}
