/*
 * Shrinks the sprite's x and y scale by 0.0008 each physics step, starting from 1.4. It destroys
 * the object once the scale drops to 0.05 or below, which happens on the 1688th step.
 */
using UnityEngine;

public class Skeleton : ChainsawBehaviour
{
    private Vector3 mTempVector3_1;

    private tk2dSprite mSprite;
    private float mScale = 1.4f;

    private void Start()
    {
        mSprite = GetComponent<tk2dSprite>();
    }

    private void FixedUpdate()
    {
        mScale -= 0.0008f;
        if (mScale > 0.05f)
        {
            mTempVector3_1.Set(mScale, mScale, 1);
            mSprite.scale = mTempVector3_1;
        }
        else
        {
            Remove();
        }
    }

    private void Remove()
    {
        Destroy(gameObject);
    }
}
