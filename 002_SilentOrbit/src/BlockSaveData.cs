using UnityEngine;

/// <summary>
/// Empty component; it holds no data or behaviour.
/// </summary>
public class BlockSaveData : MonoBehaviour {
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
