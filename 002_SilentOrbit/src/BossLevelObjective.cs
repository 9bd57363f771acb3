/*
 * Boss challenge objective, reachable through a static instance set in Awake. The first StartGame
 * also starts the boss HUD timer. Once the game has started, Update marks it finished as soon as
 * the player is no longer alive.
 */
using UnityEngine;

public class BossLevelObjective : AbstractChallengeLevelObjective
{
    private static BossLevelObjective mInstance;

    public static BossLevelObjective Instance
    {
        get
        {
            return mInstance;
        }
    }

    private void Awake()
    {
        mInstance = this;

    }

    public override void StartGame()
    {
        base.StartGame();

        if (mIsFirstStart)
        {
            BossHud.Instance.StartTimer();
            mIsFirstStart = false;
        }
    }

    // Update is called once per frame
    private void Update()
    {
        if (!mGameIsFinished)
        {
            if (mIsGameStarted)
            {
                if (!mPlayer.IsAlive)
                    mGameIsFinished = true;
            }
        }
    }
}
