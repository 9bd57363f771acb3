/*
 * Registry of IHitable objects that answers area queries. Registering is idempotent, and
 * unregistering an object that is not registered does nothing. GetAllHittablesInRange scans the
 * whole list on each call and returns a new list.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class HittableManager : ChainsawBehaviour
{
    private static HittableManager mInstance;

    private List<IHitable> mRegisteredHittables;

    public static HittableManager Instance
    {
        get
        {
            return mInstance;
        }
    }

    private void Awake()
    {
        mInstance = this;

        mRegisteredHittables = new List<IHitable>();
    }

    private void Start()
    {
    }

    public void RegisterHittable(IHitable aHittable)
    {
        if (mRegisteredHittables.Contains(aHittable))
            return;

        mRegisteredHittables.Add(aHittable);
    }

    public void UnregisterHittable(IHitable aHittable)
    {
        if (!mRegisteredHittables.Contains(aHittable))
            return;

        mRegisteredHittables.Remove(aHittable);
    }

    /// <summary>
    /// Return all IHitables within certain distance who don't have any of the specified excluded types
    /// </summary>
    public List<IHitable> GetAllHittablesInRange(float aRange, Vector3 aPosition, params Type[] aExcludedTypes)
    {
        var hittablesInRange =
            mRegisteredHittables.FindAll(hittable =>
            {
                // Only hittables that are MonoBehaviours have a position, so no other hittable is
                // ever returned.
                var hittableAsMonoBehaviour = hittable as MonoBehaviour;

                var inRange = hittableAsMonoBehaviour != null;
                if (!inRange)
                    return false;

                // Exclusion compares exact runtime types, so a subclass of an excluded type is
                // still returned.
                Array.ForEach(aExcludedTypes, type => inRange = inRange && type != hittableAsMonoBehaviour.GetType());
                if (!inRange)
                    return false;
                
                // The bound is inclusive: with range 2, an object exactly 2 units away is
                // included.
                inRange = inRange &&
                          Vector3.Distance(hittableAsMonoBehaviour.transform.position, aPosition) <= aRange;
                return inRange;
            });
        return hittablesInRange;
    }
}
