using UnityEngine;

public static class Vector3Extensions
{
	/// <summary>
	/// The ground-plane part: (x, z).
	/// </summary>
	public static Vector2 XZ(this Vector3 aVector)
	{
		return new Vector2(aVector.x, aVector.z);
	}

	/// <summary>
	/// Component-wise product.
	/// </summary>
	public static Vector3 MultiplyMembers(this Vector3 aVector, Vector3 aOther)
	{
		return new Vector3(aVector.x * aOther.x, aVector.y * aOther.y, aVector.z * aOther.z);
	}
}
