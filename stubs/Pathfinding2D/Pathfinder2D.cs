// Stand-in for the 2D grid pathfinding library (Pathfinder2D, Pathfinding2D, Node, NodeSearch): a grid of tiles over
// the arena (x and z of the world), walls found on the obstacle layers when the grid is built, collisions added and
// removed by id, and A* paths (8 directions, no corner cutting).
using System;
using System.Collections.Generic;
using UnityEngine;

public class Node
{
	static readonly Stack<Node> Pool = new Stack<Node>();

	public int x, y;
	public bool walkable;
	public Vector3 position;

	// Forgets the nodes kept for reuse.
	public static void Init() { Pool.Clear(); }

	internal static Node Get(int x, int y, Vector3 position)
	{
		var n = Pool.Count > 0 ? Pool.Pop() : new Node();
		n.x = x; n.y = y; n.position = position; n.walkable = true;
		return n;
	}

	internal static void Release(Node n) { Pool.Push(n); }
}

// One node's state during a search: cost so far, estimate to the end, and where it was reached from.
public class NodeSearch
{
	static readonly Stack<NodeSearch> Pool = new Stack<NodeSearch>();

	public Node node;
	public NodeSearch parent;
	public float g, f;
	public bool closed;

	// Forgets the search records kept for reuse.
	public static void Init() { Pool.Clear(); }

	internal static NodeSearch Get(Node node)
	{
		var s = Pool.Count > 0 ? Pool.Pop() : new NodeSearch();
		s.node = node; s.parent = null; s.g = s.f = 0f; s.closed = false;
		return s;
	}

	internal static void Release(NodeSearch s) { s.parent = null; s.node = null; Pool.Push(s); }
}

public class Pathfinder2D : MonoBehaviour
{
	static Pathfinder2D mInstance;

	// The scene's Pathfinder2D; one over the default arena is made when the scene has none.
	public static Pathfinder2D Instance
	{
		get
		{
			if (mInstance == null) mInstance = FindObjectOfType<Pathfinder2D>();
			if (mInstance == null) mInstance = new GameObject("Pathfinder2D").AddComponent<Pathfinder2D>();
			return mInstance;
		}
	}

	// World x and z of the grid's corners; tile (0, 0) starts at MapStartPosition.
	public Vector2 MapStartPosition = new Vector2(-21f, -11f);
	public Vector2 MapEndPosition = new Vector2(21f, 11f);
	public float Tilesize = 1f;
	public int ObstacleLayers = (1 << 8) | (1 << 9);
	// Weights the distance estimate: 0 finds shortest paths, higher values search greedier.
	public int HeuristicAggression;
	// Up to this many percent of random extra cost per step, so paths spread out.
	public int RandomizePathFactor;
	public Rect MapLimit => new Rect(MapStartPosition.x, MapStartPosition.y, MapEndPosition.x - MapStartPosition.x, MapEndPosition.y - MapStartPosition.y);

	Node[,] mMap;
	int mWidth, mHeight;

	// The newest one is the Instance; its grid is built at Start (once the scene's walls exist) or at first use.
	void Awake() { mInstance = this; }

	void Start() { if (mMap == null) Create(); }

	public void Create()
	{
		if (mMap != null) foreach (var n in mMap) Node.Release(n);
		mWidth = Mathf.Max(1, Mathf.RoundToInt((MapEndPosition.x - MapStartPosition.x) / Tilesize));
		mHeight = Mathf.Max(1, Mathf.RoundToInt((MapEndPosition.y - MapStartPosition.y) / Tilesize));
		mMap = new Node[mWidth, mHeight];
		for (int i = 0; i < mWidth; i++)
			for (int j = 0; j < mHeight; j++)
			{
				var n = mMap[i, j] = Node.Get(i, j, GetPositionFromId(new Vector2(i, j)));
				n.walkable = Physics.OverlapSphere(n.position, Tilesize * 0.4f, ObstacleLayers).Length == 0;
			}
	}

	Node At(Vector2 id)
	{
		if (mMap == null) Create();
		int i = (int)id.x, j = (int)id.y;
		return i >= 0 && j >= 0 && i < mWidth && j < mHeight ? mMap[i, j] : null;
	}

	public Vector3 GetPositionFromId(Vector2 id) =>
		new Vector3(MapStartPosition.x + (id.x + 0.5f) * Tilesize, 0f, MapStartPosition.y + (id.y + 0.5f) * Tilesize);

	Vector2 GetIdFromPosition(Vector3 p) =>
		new Vector2(Mathf.Clamp(Mathf.FloorToInt((p.x - MapStartPosition.x) / Tilesize), 0, mWidth - 1),
		            Mathf.Clamp(Mathf.FloorToInt((p.z - MapStartPosition.y) / Tilesize), 0, mHeight - 1));

	public bool IsTileWalkable(Vector2 id) { var n = At(id); return n != null && n.walkable; }
	public void AddCollisionToMap(Vector2 id) { var n = At(id); if (n != null) n.walkable = false; }
	public void RemoveCollisionFromMap(Vector2 id) { var n = At(id); if (n != null) n.walkable = true; }

	// Signed angle in degrees from v1 to v2 around the axis n.
	public float AngleSigned(Vector3 v1, Vector3 v2, Vector3 n) =>
		Mathf.Atan2(Vector3.Dot(n, Vector3.Cross(v1, v2)), Vector3.Dot(v1, v2)) * Mathf.Rad2Deg;

	// The path is searched at once and handed to listMethod: tile centres from the start to the end position
	// (an unwalkable end is replaced by the nearest walkable tile); an empty list when none is found.
	public void InsertInQueue(Vector3 startPosition, Vector3 endPosition, Action<List<Vector3>> listMethod)
	{
		listMethod(FindPath(startPosition, endPosition));
	}

	public List<Vector3> FindPath(Vector3 startPosition, Vector3 endPosition)
	{
		var result = new List<Vector3>();
		if (mMap == null) Create();
		var start = At(GetIdFromPosition(startPosition));
		var end = NearestWalkable(At(GetIdFromPosition(endPosition)));
		if (end == null) return result;
		var records = new Dictionary<Node, NodeSearch>();
		var open = new List<NodeSearch>();
		var first = NodeSearch.Get(start);
		first.f = Estimate(start, end);
		records[start] = first;
		open.Add(first);
		NodeSearch found = null;
		while (open.Count > 0)
		{
			int best = 0;
			for (int k = 1; k < open.Count; k++) if (open[k].f < open[best].f) best = k;
			var cur = open[best];
			open.RemoveAt(best);
			if (cur.closed) continue;
			cur.closed = true;
			if (cur.node == end) { found = cur; break; }
			for (int dx = -1; dx <= 1; dx++)
				for (int dy = -1; dy <= 1; dy++)
				{
					if (dx == 0 && dy == 0) continue;
					var nb = At(new Vector2(cur.node.x + dx, cur.node.y + dy));
					if (nb == null || !nb.walkable) continue;
					if (dx != 0 && dy != 0 && (!IsTileWalkable(new Vector2(cur.node.x + dx, cur.node.y)) || !IsTileWalkable(new Vector2(cur.node.x, cur.node.y + dy)))) continue;
					float step = (dx != 0 && dy != 0 ? 1.41421356f : 1f) * (1f + (RandomizePathFactor > 0 ? UnityEngine.Random.Range(0, RandomizePathFactor) / 100f : 0f));
					NodeSearch rec;
					if (!records.TryGetValue(nb, out rec)) records[nb] = rec = NodeSearch.Get(nb);
					else if (rec.closed || rec.g <= cur.g + step) continue;
					rec.g = cur.g + step;
					rec.f = rec.g + Estimate(nb, end);
					rec.parent = cur;
					open.Add(rec);
				}
		}
		for (var s = found; s != null && s.parent != null; s = s.parent) result.Insert(0, s.node.position);
		if (found != null && end.walkable && At(GetIdFromPosition(endPosition)) == end)
		{
			if (result.Count == 0) result.Add(end.position);
			result[result.Count - 1] = new Vector3(endPosition.x, 0f, endPosition.z);
		}
		foreach (var r in records.Values) NodeSearch.Release(r);
		return result;
	}

	float Estimate(Node a, Node b)
	{
		float dx = Mathf.Abs(a.x - b.x), dy = Mathf.Abs(a.y - b.y);
		return (Mathf.Max(dx, dy) + 0.41421356f * Mathf.Min(dx, dy)) * (1f + HeuristicAggression / 100f);
	}

	Node NearestWalkable(Node from)
	{
		if (from == null || from.walkable) return from;
		var seen = new HashSet<Node> { from };
		var queue = new Queue<Node>();
		queue.Enqueue(from);
		while (queue.Count > 0)
		{
			var n = queue.Dequeue();
			if (n.walkable) return n;
			foreach (var d in new[] { new Vector2(1, 0), new Vector2(-1, 0), new Vector2(0, 1), new Vector2(0, -1) })
			{
				var nb = At(new Vector2(n.x + d.x, n.y + d.y));
				if (nb != null && seen.Add(nb)) queue.Enqueue(nb);
			}
		}
		return null;
	}
}
