/*
 * Reports whether anything overlaps this trigger. FixedUpdate empties the list, and the
 * OnTriggerStay calls of the physics step that follows refill it. IsEmpty therefore reflects the
 * most recent step.
 */
using UnityEngine;
using System.Collections.Generic;

public class FrontTrigger : ChainsawBehaviour
{
    List<GameObject> mCollideList;
    GoalManager mGoalManager;

    void Awake()
    {
        mCollideList = new List<GameObject>();
    }
    public void Init(GoalManager aGoalManager)
    {
        mGoalManager = aGoalManager;
    }

    void FixedUpdate()
    {
        mCollideList.Clear();
    }

    void OnTriggerStay(Collider aCollider)
    {
        if (!mCollideList.Contains(aCollider.gameObject))
        {
            mCollideList.Add(aCollider.gameObject);
        }

    }

    public bool IsEmpty()
    {
        if (mCollideList.Count == 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

}
