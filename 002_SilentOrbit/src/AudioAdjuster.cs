/*
 * A Unity component that declares two audio category names and leaves Start empty.
 */
using UnityEngine;

public class AudioAdjuster : MonoBehaviour {
	
	
	private const string MUSIC_CATEGORY_NAME = "Music";
	private const string MENU_MUSIC_CATEGORY_NAME = "MenuMusic";

	void Start ()
	{
		
	}
}
