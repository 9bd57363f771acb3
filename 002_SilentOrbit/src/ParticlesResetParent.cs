/*
 * Start records the local position; ResetParticlesIn waits aTime seconds, then reparents to
 * aParent and restores that position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Smooth.Slinq;

public class ParticlesResetParent : MonoBehaviour
{
	Vector3 mInitialPos;

	void Start()
	{
		mInitialPos = transform.localPosition;
	}

	public void ResetParticlesIn(Transform aParent, float aTime)
	{
		StartCoroutine(DoReset(aParent, aTime));
	}

	IEnumerator DoReset(Transform aParent, float aTime)
	{
		yield return new WaitForSeconds(aTime);

		transform.parent = aParent;
		transform.localPosition = mInitialPos;
	}
}
