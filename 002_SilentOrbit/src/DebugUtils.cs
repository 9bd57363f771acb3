/*
 * Debug helpers that draw through Debug.DrawLine: a point as a one-unit cross in the XY plane, and
 * bounds as four corner-to-corner edges. The overloads that take a time and a colour keep the
 * lines visible for that duration.
 */
using UnityEngine;

public class DebugUtils
{
	public static void DebugDrawPoint(Vector3 position)
	{
		// Each arm reaches 0.5 either side of the point, so a point at (2, 3) draws from (1.5, 3)
		// to (2.5, 3) and from (2, 2.5) to (2, 3.5).
		Debug.DrawLine(position - new Vector3(0.5f, 0f), position + new Vector3(0.5f, 0f));
		Debug.DrawLine(position - new Vector3(0f, 0.5f), position + new Vector3(0f, 0.5f));
	}

	public static void DebugDrawPoint(Vector3 position, float aTime, Color aColor)
	{
		Debug.DrawLine(position - new Vector3(0.5f, 0f), position + new Vector3(0.5f, 0f), aColor, aTime);
		Debug.DrawLine(position - new Vector3(0f, 0.5f), position + new Vector3(0f, 0.5f), aColor, aTime);
	}

	public static void DebugDrawBounds(Bounds bounds)
	{
		// The four lines join the corners in a closed loop: top edge, left edge, bottom edge,
		// right edge.
		Debug.DrawLine(bounds.topLeft(), bounds.topRight());
		Debug.DrawLine(bounds.topLeft(), bounds.bottomLeft());
		Debug.DrawLine(bounds.bottomRight(), bounds.bottomLeft());
		Debug.DrawLine(bounds.bottomRight(), bounds.topRight());
	}

	public static void DebugDrawBounds(Bounds bounds, float aTime, Color aColor)
	{
		Debug.DrawLine(bounds.topLeft(), bounds.topRight(), aColor, aTime);
		Debug.DrawLine(bounds.topLeft(), bounds.bottomLeft(), aColor, aTime);
		Debug.DrawLine(bounds.bottomRight(), bounds.bottomLeft(), aColor, aTime);
		Debug.DrawLine(bounds.bottomRight(), bounds.topRight(), aColor, aTime);
	}
}
