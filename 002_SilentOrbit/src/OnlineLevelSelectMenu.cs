/*
 * The online variant of the level selection menu, which marks saved maps as online and uses a zero
 * prompt offset.
 */
using UnityEngine;

public class OnlineLevelSelectMenu : NewLevelSelectionMenu
{
    protected bool mIsHost;

    protected override void Awake()
    {
        base.Awake();
        
        mControlsVisualOffset = Vector2.zero;
    }

    protected override void SaveMapData()
    {
        base.SaveMapData();
        
        DataManager.Instance.IsOnline = true;
    }

    /// <summary>
    /// Every LevelSelectItemSelector child is locked unless this player is the host.
    /// </summary>
    protected virtual bool IsHost
    {
        set
        {
            mIsHost = value;
            
            foreach(LevelSelectItemSelector lItem in GetComponentsInChildren<LevelSelectItemSelector>())
            {
                lItem.Locked = !value;
            }
        }
    }
}
