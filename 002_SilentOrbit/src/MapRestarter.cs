/*
 * Reloads the current map on start, through the MapLoader scene if its .kmap file exists, else
 * directly.
 */
using UnityEngine;

public class MapRestarter : MonoBehaviour
{
	public MapRestarter()
	{
	}
	
	void Start () 
	{
		if(MapsManager.Instance.IsKmapFileExistForLevel(DataManager.Instance.CurrentMap.mapScene))
		{
			Application.LoadLevel("MapLoader");
		}
		else
		{
			Application.LoadLevel(DataManager.Instance.CurrentMap.mapScene);
		}
	}
}
