/*
 * A component whose Start and Update bodies are empty, so attaching it adds no behavior.
 */
using UnityEngine;

public class OnlineBotSelector : MonoBehaviour
{
	void Start ()
    {
	
	}
	
	void Update ()
    {
	
	}
}
