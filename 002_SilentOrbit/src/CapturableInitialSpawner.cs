/*
 * Spawns the networked capturable at this object's position plus the configured offset; only the
 * server instantiates it through Bolt.
 */
using UnityEngine;

public class CapturableInitialSpawner : MonoBehaviour
{
	public GameObject capturablePrefab;
	public Vector3 position;
	
	private void Awake()
	{
	    if (BoltNetwork.isServer)
	    {		
	    	BoltNetwork.Instantiate(capturablePrefab, position + transform.position, Quaternion.identity);
	    }
	}
}
