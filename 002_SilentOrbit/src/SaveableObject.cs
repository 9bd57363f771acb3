/*
 * Marks a map object, holding its resource path under Maps and giving its GameObject name as the
 * prefab name.
 */
using UnityEngine;

public class SaveableObject : MonoBehaviour {
	public string ressourcePath = string.Empty;

	#region Callbacks
	
	#endregion

	#region Public
	public string PrefabName {
		get {
			return gameObject.name;
		}
	}
	#endregion
}
