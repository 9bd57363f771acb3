/*
 * Kills the attached Character once it takes at least two particle hits within about half a
 * second. OnParticleCollision only counts the hits, and Update times and judges them.
 */
using UnityEngine;

public class DragonFireCollision : ChainsawBehaviour
{
    private int mHitCount;
    private float mHitTimer;

    private Character mCharacter;

    private void Awake()
    {
        mCharacter = GetComponent<Character>();
    }

    private void OnParticleCollision(GameObject other)
    {
        mHitCount++;
    }

    private void Update()
    {
        if (mHitCount > 0)
        {
            mHitTimer += Time.deltaTime;
            // The window starts with the first counted hit. The reset is checked before the kill,
            // so a second hit counted in the frame the timer passes 0.5 is wiped.
            if (mHitTimer >= 0.5f)
            {
                mHitTimer = 0;
                mHitCount = 0;
            }
            if (mHitCount >= 2)
            {
                mCharacter.Kill(true);
                mHitTimer = 0;
                mHitCount = 0;
            }
        }
    }
}
