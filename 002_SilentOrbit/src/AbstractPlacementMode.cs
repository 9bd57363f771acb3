/*
 * Base class for editor placement modes, switched by toggling their GameObject.
 */
using UnityEngine;

public class AbstractPlacementMode : MonoBehaviour {
	#region Callbacks
	
	#endregion

	#region Public

	public virtual void Activate () {
		gameObject.SetActive( true );
	}

	public virtual void Deactivate () {
		gameObject.SetActive( false );
	}
	#endregion
}
