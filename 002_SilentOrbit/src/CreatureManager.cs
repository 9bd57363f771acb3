/*
 * A singleton registry of creatures that other code adds and removes, with nearest and in-range
 * lookups by squared distance. The instance is set in Awake, so the last one awoken wins.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreatureManager : ChainsawBehaviour
{
    #region Private Members
    private static CreatureManager mInstance;
    private List<Creature> mActiveCreatures;
    private List<Creature> mTempCreatures;

    /// <summary>
    /// Only exposed. AddCreature does not check this cap.
    /// </summary>
    private int mMaxCreatureCount = 40;
    #endregion


    #region Main Methods
    private void Awake()
    {
        mInstance = this;

        mActiveCreatures = new List<Creature>();
        mTempCreatures = new List<Creature>();
    }
    #endregion

    #region Public Methods
    public void AddCreature(Creature aCreature)
    {
        mActiveCreatures.Add(aCreature);
    }

    public void RemoveCreature(Creature aCreature)
    {
        mActiveCreatures.Remove(aCreature);
    }

    /// <summary>
    /// Compares squared distances. Starting at 9999999 means creatures farther than about 3162
    /// units are never returned. An empty list returns null.
    /// </summary>
    public Creature GetClosestCreature(Vector3 aPosition)
    {
        float minDistance = 9999999.0f;
        float distance = 0.0f;

        Creature closestCreature = null;

        for (int i = 0; i < mActiveCreatures.Count; i++)
        {
            distance = (mActiveCreatures[i].transform.position - aPosition).sqrMagnitude;
            if (distance < minDistance)
            {
                minDistance = distance;
                closestCreature = mActiveCreatures[i];
            }
        }

        return closestCreature;
    }

    /// <summary>
    /// The range is squared once so it can be compared with squared distances. The returned list is
    /// shared and refilled on each call, so callers must copy it to keep results.
    /// </summary>
    public List<Creature> GetCreaturesInRange(Vector3 aPosition, float aRange)
    {
        mTempCreatures.Clear();
        aRange *= aRange;

        for (int i = 0; i < mActiveCreatures.Count; i++)
        {
            if ((mActiveCreatures[i].transform.position - aPosition).sqrMagnitude <= aRange)
            {
                mTempCreatures.Add(mActiveCreatures[i]);
            }
        }

        return mTempCreatures;
    }

    #endregion

    #region Properties
    public int ActiveCreatureCount
    {
        get { return mActiveCreatures.Count; }
    }

    public int MaxCreatureCount
    {
        get { return mMaxCreatureCount; }
    }

    public List<Creature> ActiveCreatures
    {
        get { return mActiveCreatures; }
    }

    public static CreatureManager Instance
    {
        get { return mInstance; }
    }
    #endregion
}
