using UnityEngine;

/// <summary>
/// Loads assets by path under Resources; both return null when nothing is found at the path.
/// </summary>
public static class ResourcesLoader
{
	public static Object Load(string aPath)
	{
		return Resources.Load(aPath);
	}

	/// <summary>
	/// Creates a copy of the prefab at aPath.
	/// </summary>
	public static GameObject Instantiate(string aPath)
	{
		GameObject lPrefab = Resources.Load(aPath) as GameObject;
		if (lPrefab == null)
		{
			return null;
		}
		return Object.Instantiate(lPrefab) as GameObject;
	}
}
