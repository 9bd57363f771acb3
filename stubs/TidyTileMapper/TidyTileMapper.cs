// Stand-in for the Tidy Tile Mapper library (DopplerInteractive.TidyTileMapper): a block map holding blocks by cell
// (x, y, depth) as children placed on its grid; blocks already under the map register themselves at their x, y, depth.
using System.Collections.Generic;
using UnityEngine;

namespace DopplerInteractive.TidyTileMapper
{
	public class Block : MonoBehaviour
	{
		public int x, y, depth;
		public BlockMap blockMap;
		// -1 picks a random variation.
		public int variationIndex;

		public virtual void Refresh() { }
	}

	[System.Serializable]
	public class BlockSet
	{
		public GameObject[] blockSet = new GameObject[0];
	}

	// Shows one variation of its lone-centre set as a child when refreshed.
	public class OrientedBlock : Block
	{
		public BlockSet Centre_Alone = new BlockSet();
		GameObject mShown;

		public override void Refresh()
		{
			if (mShown != null || Centre_Alone == null || Centre_Alone.blockSet == null || Centre_Alone.blockSet.Length == 0) return;
			int n = Centre_Alone.blockSet.Length;
			var variant = Centre_Alone.blockSet[variationIndex < 0 ? Random.Range(0, n) : Mathf.Clamp(variationIndex, 0, n - 1)];
			if (variant == null) return;
			mShown = Object.Instantiate(variant, transform.position, transform.rotation) as GameObject;
			mShown.transform.parent = transform;
		}
	}

	public class BlockMap : MonoBehaviour
	{
		public Vector3 tileScale = Vector3.one;
		readonly Dictionary<(int, int, int), Block> mBlocks = new Dictionary<(int, int, int), Block>();

		void Awake()
		{
			foreach (var b in GetComponentsInChildren<Block>(true)) SetBlockAt(b, b.x, b.y, b.depth);
		}

		public Block GetBlockAt(int x, int y) => GetBlockAt(x, y, 0);

		public Block GetBlockAt(int x, int y, int depth)
		{
			Block b;
			return mBlocks.TryGetValue((x, y, depth), out b) && b != null ? b : null;
		}

		public Vector3 GetCellPosition(int x, int y, int depth) =>
			transform.position + new Vector3(x * tileScale.x, y * tileScale.y, depth * tileScale.z);

		internal void SetBlockAt(Block b, int x, int y, int depth)
		{
			b.x = x; b.y = y; b.depth = depth; b.blockMap = this;
			mBlocks[(x, y, depth)] = b;
		}

		internal Block Take(int x, int y, int depth)
		{
			var b = GetBlockAt(x, y, depth);
			mBlocks.Remove((x, y, depth));
			return b;
		}
	}
}

namespace DopplerInteractive.TidyTileMapper.Utilities
{
	public static class BlockUtilities
	{
		// Puts the block in the cell (replacing and destroying the block there when asked) and refreshes it and,
		// when asked, its neighbours.
		public static void AddBlockToMap(BlockMap blockMap, Block block, bool randomise, int variationIndex, bool refresh,
			int x, int y, int depth, bool destroyOldBlock, bool refreshSurroundings)
		{
			var old = blockMap.Take(x, y, depth);
			if (old != null && old != block && destroyOldBlock) Object.Destroy(old.gameObject);
			block.variationIndex = randomise ? -1 : variationIndex;
			block.transform.parent = blockMap.transform;
			block.transform.position = blockMap.GetCellPosition(x, y, depth);
			blockMap.SetBlockAt(block, x, y, depth);
			if (refresh) RefreshBlock(blockMap, x, y, depth);
			if (refreshSurroundings) RefreshSurroundings(blockMap, x, y, depth);
		}

		public static void RemoveBlockFromMap(BlockMap blockMap, int x, int y, int depth, bool destroyBlock, bool refreshSurroundings)
		{
			var old = blockMap.Take(x, y, depth);
			if (old != null && destroyBlock) Object.Destroy(old.gameObject);
			if (refreshSurroundings) RefreshSurroundings(blockMap, x, y, depth);
		}

		public static void RefreshBlock(BlockMap blockMap, int x, int y, int depth)
		{
			var b = blockMap.GetBlockAt(x, y, depth);
			if (b != null) b.Refresh();
		}

		static void RefreshSurroundings(BlockMap blockMap, int x, int y, int depth)
		{
			for (int dx = -1; dx <= 1; dx++)
				for (int dy = -1; dy <= 1; dy++)
					if (dx != 0 || dy != 0) RefreshBlock(blockMap, x + dx, y + dy, depth);
		}
	}
}
