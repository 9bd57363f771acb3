/*
 * Challenge timer HUD exposed through a static Instance assigned in Awake.
 */
using UnityEngine;

public class BossHud : BaseChallengeHud
{
    private static BossHud mInstance;

    public static BossHud Instance
    {
        get { return mInstance; }
    }

    private void Awake()
    {
        mInstance = this;
    }
}
