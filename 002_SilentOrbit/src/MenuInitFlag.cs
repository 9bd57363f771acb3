/*
 * Sets MenuNavigator's MenusInitialized flag in Start, which ends its post-load wait.
 */
using UnityEngine;

public class MenuInitFlag : MonoBehaviour
{
	private void Start ()
    {
        MenuNavigator.Instance.MenusInitialized = true;
	}
}
