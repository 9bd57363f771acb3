using UnityEngine;

/// <summary>
/// Corners and sides of a bounds seen in the x/y plane, at the center's z.
/// </summary>
public static class BoundsExtensions
{
	public static Vector3 topLeft(this Bounds aBounds)
	{
		return new Vector3(aBounds.min.x, aBounds.max.y, aBounds.center.z);
	}

	public static Vector3 topRight(this Bounds aBounds)
	{
		return new Vector3(aBounds.max.x, aBounds.max.y, aBounds.center.z);
	}

	public static Vector3 bottomLeft(this Bounds aBounds)
	{
		return new Vector3(aBounds.min.x, aBounds.min.y, aBounds.center.z);
	}

	public static Vector3 bottomRight(this Bounds aBounds)
	{
		return new Vector3(aBounds.max.x, aBounds.min.y, aBounds.center.z);
	}

	/// <summary>
	/// Middle of the left side.
	/// </summary>
	public static Vector3 left(this Bounds aBounds)
	{
		return new Vector3(aBounds.min.x, aBounds.center.y, aBounds.center.z);
	}

	public static Vector3 right(this Bounds aBounds)
	{
		return new Vector3(aBounds.max.x, aBounds.center.y, aBounds.center.z);
	}
}
