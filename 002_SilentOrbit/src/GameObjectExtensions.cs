using System.Collections.Generic;
using UnityEngine;

public static class GameObjectExtensions
{
	/// <summary>
	/// First descendant with this name, looking at all children before grandchildren; null when
	/// there is none.
	/// </summary>
	public static GameObject GetChildByName(this GameObject aGameObject, string aName)
	{
		Transform lTransform = aGameObject.transform;
		for (int i = 0; i < lTransform.childCount; i++)
		{
			if (lTransform.GetChild(i).name == aName)
			{
				return lTransform.GetChild(i).gameObject;
			}
		}
		for (int i = 0; i < lTransform.childCount; i++)
		{
			GameObject lFound = lTransform.GetChild(i).gameObject.GetChildByName(aName);
			if (lFound != null)
			{
				return lFound;
			}
		}
		return null;
	}

	/// <summary>
	/// World bounds of every renderer on this object and below it; a zero-size box at the object's
	/// position when there is none.
	/// </summary>
	public static Bounds ComputeBounds(this GameObject aGameObject)
	{
		Renderer[] lRenderers = aGameObject.GetComponentsInChildren<Renderer>();
		if (lRenderers.Length == 0)
		{
			return new Bounds(aGameObject.transform.position, Vector3.zero);
		}
		Bounds lBounds = lRenderers[0].bounds;
		for (int i = 1; i < lRenderers.Length; i++)
		{
			lBounds.Encapsulate(lRenderers[i].bounds);
		}
		return lBounds;
	}

	/// <summary>
	/// First component of this object implementing T, or null.
	/// </summary>
	public static T GetInterface<T>(this GameObject aGameObject) where T : class
	{
		foreach (Component lComponent in aGameObject.GetComponents<Component>())
		{
			if (lComponent is T)
			{
				return lComponent as T;
			}
		}
		return null;
	}

	public static List<T> GetInterfaces<T>(this GameObject aGameObject) where T : class
	{
		List<T> lResult = new List<T>();
		foreach (Component lComponent in aGameObject.GetComponents<Component>())
		{
			if (lComponent is T)
			{
				lResult.Add(lComponent as T);
			}
		}
		return lResult;
	}

	public static bool HasComponent<T>(this GameObject aGameObject) where T : Component
	{
		return aGameObject.GetComponent<T>() != null;
	}
}
