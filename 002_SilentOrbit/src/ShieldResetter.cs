/*
 * Pins this object's local position to (0, 0.5, 0) every LateUpdate, after Update-time movement.
 */
using UnityEngine;

public class ShieldResetter : MonoBehaviour
{
    private Transform mTrans;
    private Vector3 mLocalPosReset = new Vector3(0, 0.5f, 0);

    void Start()
    {
        mTrans = transform;
    }

    void LateUpdate()
    {
        mTrans.localPosition = mLocalPosReset;
    }
}
