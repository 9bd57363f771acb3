/*
 * At start, finds every placement mode in the scene, deactivates all of them and activates only
 * the one whose exact type is EditorTilePlacer.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlacementModeManager : MonoBehaviour {
	List<AbstractPlacementMode> mPlacementModes;
	AbstractPlacementMode mCurrentPlacementMode;
	
	#region Callbacks
	
	void Start () {
		InitPlacementModes();
	}

	void InitPlacementModes () {
		mPlacementModes = new List<AbstractPlacementMode>( FindObjectsOfType<AbstractPlacementMode>() );
		mPlacementModes.ForEach( pm => pm.Deactivate() );

		// An exact type match means a subclass of EditorTilePlacer would not be chosen; Find
		// returns null when nothing matches.
		mCurrentPlacementMode = mPlacementModes.Find( pm => pm.GetType() == typeof( EditorTilePlacer ) );
		mCurrentPlacementMode.Activate();
	}

	void Update () {
		
	}
	#endregion

	#region Public

	#endregion
}
