/*
 * Places a pin linearly between two local positions: 0 puts it at minPosition, 0.5 halfway, and
 * values are not clamped.
 */
using UnityEngine;

public class SimpleSlider : MonoBehaviour {

	public Vector3 maxPosition;

	public Vector3 minPosition;
	
	public Transform pin;

	// Use this for initialization
	void Start () 
	{
	    pin.localPosition = minPosition;
	}

	public void SetPercent(float aPositionPercent)
	{
		Vector3 maxDiff = maxPosition - minPosition;
		pin.localPosition = minPosition + (maxDiff * aPositionPercent);
	}
}
