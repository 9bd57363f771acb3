/*
 * At Awake, attaches the Corps1, Corps2 and Tete objects under the Collision child to the
 * same-named objects under the Animation child, so each collision object follows its animated
 * part.
 */
using UnityEngine;

public class InitDragonParts : ChainsawBehaviour 
{
	void Awake() 
	{
		GameObject corps1_C = gameObject.GetChildByName("Collision").GetChildByName("Corps1");
		// Reparenting first and then zeroing localPosition puts each collision object on its
		// animated parent's origin.
		corps1_C.transform.parent = gameObject.GetChildByName("Animation").GetChildByName("Corps1").transform;
		corps1_C.transform.localPosition = Vector3.zero;

		GameObject corps2_C = gameObject.GetChildByName("Collision").GetChildByName("Corps2");
		corps2_C.transform.parent = gameObject.GetChildByName("Animation").GetChildByName("Corps2").transform;
		corps2_C.transform.localPosition = Vector3.zero;

		GameObject tete_C = gameObject.GetChildByName("Collision").GetChildByName("Tete");
		tete_C.transform.parent = gameObject.GetChildByName("Animation").GetChildByName("Tete").transform;
		tete_C.transform.localPosition = Vector3.zero;
	}
}
