/*
 * Map selector for the online level select that keeps map choice in sync. Choosing an index pushes
 * the map scene to LevelMenuData, and non-owners apply LevelDataMapChanged events by forcing the
 * named map. Confirming is passed to the level select menu, and mouse enter does nothing.
 */
using UnityEngine;

public class XboxOneOnlineLevelSelector : OnlineMapSelector
{
	protected override void Start()
	{
		base.Start();

		GlobalEvents.RegisterEvent("LevelDataMapChanged", OnMapChanged);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		GlobalEvents.UnregisterEvent("LevelDataMapChanged", OnMapChanged);
	}

	private void OnMapChanged(GlobalEventObject obj)
	{
		if (LevelMenuData.Instance.entity.isOwner) // we don't need to update if it's our change.
		{
			return;
		}

		var map = MapsManager.Instance.GetMapByName(obj.parameters[0] as string);
		ForceData(map);
	}

	public override void OnConfirmSelection(AbstractControls aControls)
	{
		(mMenu as XboxOneOnlineLevelSelect).OnSelectedPlayerConfirmsLevel(); // logic in the other script
	}

	public override void OnMouseEnter()
	{
		
	}

	protected override void SetSelectedIndex(int aIndex)
	{
		base.SetSelectedIndex(aIndex);
		if (LevelMenuData.Instance != null)
		{
			LevelMenuData.Instance.ChangeMap(CurrentData.mapScene);
		}
	}
}
