using UnityEngine;

public static class MonobehaviourExtensions {
	/// <summary>
	/// Checks if this component has another type of component attached.
	/// </summary>
	public static bool HasComponent<T>(this Component behaviour) where T : Component {
		return behaviour.GetComponent<T>() != null;
	}

	/// <summary>
	/// Checks if another type of component is attached to self or any children.
	/// </summary>
	public static bool HasComponentInChildren<T>(this Component behaviour) where T : Component {
		return behaviour.GetComponentInChildren<T>() != null;
	}

	/// <summary>
	/// Gets a component from any child or any parent (starting with self).
	/// </summary>
	public static T GetComponentInHierarchy<T>(this Component behaviour) where T : Component {
		// Children are searched first; GetComponentInChildren also checks self, so a match on self
		// is returned before any parent is examined.
		T aComponent = behaviour.GetComponentInChildren<T>();

		if (aComponent != null) {
			return aComponent;
		} else {
			return behaviour.GetComponentInParents<T>();
		}
	}

	/// <summary>
	/// Gets a component in parents (starting with self).
	/// </summary>
	public static T GetComponentInParents<T>(this Component behaviour) where T : Component {
		// Walks up one parent per call, so depth of recursion equals hierarchy depth; returns null
		// once the root has no match.
		T aComponent = behaviour.GetComponent<T>();

		if (aComponent != null) {
			return aComponent;
		} else if (behaviour.transform.parent != null) {
			return behaviour.transform.parent.GetComponentInParents<T>();
		} else {
			return null;
		}
	}
}
