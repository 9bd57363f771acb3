using UnityEngine;

public class PlatformSpecificMenus : MonoBehaviour
{
	/// <summary>
	/// Instantiates the platform menu prefab at the world origin on Start. Only the Steam menus
	/// path is loaded here.
	/// </summary>
	private const string	XBOX_PLATFORM_MENUS = "PlatformSpecific/XboxMenus";
	private const string	PS4_PLATFORM_MENUS = "PlatformSpecific/PS4Menus";
	private const string	STEAM_PLATFORM_MENUS = "PlatformSpecific/SteamMenus";
	private const string	DRM_FREE_MENUS = "PlatformSpecific/DRMFreeMenus";
	
	// Use this for initialization
	void Start()
	{
		GameObject	lMenus = null;

		lMenus = ResourcesLoader.Instantiate(STEAM_PLATFORM_MENUS);
		
		// A failed load leaves lMenus null, and then nothing is positioned.
		if (lMenus != null)
		{
			lMenus.transform.position = Vector3.zero;
		}
	}
}
