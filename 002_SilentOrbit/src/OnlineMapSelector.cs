/*
 * A level selector for online menus that swaps in its own positions and scales, with and without a
 * condition shown, after base Awake has set the defaults.
 */
using UnityEngine;

public class OnlineMapSelector : LevelSelectorItem
{
    protected override void Awake()
    {
        base.Awake();
        
        NO_CONDITION_POSITION = new Vector3(-6.8f, -1.34f, 0.03f);
        NO_CONDITION_SCALE = new Vector3(1f, 1f, 1f);
        
        WITH_CONDITION_POSITION = new Vector3(-6.8f, -2.18f, 0.03f);
        WITH_CONDITION_SCALE = new Vector3(0.9f, 0.9f, 1f);        
    }
}
