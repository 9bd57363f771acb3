/*
 * Paints and erases tiles on a TidyTileMapper BlockMap using either the mouse or any control. An
 * overlay follows the hovered block or the cursor moved by controls. Left button or held confirm
 * places a fresh copy of the chosen palette tile there. Right button or held cancel removes the
 * block. The last touched cell is remembered so a held input acts once per cell, and it is cleared
 * once every button and hold is released. The scroll wheel cycles through selectableTiles at most
 * every 0.3 s, and a preview sprite shows the current choice.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using DopplerInteractive.TidyTileMapper;
using DopplerInteractive.TidyTileMapper.Utilities;

public class EditorTilePlacer : AbstractPlacementMode {
	public List<Block> selectableTiles;
	public GameObject selectedTileOverlay;
	public tk2dSprite selectedTileShower;

	Block mCurrentTileSelected;
	BlockMap mWorldMap ;

	/// <summary>
	/// Lets hover lookups be skipped while the mouse is still and no button is held.
	/// </summary>
	Vector2 mLastMousePos = new Vector2();
	/// <summary>
	/// The cell last placed or cleared. Update sets it to (-1,-1) when all inputs are released, so
	/// the next press can act on any cell.
	/// </summary>
	Vector2 mLastBlockTouch = new Vector2();
	int mCurrentTileIndex = 0;

	float mLastUpdate;
	/// <summary>
	/// The starting cursor cell. SelectBlock later keeps it equal to the current cell.
	/// </summary>
	Vector2 mSelectedTileTickerPosition = new Vector2(47, 7);

	OrientedBlock mCurrentOverBlock;
	AbstractControls[] mControls;
	Vector2 mTempVector = new Vector2();
	float mLastMoveControls;
	
	float mLastTileChangeWheel;

	#region Callbacks
	void Start () {
		mWorldMap = FindObjectOfType<BlockMap>();
		mCurrentTileSelected = selectableTiles[0];

		// Every control type is attached to this object and collected, so this class can poll them
		// itself.
		ControlsHelper.AddAllPossibleControlsToGameObject( gameObject );
		mControls = gameObject.GetComponents<AbstractControls>();

		SelectBlock( mWorldMap.GetBlockAt( (int)mSelectedTileTickerPosition.x, (int)mSelectedTileTickerPosition.y ) as OrientedBlock );
		selectedTileShower.spriteId = GetSpriteIdForSelectedTileToPlace();

		KSCursor.Instance.Show();

	}
	
	void SelectPreviousTile () {
		mCurrentTileIndex--;
		mCurrentTileIndex = MathHelper.Modulo (mCurrentTileIndex, selectableTiles.Count);
		SelectTile (mCurrentTileIndex);
	}
	
	void SelectNextTile () {
		mCurrentTileIndex++;
		mCurrentTileIndex = MathHelper.Modulo (mCurrentTileIndex, selectableTiles.Count);
		SelectTile (mCurrentTileIndex);
	}
	
	void SelectTile (int aTileIndex) {
		mCurrentTileSelected = selectableTiles[aTileIndex];	
		selectedTileShower.spriteId = GetSpriteIdForSelectedTileToPlace();
	}
	
	int GetSpriteIdForSelectedTileToPlace () {
		OrientedBlock lBlock = mCurrentTileSelected.GetComponent<OrientedBlock>(); 
		// The preview uses the first tk2dSprite, inactive ones included, of the first object in
		// the tile's Centre_Alone block set.
		GameObject lInstance = lBlock.Centre_Alone.blockSet[0];
		
		tk2dSprite lSprite = lInstance.GetComponentsInChildren<tk2dSprite>( true )[0];
		return lSprite.spriteId;
	}
	
	void Update () {
		HandleMouseTilingAction();
		HandleTileChange();

		if( mControls != null && mControls.Length > 0 ) {
			// Its own controls update after it in a frame and clear their holds in LateUpdate, so it polls them first.
			Array.ForEach( mControls, c => c.PollKeys() );
			HandleControlsTilingAction();
		}

		// Only when neither mouse button nor any confirm or cancel hold is active is the last
		// touched cell forgotten.
		bool lIsReleasingMouse = !( Input.GetMouseButton( 0 ) || Input.GetMouseButton( 1 ) );
		bool lIsReleasingControlsInput = !( Array.Exists( mControls, c => c.HoldConfirm ) || Array.Exists( mControls, c => c.HoldingCancel ) );
		if( lIsReleasingMouse && lIsReleasingControlsInput ) {
			mLastBlockTouch.Set( - 1, -1 );
		}

	}

	void HandleTileChange () {
		// A 0.3 s cooldown prevents one scroll gesture from skipping several tiles.
		if( mLastTileChangeWheel + 0.3f > Time.time ) {
			return;
		}
		
		float lMove = Input.GetAxisRaw( "Mouse ScrollWheel" );
		if( lMove > 0 ) {
			SelectNextTile();
			mLastTileChangeWheel = Time.time;
		} else if( lMove < 0 ) {
			SelectPreviousTile();
			mLastTileChangeWheel = Time.time;
		} 
	}

	void HandleControlsTilingAction () {
		HandleControlsMovement();
		// The block is fetched again by coordinates rather than taken from mCurrentOverBlock, so
		// it reflects whatever the map now holds at that cell.
		OrientedBlock lCurrentBlock = mWorldMap.GetBlockAt( mCurrentOverBlock.x, mCurrentOverBlock.y ) as OrientedBlock;

		// Confirm wins over cancel when both are held.
		if ( Array.Exists( mControls, c => c.HoldConfirm ) ) {
			if( CanOperateOnCurrentBlock(lCurrentBlock) ) {
				PlaceSelectedBlockInPlace( lCurrentBlock );
				mLastBlockTouch.Set( lCurrentBlock.x, lCurrentBlock.y );
			}
		} else if ( Array.Exists( mControls, c => c.HoldingCancel ) ) {
			if( CanOperateOnCurrentBlock(lCurrentBlock) ) {
				ClearBlock( lCurrentBlock );
				mLastBlockTouch.Set( lCurrentBlock.x, lCurrentBlock.y );
			}
		} 
	}

	void HandleControlsMovement () {
		// Cursor moves from controls are limited to one step per 0.09 s.
		if( Time.time - mLastMoveControls < 0.09f ) {
			return;
		}
		
		Vector2 lMovement = new Vector2();
		// The directions of all controls are summed, then clamped to one cell per axis.
		Array.ForEach( mControls, c => lMovement += c.Direction );

		lMovement.x = Mathf.Clamp( lMovement.x, -1, 1 );
		lMovement.y = Mathf.Clamp( lMovement.y, -1, 1 );

		// No input from any control means no move, and the cooldown is not restarted.
		if( lMovement.magnitude == 0.0f ) {
			return;
		}
		
		// The offsets are truncated to int. From (47,7), a full right input gives (48,7). A summed
		// x of 0.7 gives (int)47.7 = 47, so the cursor stays put, yet the cooldown still restarts.
		Block lNewSelectedBlock = mWorldMap.GetBlockAt( (int)(mCurrentOverBlock.x + lMovement.x), (int)(mCurrentOverBlock.y + lMovement.y) );
		// Empty cells and blocks holding a LockedTile stop the cursor.
		if( lNewSelectedBlock != null && !lNewSelectedBlock.HasComponentInChildren<LockedTile>() ) {
			SelectBlock( lNewSelectedBlock as OrientedBlock );
		}

		mLastMoveControls = Time.time;
	}

	void HandleMouseTilingAction () {
		OrientedBlock lHoverBlock = HandleBlockMouseOver();
		
		// The left button wins over the right when both are down.
		if( Input.GetMouseButton(0) ) {
			if( CanOperateOnCurrentBlock(lHoverBlock) ) {
				PlaceSelectedBlockInPlace( lHoverBlock );
				mLastBlockTouch.Set( lHoverBlock.x, lHoverBlock.y );
			}
		} else if( Input.GetMouseButton(1) ) {
			if( CanOperateOnCurrentBlock(lHoverBlock) ) {
				ClearBlock( lHoverBlock );
				mLastBlockTouch.Set( lHoverBlock.x, lHoverBlock.y );
			}
		} 
	}

	OrientedBlock HandleBlockMouseOver () {
		OrientedBlock lHoverBlock = null;

		mTempVector.Set( Input.mousePosition.x, Input.mousePosition.y );
		// Raycasts only when the mouse moved or a button is held; otherwise null is returned and
		// no mouse action happens this frame.
		if( Vector2.Distance( mTempVector, mLastMousePos ) != 0.0f || Input.GetMouseButton(0) || Input.GetMouseButton(1)  ) {
			lHoverBlock = GetBlockUnderMouse();
			
			if( lHoverBlock != null && mCurrentOverBlock != lHoverBlock ) {
				SelectBlock( lHoverBlock );
			}
		}
		mLastMousePos.Set( mTempVector.x, mTempVector.y );

		return lHoverBlock;
	}

	void SelectBlock (OrientedBlock aBlock) {
		mCurrentOverBlock = aBlock;
		// Keeps the ticker position equal to the current cell.
		mSelectedTileTickerPosition.Set(mCurrentOverBlock.x, mCurrentOverBlock.y);

		// The overlay takes all three world coordinates of the block.
		Vector3 lOverlayPosition = selectedTileOverlay.transform.position;
		lOverlayPosition.x = mCurrentOverBlock.transform.position.x;
		lOverlayPosition.y = mCurrentOverBlock.transform.position.y;
		lOverlayPosition.z = mCurrentOverBlock.transform.position.z;

		selectedTileOverlay.transform.position = lOverlayPosition;
	}

	bool CanOperateOnCurrentBlock(OrientedBlock aBlock) {
		// Allowed only on a real block whose cell differs from the last touched one.
		return aBlock != null && ( aBlock.x != mLastBlockTouch.x || aBlock.y != mLastBlockTouch.y );
	}
	
	void ClearBlock (OrientedBlock aBlockUnderMouse) {
		// Removes the block at that cell from the map, then refreshes the same cell.
		BlockUtilities.RemoveBlockFromMap( mWorldMap, aBlockUnderMouse.x, aBlockUnderMouse.y, 0, true, true );
		BlockUtilities.RefreshBlock( mWorldMap, aBlockUnderMouse.x, aBlockUnderMouse.y, 0 );
	}
	
	OrientedBlock GetBlockUnderMouse () {
		Ray lCamRay = Camera.main.ScreenPointToRay (Input.mousePosition);
		
		RaycastHit lHit;
		// Only colliders within 60 units of the camera are hit.
		if (Physics.Raycast (lCamRay, out lHit, 60.0f) ) {
			OrientedBlock lBlock = lHit.collider.GetComponentInHierarchy<OrientedBlock>();
			// Blocks holding a LockedTile can never be hovered, painted or cleared.
			if( lBlock != null && ! lBlock.HasComponentInChildren<LockedTile>() ) {
				return lBlock;
			}
		}
		return null;
	}
	
	void PlaceSelectedBlockInPlace (OrientedBlock aClickedBlock) {
		// Each placement instantiates a new copy of the palette block and adds it to the map at
		// the target cell's coordinates.
		Block lPlacedBlock = Instantiate( mCurrentTileSelected );
		BlockUtilities.AddBlockToMap( mWorldMap, lPlacedBlock, true, 0, true, aClickedBlock.x, aClickedBlock.y, 0, true, true );
	}

	#endregion

	#region Public

	/// <summary>
	/// The overlay is shown and hidden together with the mode.
	/// </summary>
	public override void Activate () {
		base.Activate();
		selectedTileOverlay.SetActive( true );
	}
	
	public override void Deactivate () {
		base.Deactivate();
		selectedTileOverlay.SetActive( false );
	}
	#endregion
}
