/*
 * Pulses the uniform scale between about 0.967 and 1.033, with a period of π seconds.
 */
using UnityEngine;

public class ScaleOscillation : ChainsawBehaviour
{
	private void Update()
	{
		transform.localScale = Vector3.one + Vector3.one * Mathf.Sin(Time.time * 2f) / 30f;
	}
}
