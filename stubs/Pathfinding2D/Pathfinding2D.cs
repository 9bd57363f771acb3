// Stand-in for the 2D grid pathfinding library: the component that asks Pathfinder2D for a path and keeps it in Path.
// In this game it is a networked character behaviour (the callers read its Bolt state).
using System.Collections.Generic;
using UnityEngine;

public class Pathfinding2D : Bolt.EntityBehaviour<ICharacterState>
{
	public List<Vector3> Path = new List<Vector3>();

	public void FindPath(Vector3 startPosition, Vector3 endPosition)
	{
		Pathfinder2D.Instance.InsertInQueue(startPosition, endPosition, SetList);
	}

	protected virtual void SetList(List<Vector3> path)
	{
		if (path == null) return;
		Path.Clear();
		Path.AddRange(path);
	}
}

// The game imports this namespace without calling a type from it.
namespace Pathfinding { public static class PathfindingNamespace { } }
