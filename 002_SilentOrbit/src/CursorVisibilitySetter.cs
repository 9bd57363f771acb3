/*
 * Shows or hides the shared cursor once at start, per shouldBeVisible.
 */
using UnityEngine;

public class CursorVisibilitySetter : MonoBehaviour 
{
	public bool shouldBeVisible;
	
	void Start () 
	{
		if (shouldBeVisible)
			KSCursor.Instance.Show();
		else
			KSCursor.Instance.Hide();
	}
}
