using UnityEngine;

/// <summary>
/// An object that fills one cell of the pathfinding grid; mId is that cell (x, z grid ids, see
/// WallManager.GetWallId). Scene objects carry it serialized, runtime ones get it from SetId.
/// </summary>
public class DynamicGridObject : MonoBehaviour
{
	public Vector2 mId;

	public void SetId(int aX, int aY)
	{
		mId = new Vector2(aX, aY);
	}

	/// <summary>
	/// Makes the cell walkable again.
	/// </summary>
	public void RemoveCollisionFromMap()
	{
		Pathfinder2D.Instance.RemoveCollisionFromMap(mId);
	}
}
