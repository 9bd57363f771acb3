/*
 * Clickable arrow that rotates the main menu by moveSide when the menu allows movement; the menu
 * is looked up in Start.
 */
using UnityEngine;

public class MouseNavigator : MonoBehaviour
{
	private MainMenu mMenu;

	public int moveSide = 1;

	void Start()
	{
		// Relies on MainMenu.Awake having already set Instance.
		mMenu = MainMenu.Instance;
	}

	void OnMouseUpAsButton()
	{
		if(mMenu.CanMove)
		{
			mMenu.Move(moveSide);
		}
	}
}
