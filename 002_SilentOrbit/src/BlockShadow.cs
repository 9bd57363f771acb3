/*
 * Sets the shadow's position once, at a fixed offset from its parent; later moves of the parent
 * are not followed.
 */
using UnityEngine;

public class BlockShadow : MonoBehaviour
{
    void Start()
    {
        transform.position = transform.parent.position + new Vector3(-0.15f, -5.5f, 0.15f);
    }
}
