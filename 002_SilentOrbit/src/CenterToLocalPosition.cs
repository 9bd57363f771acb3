/*
 * Each frame, in edit mode too, sets local x to the negated bounds center measured in the object's
 * own space, to centre its content horizontally.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CenterToLocalPosition : ChainsawBehaviour {

	void Update () {
	    Bounds bounds = gameObject.ComputeBounds();
        Vector3 localCenter = -transform.InverseTransformPoint(bounds.center);

        Vector3 pos = transform.localPosition;
        pos.x = localCenter.x;
        transform.localPosition = pos;
	}
}
