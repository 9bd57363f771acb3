using UnityEngine;

/// <summary>
/// An object that fills one cell of the pathfinding grid; mId is that cell (x, z grid ids, see
/// WallManager.GetWallId). It takes the cell under it when it wakes; SetId may set it again.
/// </summary>
public class DynamicGridObject : MonoBehaviour
{
	public Vector2 mId;

	protected virtual void Awake()
	{
		mId = new Vector2(Mathf.Floor(transform.position.x) + 21, Mathf.Floor(transform.position.z) + 11);
	}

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
