/*
 * Wall piece that can be destroyed: Die clears its collision from the map, hides it, plays the
 * break sound and effect for its tile set, hides the shadow sibling and notifies WallManager.
 */
using UnityEngine;

public class DestructibleWall : DynamicGridObject
{
    [HideInInspector]
    public bool isDead = false;
    [HideInInspector]
    public Character destroyingPlayer;
    public ETileSet mTileSet;

    protected const string WALL_EXPLOSION = "WallExplosion";
    protected const string WALL_EXPLOSION_CAVE = "WallExplosionCave";
    protected const string WALL_EXPLOSION_FOREST = "WallExplosionForest";
    protected const string SHADOW = "Shadow";
    
    public void Die()
    {
    	RemoveCollisionFromMap();
    	gameObject.SetActive(false);
    	// The effect spawns one unit above the wall. Tile sets other than Castle, Cave and Forest
    	// get no sound or effect.
    	Vector3 fxPosition = transform.position;
    	fxPosition.y++;
    	switch (mTileSet)
    	{
    		case ETileSet.Castle:
	    		AudioController.Play(ESound.BreakRockWall.ToString(), transform.position);
		        FXSpawner.Instance.RequestFX(WALL_EXPLOSION, fxPosition);
		        break;
		    case ETileSet.Cave:
		    	AudioController.Play(ESound.BreakRockWall.ToString(), transform.position);
		        FXSpawner.Instance.RequestFX(WALL_EXPLOSION_CAVE, fxPosition);
		        break;
		    case ETileSet.Forest:
		    	AudioController.Play(ESound.BreakForestWall.ToString(), transform.position);
		        FXSpawner.Instance.RequestFX(WALL_EXPLOSION_FOREST, fxPosition);
		        break;
    	}
    	
    	// The shadow is a sibling under the parent, found by name; a missing one is allowed, and a
    	// temporary wall has no parent.
    	var shadow = transform.parent == null ? null : transform.parent.gameObject.GetChildByName(SHADOW);
    	if (shadow != null)
    		shadow.SetActive(false);
    	
    	WallManager.Instance.DestructibleWallRemoved();
    }
}
