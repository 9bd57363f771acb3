/*
 * Scene singleton that exposes a tunable invincibility duration and carries it through the
 * additional-data dictionary; the instance reference is cleared on destroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpecialSettings : MonoBehaviour, IContainsAdditionalData
{
    private static SpecialSettings mInstance;

    public static SpecialSettings Instance
    {
        get
        {
            return mInstance;
        }
    }

    public float customInvincibilityTime = 1.0f;
    
    void Awake()
    {
        mInstance = this;
    }

    void OnDestroy()
    {
        mInstance = null;
    }

    public void AddAdditionalData(Dictionary<string, object> aData)
    {
        aData.Add("customInvincibilityTime", customInvincibilityTime);
    }

    public void FillWithAdditionalData(Dictionary<string, object> aData)
    {
        // The stored value must be a boxed float; a boxed double or int would make the cast throw.
        customInvincibilityTime = (float)aData["customInvincibilityTime"];
    }
}
