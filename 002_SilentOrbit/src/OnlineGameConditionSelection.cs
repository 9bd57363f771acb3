/*
 * A condition selector for online menus that replaces the base hidden and visible positions after
 * base Awake.
 */
using UnityEngine;

public class OnlineGameConditionSelection : GameConditionSelector
{
    protected override void Awake()
    {
        base.Awake();
        
        HIDDEN_POSITION = new Vector3(-6.8f, 4.19f, 1.65f);
        VISIBLE_POSITION = new Vector3(-6.8f, 2.41f, 1.65f);
	}
}
