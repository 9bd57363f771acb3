/*
 * Destroys its own GameObject immediately whenever it awakes.
 */
using UnityEngine;
using pumpkin.display;

public class DLCMenu : MonoBehaviour 
{
	void Awake()
	{
		DestroyImmediate(gameObject);
	}
}
