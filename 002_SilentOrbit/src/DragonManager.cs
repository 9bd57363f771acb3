/*
 * Runs a boss fight in which the child Dragon components fire scripted shot patterns. Awake
 * collects the dragons and builds two tables of DragonShotData, one used for up to two dragons and
 * one for more. Each running frame, Update waits a random delay. It then draws an attack ID
 * without replacement from mAttackPatterns, or forces an edge pattern when a character stands far
 * to one side, and hands one table entry per dragon to StartAttack. The next delay starts only
 * once no dragon reports IsFiring. RemoveDragon shrinks the list, empties the pool and schedules
 * the win after the last dragon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DragonManager : ChainsawBehaviour
{
    public GameObject mFireBallPrefab;

    /// <summary>
    /// Set in Awake and read through Instance; if several DragonManagers wake, the last one to wake
    /// is kept.
    /// </summary>
    private static DragonManager mInstance;
    /// <summary>
    /// Filled in GetComponentsInChildren order, and that order decides which entry of a pattern
    /// each dragon gets, because entry i always goes to mDragons[i].
    /// </summary>
    private List<Dragon> mDragons;
    /// <summary>
    /// Indexed by attack ID, then by dragon index. IDs 0 to 2 are drawn at random and ID 3 is the
    /// forced edge pattern; each of these holds two entries.
    /// </summary>
    private List<List<DragonShotData>> mTwoDragonShotDatas;
    /// <summary>
    /// Same layout for more than two dragons. IDs 0 to 3 are drawn at random and ID 4 is forced;
    /// each holds four entries, so with three dragons the fourth entry of a pattern is not used.
    /// </summary>
    private List<List<DragonShotData>> mFourDragonShotDatas;
    /// <summary>
    /// Attack IDs not yet played in the current cycle; it is refilled only when empty, so every ID
    /// in it plays once before any repeats.
    /// </summary>
    private List<int> mAttackPatterns;

    private bool mIsInit;
    /// <summary>
    /// True while waiting for the next attack; false from the moment an attack starts until no
    /// dragon is firing.
    /// </summary>
    private bool mIsReadyForAttack = true;
    /// <summary>
    /// Seconds gathered toward mAttackDelay; it only advances while mIsReadyForAttack is true and
    /// the level is running.
    /// </summary>
    private float mAttackTimer;
    /// <summary>
    /// Rerolled between 0.5 and 1.5 seconds each time an attack starts, and used as the wait before
    /// the following one.
    /// </summary>
    private float mAttackDelay;
    /// <summary>
    /// Scratch variable holding the entry most recently handed to a dragon inside the attack
    /// methods.
    /// </summary>
    private DragonShotData mTempShotData;
    /// <summary>
    /// Allows at most one forced edge pattern per pool cycle: it is cleared when a pattern is
    /// forced and set again when the pool is refilled.
    /// </summary>
    private bool mIsReadyForForcePatterns = true;

    void Awake()
    {
        mInstance = this;

        mDragons = new List<Dragon>();
        Dragon[] aDragons = gameObject.GetComponentsInChildren<Dragon>();
        for (int i = 0; i < aDragons.Length; ++i)
        {
            mDragons.Add(aDragons[i]);
        }

        InitDragonShotData();
        // The first delay only counts while the game is running, because Update does not advance
        // the timer before GameStarted.
        mAttackDelay = UnityEngine.Random.Range(0.5f, 1.5f);
        mAttackPatterns = new List<int>();
    }

    void Update()
    {
        // PowerUpManager may not exist yet, so this check is retried every frame until its
        // Instance is non-null, and the disable then runs only once.
        if (!mIsInit &&
            PowerUpManager.Instance != null)
        {
            mIsInit = true;
            PowerUpManager.Instance.DisableAllPowerups();
        }

        // Nothing advances before the game starts or after it finishes, so the timer and the
        // pattern pool stay frozen outside the match.
        if (LevelManager.Instance != null &&
            LevelManager.Instance.GameStarted &&
            !LevelManager.Instance.GameFinished)
        {
            if (mIsReadyForAttack)
            {
                mAttackTimer += Time.deltaTime;
                // Example: with mAttackDelay at 0.8 and frames of 0.016 seconds, the attack starts
                // after about 50 running frames.
                if (mAttackTimer >= mAttackDelay)
                {
                    mAttackTimer = 0.0f;
                    mIsReadyForAttack = false;
                    mAttackDelay = UnityEngine.Random.Range(0.5f, 1.5f);

                    // Three or four dragons use the four-dragon table; two, one or zero dragons
                    // use the two-dragon table.
                    if (mDragons.Count > 2)
                    {
                        StartAttackWithFourDragons();
                    }
                    else
                    {
                        StartAttackWithTwoDragons();
                    }
                }
            }
            else
            {
                // Readiness is recomputed from the dragons every frame. It turns true only on a
                // frame where no dragon reports IsFiring, and the timer then counts up from zero.
                mIsReadyForAttack = true;
                for (int i = 0; i < mDragons.Count; ++i)
                {
                    if (mDragons[i].IsFiring)
                    {
                        mIsReadyForAttack = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Chooses an attack ID for one or two dragons and starts it on each remaining dragon.
    /// </summary>
    void StartAttackWithTwoDragons()
    {
        // Refills the pool with IDs 0, 1 and 2. ID 3 never enters the pool, so it can only come
        // from the forced check below.
        if (mAttackPatterns.Count == 0)
        {
            mIsReadyForForcePatterns = true;
            for (int i = 0; i <= 2; ++i)
            {
                mAttackPatterns.Add(i);
            }
        }

        int aForceAttackID = -1;
        if (mIsReadyForForcePatterns)
        {
            for (int i = 0; i < CharacterManager.Instance.CharactersWithoutNinjas.Count; ++i)
            {
                // Any non-ninja character past x 14 or below x -13 forces ID 3. Example: a
                // character at x 15 selects ID 3, and the pool is left untouched for this attack.
                if (CharacterManager.Instance.CharactersWithoutNinjas[i].transform.position.x > 14.0f ||
                    CharacterManager.Instance.CharactersWithoutNinjas[i].transform.position.x < -13.0f)
                {
                    aForceAttackID = 3;
                    mIsReadyForForcePatterns = false;
                    break;
                }
            }
        }

        int aAttackID = 0;
        if (aForceAttackID == -1)
        {
            // Random.Range with int bounds excludes the upper bound, so the index runs from 0 to
            // Count - 1. Example: pool [0, 1, 2] drawing index 1 plays ID 1 and leaves [0, 2].
            int aPatternIndex = 0;
            aPatternIndex = UnityEngine.Random.Range(0, mAttackPatterns.Count);
            aAttackID = mAttackPatterns[aPatternIndex];
            mAttackPatterns.RemoveAt(aPatternIndex);
        }
        else
        {
            aAttackID = aForceAttackID;
        }
        

        // A lone dragon gets one of the pattern's two entries at random, so it may play either
        // side's shot. With two dragons, each takes the entry at its own index. With zero dragons
        // nothing starts, but an ID is still removed from the pool.
        if (mDragons.Count == 1)
        {
            mTempShotData = mTwoDragonShotDatas[aAttackID][UnityEngine.Random.Range(0, 2)];
            mDragons[0].StartAttack(mTempShotData);
        }
        else
        {
            for (int i = 0; i < mDragons.Count; ++i)
            {
                mTempShotData = mTwoDragonShotDatas[aAttackID][i];
                mDragons[i].StartAttack(mTempShotData);
            }
        }
    }

    /// <summary>
    /// Works like the two-dragon method, with IDs 0 to 3 in the pool, 4 as the forced pattern, and
    /// slightly narrower limits of x 13 and x -12.
    /// </summary>
    void StartAttackWithFourDragons()
    {
        if (mAttackPatterns.Count == 0)
        {
            mIsReadyForForcePatterns = true;
            for (int i = 0; i <= 3; ++i)
            {
                mAttackPatterns.Add(i);
            }
        }

        int aForceAttackID = -1;
        if (mIsReadyForForcePatterns)
        {
            for (int i = 0; i < CharacterManager.Instance.CharactersWithoutNinjas.Count; ++i)
            {
                if (CharacterManager.Instance.CharactersWithoutNinjas[i].transform.position.x > 13.0f ||
                    CharacterManager.Instance.CharactersWithoutNinjas[i].transform.position.x < -12.0f)
                {
                    aForceAttackID = 4;
                    mIsReadyForForcePatterns = false;
                    break;
                }
            }
        }

        int aAttackID = 0;
        if (aForceAttackID == -1)
        {
            int aPatternIndex = 0;
            aPatternIndex = UnityEngine.Random.Range(0, mAttackPatterns.Count);
            aAttackID = mAttackPatterns[aPatternIndex];
            mAttackPatterns.RemoveAt(aPatternIndex);
        }
        else
        {
            aAttackID = aForceAttackID;
        }

        // Entry i goes to dragon i; with three dragons the pattern's last entry is skipped.
        for (int i = 0; i < mDragons.Count; ++i)
        {
            mTempShotData = mFourDragonShotDatas[aAttackID][i];
            mDragons[i].StartAttack(mTempShotData);
        }
    }

    /// <summary>
    /// Takes a dragon out of the attack rotation; the last removal ends the fight.
    /// </summary>
    public void RemoveDragon(Dragon aDragon)
    {
        mDragons.Remove(aDragon);
        // Clearing the pool makes the next attack refill it with the IDs that match the new dragon
        // count, and it re-arms the forced pattern. Without this, IDs 0 to 3 left from the
        // four-dragon pool could reach the two-dragon table, where ID 3 is the forced pattern.
        mAttackPatterns.Clear();
        if (mDragons.Count == 0)
        {
            BossLevelObjective.Instance.ChallengeCompleteAchievement(EChallenges.DRAGON);
            // Invoke finds WinGame by its name string, so renaming that method stops the win from
            // being called; the achievement is reported three seconds before the win.
            Invoke("WinGame", 3.0f);
        }
    }

    void WinGame()
    {
        BossLevelObjective.Instance.Win();
    }

    /// <summary>
    /// Fills both tables once. Each Random.Range here runs only at this point, so every entry's
    /// mAttackDelay stays fixed for the whole fight, and entries that get no delay keep 0.
    /// </summary>
    void InitDragonShotData()
    {
        DragonShotData aTempData = new DragonShotData();
        mTwoDragonShotDatas = new List<List<DragonShotData>>();
        for (int i = 0; i <= 14; ++i)
        {
            mTwoDragonShotDatas.Add(new List<DragonShotData>());
        }
        // aShotIndex is the attack ID being filled; it is advanced after each group of entries.
        int aShotIndex = 0;

        // ID 0: a mega spit fire from the +x side and a triple fireball from the -x side, both
        // travelling along x.
        aTempData = new DragonShotData();
        aTempData.mIsMegaSpitFire = true;
        aTempData.mStartPosition = new Vector3(28.0f, 0.2f, 4.5f);
        aTempData.mStartDirection = new Vector3(-1.0f, 0.0f, 0.0f);
        mTwoDragonShotDatas[aShotIndex].Add(aTempData);

        aTempData = new DragonShotData();
        aTempData.mIsTripleFireballShot = true;
        aTempData.mAttackDelay = UnityEngine.Random.Range(0.5f, 1.0f);
        aTempData.mStartPosition = new Vector3(-27.0f, 0.2f, -3.5f);
        aTempData.mStartDirection = new Vector3(1.0f, 0.0f, 0.0f);
        mTwoDragonShotDatas[aShotIndex].Add(aTempData);
        aShotIndex++;

        // ID 1: two moving spit fires from opposite sides, sweeping in opposite z directions.
        aTempData = new DragonShotData();
        aTempData.mIsMovingSpitFire = true;
        aTempData.mAttackDelay = UnityEngine.Random.Range(0.2f, 0.6f);
        aTempData.mStartPosition = new Vector3(-27.0f, 0.2f, -8.5f);
        aTempData.mStartDirection = new Vector3(1.0f, 0.0f, 0.0f);
        aTempData.mMoveDirection = new Vector3(0.0f, 0.0f, 1.0f);
        mTwoDragonShotDatas[aShotIndex].Add(aTempData);

        aTempData = new DragonShotData();
        aTempData.mIsMovingSpitFire = true;
        aTempData.mStartPosition = new Vector3(28.0f, 0.2f, 9.5f);
        aTempData.mStartDirection = new Vector3(-1.0f, 0.0f, 0.0f);
        aTempData.mMoveDirection = new Vector3(0.0f, 0.0f, -1.0f);
        mTwoDragonShotDatas[aShotIndex].Add(aTempData);
        aShotIndex++;

        // ID 2: the same layout as ID 1, using moving fireball shots with the sides swapped.
        aTempData = new DragonShotData();
        aTempData.mIsMovingFireballShot = true;
        aTempData.mAttackDelay = UnityEngine.Random.Range(0.2f, 0.6f);
        aTempData.mStartPosition = new Vector3(28.0f, 0.2f, -8.5f);
        aTempData.mStartDirection = new Vector3(-1.0f, 0.0f, 0.0f);
        aTempData.mMoveDirection = new Vector3(0.0f, 0.0f, 1.0f);
        mTwoDragonShotDatas[aShotIndex].Add(aTempData);

        aTempData = new DragonShotData();
        aTempData.mIsMovingFireballShot = true;
        aTempData.mStartPosition = new Vector3(-27.0f, 0.2f, 9.5f);
        aTempData.mStartDirection = new Vector3(1.0f, 0.0f, 0.0f);
        aTempData.mMoveDirection = new Vector3(0.0f, 0.0f, -1.0f);
        mTwoDragonShotDatas[aShotIndex].Add(aTempData);

        aShotIndex++;

        // ID 3, the forced pattern: two mega spit fires from the z 17 edge heading toward negative
        // z.
        aTempData = new DragonShotData();
        aTempData.mIsMegaSpitFire = true;
        aTempData.mAttackDelay = UnityEngine.Random.Range(0.2f, 0.6f);
        aTempData.mStartPosition = new Vector3(-16.0f, 0.2f, 17.0f);
        aTempData.mStartDirection = new Vector3(0.0f, 0.0f, -1.0f);
        mTwoDragonShotDatas[aShotIndex].Add(aTempData);

        aTempData = new DragonShotData();
        aTempData.mIsMegaSpitFire = true;
        aTempData.mStartPosition = new Vector3(17.0f, 0.2f, 17.0f);
        aTempData.mStartDirection = new Vector3(0.0f, 0.0f, -1.0f);
        mTwoDragonShotDatas[aShotIndex].Add(aTempData);

        aShotIndex++;


        // Restarts at ID 0 for the four-dragon table, which has exactly the five slots filled
        // below.
        aShotIndex = 0;
        mFourDragonShotDatas = new List<List<DragonShotData>>();
        for (int i = 0; i <= 4; ++i)
        {
            mFourDragonShotDatas.Add(new List<DragonShotData>());
        }

        // ID 0: four single fireballs from the four corners, each angled toward the middle by a z
        // component of 0.4.
        aTempData = new DragonShotData();
        aTempData.mIsSingleFireballShot = true;
        aTempData.mAttackDelay = UnityEngine.Random.Range(0.2f, 0.6f);
        aTempData.mStartPosition = new Vector3(28.0f, 0.2f, 11.5f);
        aTempData.mStartDirection = new Vector3(-1.0f, 0.0f, -0.4f);
        mFourDragonShotDatas[aShotIndex].Add(aTempData);

        aTempData = new DragonShotData();
        aTempData.mIsSingleFireballShot = true;
        aTempData.mAttackDelay = UnityEngine.Random.Range(0.0f, 0.4f);
        aTempData.mStartPosition = new Vector3(28.0f, 0.2f, -10.5f);
        aTempData.mStartDirection = new Vector3(-1.0f, 0.0f, 0.4f);
        mFourDragonShotDatas[aShotIndex].Add(aTempData);

        aTempData = new DragonShotData();
        aTempData.mIsSingleFireballShot = true;
        aTempData.mAttackDelay = UnityEngine.Random.Range(0.2f, 0.6f);
        aTempData.mStartPosition = new Vector3(-27.0f, 0.2f, 11.5f);
        aTempData.mStartDirection = new Vector3(1.0f, 0.0f, -0.4f);
        mFourDragonShotDatas[aShotIndex].Add(aTempData);

        aTempData = new DragonShotData();
        aTempData.mIsSingleFireballShot = true;
        aTempData.mAttackDelay = UnityEngine.Random.Range(0.0f, 0.4f);
        aTempData.mStartPosition = new Vector3(-27.0f, 0.2f, -10.5f);
        aTempData.mStartDirection = new Vector3(1.0f, 0.0f, 0.4f);
        mFourDragonShotDatas[aShotIndex].Add(aTempData);

        aShotIndex++;

        // ID 1: four single fireballs travelling straight along x, alternating sides.
        aTempData = new DragonShotData();
        aTempData.mIsSingleFireballShot = true;
        aTempData.mAttackDelay = UnityEngine.Random.Range(0.5f, 1.2f);
        aTempData.mStartPosition = new Vector3(-27.0f, 0.2f, 4.5f);
        aTempData.mStartDirection = new Vector3(1.0f, 0.0f, 0.0f);
        mFourDragonShotDatas[aShotIndex].Add(aTempData);

        aTempData = new DragonShotData();
        aTempData.mIsSingleFireballShot = true;
        aTempData.mAttackDelay = UnityEngine.Random.Range(0.0f, 0.4f);
        aTempData.mStartPosition = new Vector3(28.0f, 0.2f, -3.5f);
        aTempData.mStartDirection = new Vector3(-1.0f, 0.0f, 0.0f);
        mFourDragonShotDatas[aShotIndex].Add(aTempData);

        aTempData = new DragonShotData();
        aTempData.mIsSingleFireballShot = true;
        aTempData.mAttackDelay = UnityEngine.Random.Range(0.5f, 0.2f);
        aTempData.mStartPosition = new Vector3(-27.0f, 0.2f, -8.5f);
        aTempData.mStartDirection = new Vector3(1.0f, 0.0f, 0.0f);
        mFourDragonShotDatas[aShotIndex].Add(aTempData);

        aTempData = new DragonShotData();
        aTempData.mIsSingleFireballShot = true;
        aTempData.mAttackDelay = UnityEngine.Random.Range(0.0f, 0.4f);
        aTempData.mStartPosition = new Vector3(28.0f, 0.2f, 9.5f);
        aTempData.mStartDirection = new Vector3(-1.0f, 0.0f, 0.0f);
        mFourDragonShotDatas[aShotIndex].Add(aTempData);

        aShotIndex++;

        // ID 2: two straight single fireballs plus two mega spit fires angled from opposite
        // corners.
        aTempData = new DragonShotData();
        aTempData.mIsSingleFireballShot = true;
        aTempData.mAttackDelay = UnityEngine.Random.Range(0.5f, 1.2f);
        aTempData.mStartPosition = new Vector3(-27.0f, 0.2f, 4.5f);
        aTempData.mStartDirection = new Vector3(1.0f, 0.0f, 0.0f);
        mFourDragonShotDatas[aShotIndex].Add(aTempData);

        aTempData = new DragonShotData();
        aTempData.mIsSingleFireballShot = true;
        aTempData.mAttackDelay = UnityEngine.Random.Range(0.5f, 1.2f);
        aTempData.mStartPosition = new Vector3(28.0f, 0.2f, -3.5f);
        aTempData.mStartDirection = new Vector3(-1.0f, 0.0f, 0.0f);
        mFourDragonShotDatas[aShotIndex].Add(aTempData);

        aTempData = new DragonShotData();
        aTempData.mIsMegaSpitFire = true;
        aTempData.mAttackDelay = UnityEngine.Random.Range(0.2f, 0.6f);
        aTempData.mStartPosition = new Vector3(28.0f, 0.2f, 11.5f);
        aTempData.mStartDirection = new Vector3(-1.0f, 0.0f, -0.4f);
        mFourDragonShotDatas[aShotIndex].Add(aTempData);

        aTempData = new DragonShotData();
        aTempData.mIsMegaSpitFire = true;
        aTempData.mStartPosition = new Vector3(-27.0f, 0.2f, -10.5f);
        aTempData.mStartDirection = new Vector3(1.0f, 0.0f, 0.4f);
        mFourDragonShotDatas[aShotIndex].Add(aTempData);

        aShotIndex++;

        // ID 3: two mega spit fires along x from near the middle line, plus two straight single
        // fireballs.
        aTempData = new DragonShotData();
        aTempData.mIsMegaSpitFire = true;
        aTempData.mAttackDelay = UnityEngine.Random.Range(0.2f, 0.6f);
        aTempData.mStartPosition = new Vector3(-27.0f, 0.2f, -1.5f);
        aTempData.mStartDirection = new Vector3(1.0f, 0.0f, 0.0f);
        mFourDragonShotDatas[aShotIndex].Add(aTempData);

        aTempData = new DragonShotData();
        aTempData.mIsMegaSpitFire = true;
        aTempData.mStartPosition = new Vector3(28.0f, 0.2f, 2.5f);
        aTempData.mStartDirection = new Vector3(-1.0f, 0.0f, 0.0f);
        mFourDragonShotDatas[aShotIndex].Add(aTempData);

        aTempData = new DragonShotData();
        aTempData.mIsSingleFireballShot = true;
        aTempData.mAttackDelay = UnityEngine.Random.Range(0.5f, 0.2f);
        aTempData.mStartPosition = new Vector3(28.0f, 0.2f, -8.5f);
        aTempData.mStartDirection = new Vector3(-1.0f, 0.0f, 0.0f);
        mFourDragonShotDatas[aShotIndex].Add(aTempData);

        aTempData = new DragonShotData();
        aTempData.mIsSingleFireballShot = true;
        aTempData.mAttackDelay = UnityEngine.Random.Range(0.0f, 0.4f);
        aTempData.mStartPosition = new Vector3(-27.0f, 0.2f, 9.5f);
        aTempData.mStartDirection = new Vector3(1.0f, 0.0f, 0.0f);
        mFourDragonShotDatas[aShotIndex].Add(aTempData);

        aShotIndex++;

        // ID 4, the forced pattern: four mega spit fires, two from the z -16 edge heading +z and
        // two from the z 17 edge heading -z.
        aTempData = new DragonShotData();
        aTempData.mIsMegaSpitFire = true;
        aTempData.mAttackDelay = UnityEngine.Random.Range(0.2f, 0.6f);
        aTempData.mStartPosition = new Vector3(-16.0f, 0.2f, -16.0f);
        aTempData.mStartDirection = new Vector3(0.0f, 0.0f, 1.0f);
        mFourDragonShotDatas[aShotIndex].Add(aTempData);

        aTempData = new DragonShotData();
        aTempData.mIsMegaSpitFire = true;
        aTempData.mStartPosition = new Vector3(17.0f, 0.2f, -16.0f);
        aTempData.mStartDirection = new Vector3(0.0f, 0.0f, 1.0f);
        mFourDragonShotDatas[aShotIndex].Add(aTempData);

        aTempData = new DragonShotData();
        aTempData.mIsMegaSpitFire = true;
        aTempData.mAttackDelay = UnityEngine.Random.Range(0.2f, 0.6f);
        aTempData.mStartPosition = new Vector3(-16.0f, 0.2f, 17.0f);
        aTempData.mStartDirection = new Vector3(0.0f, 0.0f, -1.0f);
        mFourDragonShotDatas[aShotIndex].Add(aTempData);

        aTempData = new DragonShotData();
        aTempData.mIsMegaSpitFire = true;
        aTempData.mStartPosition = new Vector3(17.0f, 0.2f, 17.0f);
        aTempData.mStartDirection = new Vector3(0.0f, 0.0f, -1.0f);
        mFourDragonShotDatas[aShotIndex].Add(aTempData);

        aShotIndex++;
    }

    /// <summary>
    /// Returns the instance set in Awake; it is null until a DragonManager has woken.
    /// </summary>
    public static DragonManager Instance
    {
        get { return mInstance; }
    }
}

/// <summary>
/// One dragon's part of a pattern. Each entry built here sets exactly one of the five type flags,
/// and vectors left unset stay zero.
/// </summary>
public class DragonShotData
{
    public float mAttackDelay;
    public bool mIsSingleFireballShot;
    public bool mIsTripleFireballShot;
    public bool mIsMovingFireballShot;
    public bool mIsMegaSpitFire;
    public bool mIsMovingSpitFire;
    public Vector3 mStartPosition = Vector3.zero;
    public Vector3 mStartDirection = Vector3.zero;
    /// <summary>
    /// Set only for the moving shot types in the two-dragon table.
    /// </summary>
    public Vector3 mMoveDirection = Vector3.zero;
}
