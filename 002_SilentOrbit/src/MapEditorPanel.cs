/*
 * Slides an editor panel toward mFinalDestination while the mouse is over it, and back to its
 * starting local position otherwise. FixedUpdate decides hovering by raycasting the UI layer, and
 * Update eases the position every frame.
 */
using UnityEngine;

public class MapEditorPanel : MonoBehaviour {
	public Vector3 mFinalDestination ;
	bool mIsOvered = false;
	Vector3 mStartPosition;

	#region Callbacks

	void Start () {
		mStartPosition = transform.localPosition;
	}
	void Update () {
		TweenPanelInPosition();
	}
	
	void TweenPanelInPosition () {
		Vector3 lDestination = mIsOvered ? mFinalDestination : mStartPosition;
		// Eases by a share of the remaining distance. At 60 fps, 6 × 1/60 = 0.1, so each frame
		// covers 10% of the remaining gap.
		transform.localPosition = Vector3.Lerp( transform.localPosition, lDestination, Time.deltaTime * 6 );
	}

	void FixedUpdate () {
		HandlePanelPosition();
	}

	void HandlePanelPosition () {
		Ray lCamRay = Camera.main.ScreenPointToRay (Input.mousePosition);				
		// All hits on the UI layer within 1000 units are collected, so the panel counts as hovered
		// even when other UI lies in front of it.
		RaycastHit[] lHits = Physics.RaycastAll ( lCamRay, 1000.0f, 1 << LayerMask.NameToLayer( "UI" ) );
		
		mIsOvered = System.Array.Exists( lHits, hit => hit.collider.gameObject == gameObject );
	}
	#endregion

	#region Public
	
	#endregion
}
