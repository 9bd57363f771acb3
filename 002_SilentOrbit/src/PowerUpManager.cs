/*
 * Spawns networked power-ups at the scene's spawn points on a timer, and handles the game-wide
 * effects of some power-ups. Awake builds weighted "bags" of power-up types from the prefab list
 * and the GetPowerUpData table, and splits the scene's spawn points into standard and special
 * sets. On the server, StartGame starts two self-rescheduling Invoke chains that draw a type from
 * a bag without replacement, pick a free spawn point and instantiate the prefab through Bolt. The
 * PowerUpSpawned and PowerUpPickedUp callbacks keep mActivePowerUps current, and the AI searches
 * in FindBestClosestPowerUp and FindBestClosestWeapon run over that list.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;
using Bolt;

/// <summary>
/// Singleton component; other code reaches it through Instance, which is valid only once Awake has
/// run.
/// </summary>
public class PowerUpManager : ChainsawBehaviour {


    private const string RESOURCES_PATH = "Maps/PowerUps/";

    /// <summary>
    /// Set in Awake, so when more than one manager exists the last one to wake wins.
    /// </summary>
    private static PowerUpManager mInstance;

    /// <summary>
    /// Filled in the inspector. Every entry must carry a PowerUp component, or InitPowerUps throws
    /// on it.
    /// </summary>
    public List<GameObject> mPowerUpPrefabsList; // old : when it was base on xml modification   


    /// <summary>
    /// Base interval in seconds. Each real delay is drawn within ±25% of it, so 6 gives 4.5 to 7.5
    /// s and 10 gives 7.5 to 12.5 s.
    /// </summary>
    private float mStandardSpawnTime = 6f;
    private float mSpecialSpawnTime = 10f;
    private float mStandardSpawnDelay;
    private float mSpecialSpawnDelay;

    /// <summary>
    /// Set only by DisableAllPowerups. Once it is set, a spawn callback returns without
    /// rescheduling, so the timer chain ends.
    /// </summary>
    private bool mIsDisabled;

    /// <summary>
    /// Master weighted lists. A type appears SpawnChance times, and the to-spawn bags below are
    /// refilled from these.
    /// </summary>
    private List<EPowerUp> mAvailableStandardPowerUps;
    private List<EPowerUp> mAvailableSpecialPowerUps;

    /// <summary>
    /// Bags drawn without replacement. Each spawn removes one entry, and an emptied bag is refilled
    /// from its master list.
    /// </summary>
    private List<EPowerUp> mStandardPowerUpsToSpawn;
    private List<EPowerUp> mSpecialPowerUpsToSpawn;

    /// <summary>
    /// Type of the previous spawn of each kind, used to avoid giving the same type twice in a row.
    /// It holds this initial value until the first spawn.
    /// </summary>
    private EPowerUp mLastStandardPowerSpawn = EPowerUp.WallCreator;
    private EPowerUp mLastSpecialPowerSpawn = EPowerUp.WallCreator;

    private List<PowerUpSpawnPoint> mStandardSpawnPoints;
    private List<PowerUpSpawnPoint> mSpecialSpawnPoints;
    /// <summary>
    /// Scratch buffer shared by both spawn-position pickers. It is cleared on every call, so its
    /// contents only last until the next pick.
    /// </summary>
    private List<PowerUpSpawnPoint> mTempSpawnPoints;

    /// <summary>
    /// Maps each included type to its prefab. Team-only types are left out outside team games, so
    /// indexing it with such a type throws.
    /// </summary>
    private Dictionary<EPowerUp, GameObject> mPowerUpPrefabsDict;

    /// <summary>
    /// Previous point chosen by each picker, so that with two or more free points the same point is
    /// not used twice in a row.
    /// </summary>
    private PowerUpSpawnPoint mLastStandardSpawnUsed;
    private PowerUpSpawnPoint mLastSpecialSpawnUsed;
    // FX
    private ParticleSystem mSnowStormFx;
    /// <summary>
    /// Kept in fields so that OnExitGame and UnFreezeAllCoroutine can stop the effect they started.
    /// </summary>
    private ParticleSystem[] mElectricStormFx;

    /// <summary>
    /// Power-ups currently on the map, kept by PowerUpSpawned and PowerUpPickedUp. The AI searches
    /// read only this list.
    /// </summary>
    private List<PowerUp> mActivePowerUps;
    /// <summary>
    /// Reused buffer and result for the AI searches; both are overwritten on each search.
    /// </summary>
    private List<PowerUp> mPossiblePowerUpsForAi;
    private PowerUp mBestPowerUp;


    /// <summary>
    /// Both setups run here. InitPowerUps reads DataManager's current map, so that map must be set
    /// before this object wakes. InitSpawns finds only the spawn points already in the scene.
    /// </summary>
    private void Awake() {

        mInstance = this;

        InitPowerUps();
        InitSpawns();

    }

    /// <summary>
    /// Timers run only on the Bolt server and never in Permadeath; clients keep their lists but do
    /// not spawn anything.
    /// </summary>
    public void StartGame() {

        if (BoltNetwork.isServer && DataManager.Instance.CurrentMap.gameMode != EGameModes.Permadeath) {
            StartSpawning();
        }


        // subscribe to events
        LevelManager.Instance.OnExitGame += OnExitGame;
    }

    /// <summary>
    /// Unsubscribes itself, so each StartGame subscription is handled once. It also stops and
    /// clears a snow storm that may still be playing.
    /// </summary>
    void OnExitGame() {

        // unsubscribe
        LevelManager.Instance.OnExitGame -= OnExitGame;

        if (mSnowStormFx != null) {

            mSnowStormFx.Stop();
            mSnowStormFx.Clear();
        }
    }

    /// <summary>
    /// Builds the weights by adding each type SpawnChance times to its master list and to its bag.
    /// For example, BombSpawner (SpawnChance 2, special) adds two entries to both special lists,
    /// and Boots adds one to both standard lists.
    /// </summary>
    private void InitPowerUps() {

        mActivePowerUps = new List<PowerUp>();
        mPossiblePowerUpsForAi = new List<PowerUp>();
        mAvailableStandardPowerUps = new List<EPowerUp>();
        mAvailableSpecialPowerUps = new List<EPowerUp>();
        mStandardPowerUpsToSpawn = new List<EPowerUp>();
        mSpecialPowerUpsToSpawn = new List<EPowerUp>();
        mPowerUpPrefabsDict = new Dictionary<EPowerUp, GameObject>();


        // THEN I PARSE Prefabs - 
        for (int i = 0; i < mPowerUpPrefabsList.Count; ++i) {

            // GetPowerUpData always builds a new object, so the null branch below is not reached
            // through the table.
            PowerUp powerUP = mPowerUpPrefabsList[i].GetComponent<PowerUp>();
            PowerUpData powerUPData = GetPowerUpData(powerUP.mType);

            

            bool include = true;

            if (include && powerUPData != null) {

                if (powerUPData.IsForTeamGameOnly && !DataManager.Instance.CurrentMap.teamGame) {
                    continue;
                }
                
                // Dictionary.Add throws on a duplicate key, so each type may appear only once in
                // mPowerUpPrefabsList.
                mPowerUpPrefabsDict.Add(powerUP.mType, mPowerUpPrefabsList[i]);

                for (int k = 0; k < powerUPData.SpawnChance; k++) {

                    if (powerUPData.IsSpecial) {
                        mAvailableSpecialPowerUps.Add(powerUP.mType);
                        mSpecialPowerUpsToSpawn.Add(powerUP.mType);

                    } else {
                        mAvailableStandardPowerUps.Add(powerUP.mType);
                        mStandardPowerUpsToSpawn.Add(powerUP.mType);

                    }
                }

            } else if (powerUPData == null) {
                Debug.LogError(powerUPData);
            }
        }
    }

    /// <summary>
    /// Sorts every PowerUpSpawnPoint in the scene into the special or the standard set by its
    /// mIsSpecial flag.
    /// </summary>
    private void InitSpawns() {

        mStandardSpawnPoints = new List<PowerUpSpawnPoint>();
        mSpecialSpawnPoints = new List<PowerUpSpawnPoint>();
        mTempSpawnPoints = new List<PowerUpSpawnPoint>();

        PowerUpSpawnPoint[] powerupSpawnPoints = FindObjectsOfType(typeof(PowerUpSpawnPoint)) as PowerUpSpawnPoint[];

        for (int i = 0; i < powerupSpawnPoints.Length; i++) {

            if (powerupSpawnPoints[i].mIsSpecial) {

                mSpecialSpawnPoints.Add(powerupSpawnPoints[i]);

            } else {

                mStandardSpawnPoints.Add(powerupSpawnPoints[i]);

            }
        }
    }


    /// <summary>
    /// Cancelling first keeps repeat calls, such as the one from
    /// RemoveAllPowerUpsFromMapAndResetSpawn, from running two timer chains side by side. A kind
    /// with no spawn points gets no timer at all.
    /// </summary>
    private void StartSpawning() {

        CancelInvoke("SpawnStandardPowerUp");
        CancelInvoke("SpawnSpecialPowerUp");

        if (mStandardSpawnPoints.Count > 0) {

            // Marks the first point as last used, so the first pick avoids it whenever two or more
            // points are free.
            mLastStandardSpawnUsed = mStandardSpawnPoints[0];

            mStandardSpawnDelay = UnityEngine.Random.Range(mStandardSpawnTime - mStandardSpawnTime / 4f, mStandardSpawnTime + mStandardSpawnTime / 4f);
            Invoke("SpawnStandardPowerUp", mStandardSpawnDelay);
        }

        if (mSpecialSpawnPoints.Count > 0) {

            mLastSpecialSpawnUsed = mSpecialSpawnPoints[0];

            mSpecialSpawnDelay = UnityEngine.Random.Range(mSpecialSpawnTime - mSpecialSpawnTime / 4f, mSpecialSpawnTime + mSpecialSpawnTime / 4f);
            Invoke("SpawnSpecialPowerUp", mSpecialSpawnDelay);
        }
    }

    /// <summary>
    /// The chain reschedules itself only while the guard holds, so once the game finishes, the
    /// manager is disabled or Bolt stops, no further spawn is queued. A missing free spawn point
    /// skips this spawn but keeps the timer going.
    /// </summary>
    private void SpawnStandardPowerUp() {

        if (!LevelManager.Instance.GameFinished && !mIsDisabled && BoltGameStarter.Instance.BoltRunning) {

            PowerUpSpawnPoint spawnPoint = mStandardPowerUpsToSpawn.Count > 0 ? GetStandardSpawnPosition() : null;
            
            if (spawnPoint != null) {

                // An empty bag (e.g. after DisableAllPowerups or removals) gives no spawn point
                // above, so this draw always has at least one entry.
                int index = UnityEngine.Random.Range(0, mStandardPowerUpsToSpawn.Count);

                // Avoids a repeat: if the random entry equals the last type, the first entry of a
                // different type is taken instead. With bag [Horse, Horse, Boots], last Horse and
                // random index 1, the scan picks Boots at index 2. If every entry equals the last
                // type, the random index stands.
                if (mStandardPowerUpsToSpawn.Count > 1) {

                    if (mStandardPowerUpsToSpawn[index] == mLastStandardPowerSpawn) {

                        for (int i = 0; i < mStandardPowerUpsToSpawn.Count; i++) {

                            if (mStandardPowerUpsToSpawn[i] != mLastStandardPowerSpawn) {

                                index = i;
                                break;
                            }
                        }
                    }
                }

                GameObject powerup = mPowerUpPrefabsDict[mStandardPowerUpsToSpawn[index]];
                // All power-ups are created rotated 90° about X, at the chosen point's position.
                BoltEntity entity = BoltNetwork.Instantiate(powerup, spawnPoint.transform.position, Quaternion.Euler(90f, 0f, 0f));
                IPowerUpState state = entity.GetState<IPowerUpState>();
                state.available = true; 

                mLastStandardPowerSpawn = mStandardPowerUpsToSpawn[index];
                // Drawing without replacement means every entry in a full bag is spawned once
                // before the bag refills.
                mStandardPowerUpsToSpawn.RemoveAt(index);

                if (mStandardPowerUpsToSpawn.Count == 0) {

                    ResetStandardPowerUpList();
                }
            }

            mStandardSpawnDelay = UnityEngine.Random.Range(mStandardSpawnTime - mStandardSpawnTime / 4f, mStandardSpawnTime + mStandardSpawnTime / 4f);
            Invoke("SpawnStandardPowerUp", mStandardSpawnDelay);
        }
    }

    /// <summary>
    /// Looks in the special points first and then the standard ones. It returns null unless a point
    /// lies within 0.1 units of aPosition.
    /// </summary>
    public PowerUpSpawnPoint GetSpawnPointFromPosition(Vector3 aPosition) {

        PowerUpSpawnPoint specialSpawn = GetSpawnPointFromPositionInList(mSpecialSpawnPoints, aPosition);
        if (specialSpawn == null) {
            specialSpawn = GetSpawnPointFromPositionInList(mStandardSpawnPoints, aPosition);
        }
        return specialSpawn;
    }

    /// <summary>
    /// Returns the first point within 0.1 units of aPosition, or null when none is that close.
    /// </summary>
    private PowerUpSpawnPoint GetSpawnPointFromPositionInList(List<PowerUpSpawnPoint> aList, Vector3 aPosition) {

        float distanceMin = 99999f;
        PowerUpSpawnPoint closestSpawnPoint = null;

        int total = aList.Count;

        for (int i = 0; i < total; i++) {

            float distanceFromSpawnPoint = Vector3.Distance(aList[i].transform.position, aPosition);

            if (distanceFromSpawnPoint <= 0.1f) {// perfectly on one
                return aList[i];

            } else if (distanceFromSpawnPoint < distanceMin) {

                distanceMin = distanceFromSpawnPoint;
                closestSpawnPoint = aList[i];
            }
        }

        return null;
    }


    /// <summary>
    /// Refills the bag with a copy of the master list, so that later removals from the bag do not
    /// touch the weights.
    /// </summary>
    private void ResetStandardPowerUpList() {

        mStandardPowerUpsToSpawn.Clear();

        for (int i = 0; i < mAvailableStandardPowerUps.Count; i++) {

            mStandardPowerUpsToSpawn.Add(mAvailableStandardPowerUps[i]);
        }
    }

    /// <summary>
    /// Special-kind twin of SpawnStandardPowerUp, with the same guard, the same repeat avoidance,
    /// bag handling and rescheduling, but run on the special lists and points.
    /// </summary>
    private void SpawnSpecialPowerUp() {

        if (!LevelManager.Instance.GameFinished && !mIsDisabled && BoltGameStarter.Instance.BoltRunning) {

            PowerUpSpawnPoint spawnPoint = mSpecialPowerUpsToSpawn.Count > 0 ? GetSpecialSpawnPosition() : null;

            if (spawnPoint != null) {

                int index = UnityEngine.Random.Range(0, mSpecialPowerUpsToSpawn.Count);

                if (mSpecialPowerUpsToSpawn.Count > 1)
                {

                    if (mSpecialPowerUpsToSpawn[index] == mLastSpecialPowerSpawn)
                    {

                        for (int i = 0; i < mSpecialPowerUpsToSpawn.Count; i++)
                        {

                            if (mSpecialPowerUpsToSpawn[i] != mLastSpecialPowerSpawn)
                            {

                                index = i;
                                break;
                            }
                        }
                    }
                }

                GameObject powerup = mPowerUpPrefabsDict[mSpecialPowerUpsToSpawn[index]];
                BoltEntity entity = BoltNetwork.Instantiate(powerup, spawnPoint.transform.position, Quaternion.Euler(90f, 0f, 0f));
                IPowerUpState state = entity.GetState<IPowerUpState>();
                state.available = true; 

                mLastSpecialPowerSpawn = mSpecialPowerUpsToSpawn[index];
                mSpecialPowerUpsToSpawn.RemoveAt(index);

                if (mSpecialPowerUpsToSpawn.Count == 0) {

                    ResetSpecialPowerUpList();
                }
            }

            mSpecialSpawnDelay = UnityEngine.Random.Range(mSpecialSpawnTime - mSpecialSpawnTime / 4f, mSpecialSpawnTime + mSpecialSpawnTime / 4f);
            Invoke("SpawnSpecialPowerUp", mSpecialSpawnDelay);
        }
    }

    private void ResetSpecialPowerUpList() {

        mSpecialPowerUpsToSpawn.Clear();

        for (int i = 0; i < mAvailableSpecialPowerUps.Count; i++) {

            mSpecialPowerUpsToSpawn.Add(mAvailableSpecialPowerUps[i]);
        }
    }

    /// <summary>
    /// Candidates are the standard points that are not marked used. The previous point is dropped
    /// only when at least two candidates are free: with A, B and C free and B last, the pick is A
    /// or C, but with only B free, B is returned again. It returns null when every point is used.
    /// </summary>
    public PowerUpSpawnPoint GetStandardSpawnPosition() {

        mTempSpawnPoints.Clear();

        for (int i = 0; i < mStandardSpawnPoints.Count; i++) {

            if (!mStandardSpawnPoints[i].IsUsed) {

                mTempSpawnPoints.Add(mStandardSpawnPoints[i]);
            }
        }

        // we don't want PowerUps to spawn at the same spawn point back to back
        if (mTempSpawnPoints.Count >= 2) {

            if (mTempSpawnPoints.Contains(mLastStandardSpawnUsed)) {

                mTempSpawnPoints.Remove(mLastStandardSpawnUsed);
            }
        }

        if (mTempSpawnPoints.Count > 0) {

            int index = UnityEngine.Random.Range(0, mTempSpawnPoints.Count);
            mLastStandardSpawnUsed = mTempSpawnPoints[index];

            return mTempSpawnPoints[index];
        }

        return null;
    }

    /// <summary>
    /// Same selection as GetStandardSpawnPosition, applied to the special points and their own
    /// previous point.
    /// </summary>
    public PowerUpSpawnPoint GetSpecialSpawnPosition() {

        mTempSpawnPoints.Clear();

        for (int i = 0; i < mSpecialSpawnPoints.Count; i++) {

            if (!mSpecialSpawnPoints[i].IsUsed) {

                mTempSpawnPoints.Add(mSpecialSpawnPoints[i]);
            }
        }

        // we don't want PowerUps to spawn at the same spawn point back to back
        if (mTempSpawnPoints.Count >= 2) {

            if (mTempSpawnPoints.Contains(mLastSpecialSpawnUsed)) {

                mTempSpawnPoints.Remove(mLastSpecialSpawnUsed);
            }
        }

        if (mTempSpawnPoints.Count > 0) {

            int index = UnityEngine.Random.Range(0, mTempSpawnPoints.Count);
            mLastSpecialSpawnUsed = mTempSpawnPoints[index];

            return mTempSpawnPoints[index];
        }

        return null;
    }

    /// <summary>
    /// Spawns the given type at once, outside the bags and timers, so the bags and the repeat-type
    /// tracking are unchanged. The type must be in mPowerUpPrefabsDict.
    /// </summary>
    public Vector3 SpawnCustomPowerUp(EPowerUp aPoweruptype) {

        PowerUpSpawnPoint spawnPoint = null;

        if (GetPowerUpData(aPoweruptype).IsSpecial) {

            if (!LevelManager.Instance.GameFinished) {
                spawnPoint = GetSpecialSpawnPosition();

                if (spawnPoint != null) {

                    GameObject powerup = mPowerUpPrefabsDict[aPoweruptype];

                    BoltEntity entity = BoltNetwork.Instantiate(powerup, spawnPoint.transform.position, Quaternion.Euler(90f, 0f, 0f));
                    IPowerUpState state = entity.GetState<IPowerUpState>();
                    state.available = true; 
                }
            }

        } else {

            if (!LevelManager.Instance.GameFinished) {
                spawnPoint = GetStandardSpawnPosition();

                if (spawnPoint != null) {

                    GameObject powerup = mPowerUpPrefabsDict[aPoweruptype];
                    BoltEntity entity = BoltNetwork.Instantiate(powerup, spawnPoint.transform.position, Quaternion.Euler(90f, 0f, 0f));
                    IPowerUpState state = entity.GetState<IPowerUpState>();
                    state.available = true; 

                    // we need to return the spawnpoint position because custom pups can spawn anywhere
                    return spawnPoint.transform.position;
                }
            }

        }

        return Vector3.zero;
    }

    /// <summary>
    /// PowerUpPickedUp removes each item from mActivePowerUps, which is what lets this loop end.
    /// Then every point is released, both bags are refilled and both timers restart.
    /// </summary>
    public void RemoveAllPowerUpsFromMapAndResetSpawn() {

        while (mActivePowerUps.Count > 0) {

            PowerUpPickedUp(mActivePowerUps[0]);
        }

        for (int i = 0; i < mStandardSpawnPoints.Count; i++) {

            mStandardSpawnPoints[i].Release();
        }

        for (int i = 0; i < mSpecialSpawnPoints.Count; i++) {

            mSpecialSpawnPoints[i].Release();
        }

        ResetSpecialPowerUpList();
        ResetStandardPowerUpList();

        StartSpawning();
    }

    /// <summary>
    /// Called for each power-up placed on the map; this list is the only set the AI searches.
    /// </summary>
    public void PowerUpSpawned(PowerUp aPowerUp) {

        mActivePowerUps.Add(aPowerUp);
    }

    public void PowerUpPickedUp(PowerUp aPowerUp) {

        // Removed from the list even when the object stays, so a fixed power-up drops out of the
        // AI searches.
        mActivePowerUps.Remove(aPowerUp);

        if (!aPowerUp.IsFixed ) { // Persistent powerups are not destroyed - Except ServerHost
            if  ( BoltNetwork.isServer) {
                // HACK TO CLEAN PROPERLY IN CLIENT -- COROUTINE GETS NULLED NETWORK STUFF
                StartCoroutine(ClearPowerUp(aPowerUp));
            }
        }
    }

    /// <summary>
    /// The collider is turned off at once, so the power-up cannot be picked up again during the
    /// one-second wait.
    /// </summary>
    protected IEnumerator ClearPowerUp(PowerUp aPowerUp) {
        aPowerUp.GetComponent<Collider>().enabled = false;

        // don't destroy children here either - can be used for the next fixed power-up 
        for (int i = 0; i < aPowerUp.transform.childCount; i++) {
            aPowerUp.transform.GetChild(i).gameObject.SetActive(false);
        }

        // we can destroy them about a delay because they use gameObject objects : bomb in child can do damage for a short times
        yield return new WaitForSeconds(1f);
        // Checked again after the wait, because the object or its entity may already be gone.
        if (BoltNetwork.isServer && aPowerUp != null && aPowerUp.entity != null)
            BoltNetwork.Destroy(aPowerUp.entity.gameObject);
    }

    public static PowerUpManager Instance {

        get {

            return mInstance;
        }
    }

    /// <summary>
    /// Freezes every living character whose team differs from aCharacter's. An AI activator is
    /// flagged as having frozen its enemies until the coroutine clears the flag four seconds later.
    /// The effect is requested at a fixed point (0.5, 8, 0.5).
    /// </summary>
    public void FreezeAll(Character aCharacter) {

        mSnowStormFx = FXSpawner.Instance.RequestFX(EFX.SNOW_STORM.Name, new Vector3(0.5f, 8f, 0.5f)).GetComponent<ParticleSystem>();
        mSnowStormFx.transform.rotation = Quaternion.Euler( new Vector3(0,0,0));
        AudioController.Play(ESound.FreezeAll.ToString());
        AudioController.Play( ESound.FreezeVoice.ToString());


        for (int j = 0; j < CharacterManager.Instance.Characters.Count; j++) {

            if (CharacterManager.Instance.Characters[j].IsAlive &&
                aCharacter.TeamId != CharacterManager.Instance.Characters[j].TeamId) {

                CharacterManager.Instance.Characters[j].Freeze();
            }
        }

        if (aCharacter is CharacterAI) {
            (aCharacter as CharacterAI).IsEnemiesFrozen = true;
        }

        // Started by name with aCharacter as its single argument.
        StartCoroutine("UnFreezeAllCoroutine", aCharacter);

    }

    /// <summary>
    /// Ends the effect and the AI flag after four seconds. Calling the characters' unfreeze is left
    /// to code outside this method.
    /// </summary>
    private IEnumerator UnFreezeAllCoroutine(Character aCharacter) {

        yield return new WaitForSeconds(4f);
        mSnowStormFx.Stop();
        AudioController.Play(ESound.UnFreezeAll.ToString());
        if (aCharacter is CharacterAI) {
            (aCharacter as CharacterAI).IsEnemiesFrozen = false;
        }
    }

    /// <summary>
    /// Calls ResetPowerUps on every character on another team, whether alive or not. When the
    /// activator itself is tagged Ninja, no one is reset.
    /// </summary>
    public void ResetAllPowerUp(Character aCharacter) {

        AudioController.Play(ESound.ResetAll.ToString());

        AudioController.Play(ESound.ResetVoice.ToString(), 1f, 0.2F, 0);

        // Every particle system under the effect is tinted with the activator's colour, but only
        // the first is played directly.
        mElectricStormFx = FXSpawner.Instance.RequestFX(EFX.ELECTRIC_STORM.Name, new Vector3(0.5f, 8f, 0.5f)).GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < mElectricStormFx.Length; i++) {
            mElectricStormFx[i].transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
            mElectricStormFx[i].startColor = ColorUtil.GetColor(aCharacter);

        }
        mElectricStormFx[0].Play();

        for (int j = 0; j < CharacterManager.Instance.Characters.Count; j++) {

            if (aCharacter.tag != Enums.Stringify(ETag.Ninja) &&
               aCharacter.TeamId != CharacterManager.Instance.Characters[j].TeamId) {

                CharacterManager.Instance.Characters[j].ResetPowerUps(aCharacter);

            }
        }

    }

    /// <summary>
    /// CancelInvoke with no argument stops both spawn timers. All four lists are emptied, so any
    /// later call finds empty bags, while SpawnCustomPowerUp can still spawn through the prefab
    /// dictionary.
    /// </summary>
    public void DisableAllPowerups() {

        mIsDisabled = true;

        CancelInvoke();

        mAvailableSpecialPowerUps.Clear();
        mAvailableStandardPowerUps.Clear();

        mSpecialPowerUpsToSpawn.Clear();
        mStandardPowerUpsToSpawn.Clear();
    }

    /// <summary>
    /// Removes every copy of the type from all four lists, so it is never drawn again, even after a
    /// refill.
    /// </summary>
    public void RemovePowerUpFromSpawnList(EPowerUp aPowerUpType) {

        while (mAvailableSpecialPowerUps.Contains(aPowerUpType)) {

            mAvailableSpecialPowerUps.Remove(aPowerUpType);
        }

        while (mAvailableStandardPowerUps.Contains(aPowerUpType)) {

            mAvailableStandardPowerUps.Remove(aPowerUpType);
        }

        while (mSpecialPowerUpsToSpawn.Contains(aPowerUpType)) {

            mSpecialPowerUpsToSpawn.Remove(aPowerUpType);
        }

        while (mStandardPowerUpsToSpawn.Contains(aPowerUpType)) {

            mStandardPowerUpsToSpawn.Remove(aPowerUpType);
        }
    }

    /// <summary>
    /// Removes one copy from each list, lowering the weight by one. Horse has two standard entries;
    /// after one call it has one, and after a second call it is gone.
    /// </summary>
    public void ReduceSpawnChance(EPowerUp aPowerUpType) {

        if (mAvailableSpecialPowerUps.Contains(aPowerUpType)) {

            mAvailableSpecialPowerUps.Remove(aPowerUpType);
        }

        if (mAvailableStandardPowerUps.Contains(aPowerUpType)) {

            mAvailableStandardPowerUps.Remove(aPowerUpType);
        }

        if (mSpecialPowerUpsToSpawn.Contains(aPowerUpType)) {

            mSpecialPowerUpsToSpawn.Remove(aPowerUpType);
        }

        if (mStandardPowerUpsToSpawn.Contains(aPowerUpType)) {

            mStandardPowerUpsToSpawn.Remove(aPowerUpType);
        }
    }

    /// <summary>
    /// Restarts the standard timer at once with the new base. For example, 8 gives a first delay
    /// between 6 and 10 seconds, and later delays use the same range.
    /// </summary>
    public void SetStandardPowerupSpawnDelay(float aDelay) {

        mStandardSpawnTime = aDelay;
        mStandardSpawnDelay = UnityEngine.Random.Range(mStandardSpawnTime - mStandardSpawnTime / 4f, mStandardSpawnTime + mStandardSpawnTime / 4f);
        CancelInvoke("SpawnStandardPowerUp");
        Invoke("SpawnStandardPowerUp", mStandardSpawnDelay);
    }

    /// <summary>
    /// Special-kind twin of SetStandardPowerupSpawnDelay.
    /// </summary>
    public void SetSpecialPowerupSpawnDelay(float aDelay) {

        mSpecialSpawnTime = aDelay;
        mSpecialSpawnDelay = UnityEngine.Random.Range(mSpecialSpawnTime - mSpecialSpawnTime / 4f, mSpecialSpawnTime + mSpecialSpawnTime / 4f);
        CancelInvoke("SpawnSpecialPowerUp");
        Invoke("SpawnSpecialPowerUp", mSpecialSpawnDelay);
    }

    /// <summary>
    /// Server only; clients always get null. Non-weapon candidates are filtered this way: Boots
    /// only below the controller's maximum, Shield only when it has none, Kamikaze only when
    /// aIncludeKamikaze is set, any other type always. The nearest one is then returned by squared
    /// distance, with ties going to the earlier entry, or null when there are none.
    /// </summary>
    public PowerUp FindBestClosestPowerUp(PowerUpController aPowerUpController, bool aIncludeKamikaze) {

        if ( !BoltNetwork.isServer ) {
            return null;
        }

        mBestPowerUp = null;
        mPossiblePowerUpsForAi.Clear();

        for (int i = 0; i < mActivePowerUps.Count; i++) {

            if (!mActivePowerUps[i].IsWeapon) {

                if (mActivePowerUps[i].mType == EPowerUp.Boots) {

                    if (aPowerUpController.BootsCount < aPowerUpController.MaxBootsCount) {
                        
                        mPossiblePowerUpsForAi.Add(mActivePowerUps[i]);
                    }

                } else if (mActivePowerUps[i].mType == EPowerUp.Shield) {

                    if (!aPowerUpController.HasShield) {
                        mPossiblePowerUpsForAi.Add(mActivePowerUps[i]);
                    }

                } else if (mActivePowerUps[i].mType == EPowerUp.Kamikaze) {

                    if (aIncludeKamikaze) {

                        mPossiblePowerUpsForAi.Add(mActivePowerUps[i]);
                    }

                } else {

                    mPossiblePowerUpsForAi.Add(mActivePowerUps[i]);
                }
            }
        }


        // Squared distance gives the same order as real distance without a square root.
        if (mPossiblePowerUpsForAi.Count > 1) {

            mBestPowerUp = mPossiblePowerUpsForAi[0];

            for (int i = 1; i < mPossiblePowerUpsForAi.Count; i++) {

                if ((mPossiblePowerUpsForAi[i].transform.position - aPowerUpController.transform.position).sqrMagnitude <
                    (mBestPowerUp.transform.position - aPowerUpController.transform.position).sqrMagnitude) {

                    mBestPowerUp = mPossiblePowerUpsForAi[i];
                }
            }

        } else if (mPossiblePowerUpsForAi.Count == 1) {

            mBestPowerUp = mPossiblePowerUpsForAi[0];
        }

        return mBestPowerUp;
    }

    /// <summary>
    /// Server only. A weapon of the held type qualifies when its GetValue for the next level beats
    /// the current value. Other weapon types are compared at GetValue(1), or GetValue(2) when their
    /// enum value is 0. A tie qualifies only when the held weapon is Drill and DestroyedWallPercent
    /// is above 0.7, or the held type's enum value is 0 and it is below 0.3. The nearest qualifying
    /// weapon is returned, or null.
    /// </summary>
    public PowerUp FindBestClosestWeapon(PowerUpController aPowerUpController) {

        if ( !BoltNetwork.isServer ) {
            return null;
        }
        mBestPowerUp = null;
        mPossiblePowerUpsForAi.Clear();

        for (int i = 0; i < mActivePowerUps.Count; i++) {

            if (mActivePowerUps[i].IsWeapon) {

                if (mActivePowerUps[i].mType == aPowerUpController.CurrentWeaponType) {

                    if (mActivePowerUps[i].GetValue(aPowerUpController.CurrentWeaponLevel + 1) > aPowerUpController.CurrentWeaponValue)
                {
                        mPossiblePowerUpsForAi.Add(mActivePowerUps[i]);
                    }

                } else {

                    int aIndexForComparison = 1;
                    if ( (int) mActivePowerUps[i].mType == 0)
                    {
                        aIndexForComparison = 2;
                    }

                    if (mActivePowerUps[i].GetValue(aIndexForComparison) > aPowerUpController.CurrentWeaponValue) {

                        mPossiblePowerUpsForAi.Add(mActivePowerUps[i]);

                    } else if (mActivePowerUps[i].GetValue(aIndexForComparison) == aPowerUpController.CurrentWeaponValue) {

                        if (aPowerUpController.CurrentWeaponType == EPowerUp.Drill &&
                            WallManager.Instance.DestroyedWallPercent > 0.7f) {
                            mPossiblePowerUpsForAi.Add(mActivePowerUps[i]);

                        }
                        else if ((int) aPowerUpController.CurrentWeaponType == 0 && 
                            WallManager.Instance.DestroyedWallPercent < 0.3f) {

                            mPossiblePowerUpsForAi.Add(mActivePowerUps[i]);
                        }
                    }
                }
            }
        }

        if (mPossiblePowerUpsForAi.Count > 1) {

            mBestPowerUp = mPossiblePowerUpsForAi[0];

            for (int i = 1; i < mPossiblePowerUpsForAi.Count; i++) {

                if ((mPossiblePowerUpsForAi[i].transform.position - aPowerUpController.transform.position).sqrMagnitude <
                    (mBestPowerUp.transform.position - aPowerUpController.transform.position).sqrMagnitude) {

                    mBestPowerUp = mPossiblePowerUpsForAi[i];
                }
            }

        } else if (mPossiblePowerUpsForAi.Count == 1) {

            mBestPowerUp = mPossiblePowerUpsForAi[0];
        }

        return mBestPowerUp;
    }

    /// <summary>
    /// Hard-coded table that returns a new PowerUpData on every call. A type with no case gets the
    /// defaults: SpawnChance 1, standard, a weapon, no health modifier and no item levels. Only
    /// Boots and Shield are marked as non-weapons.
    /// </summary>
    public PowerUpData GetPowerUpData(EPowerUp aPowerUpType) {

        List<int> itemLevels = new List<int>();
        int spawnChance = 1;
        bool isSpecial = false;
        bool isWeapon = true;
        bool healthModifier = false;
        PowerUpData data = new PowerUpData();

        switch (aPowerUpType) {

            case EPowerUp.BombSpawner:

                {
                    spawnChance = 2;
                    itemLevels.Add(14);
                    isSpecial = true;
                }
                break;

            case EPowerUp.Boots:

                {
                    itemLevels.Add(0);
                    isWeapon = false;
                }
                break;

            case EPowerUp.Bow:

                {
                    itemLevels.Add(7);
                    itemLevels.Add(15);
                    isSpecial = true;
                }
                break;

            case EPowerUp.Drill:

                {
                    // Drill takes different item levels in Moba mode, so its data depends on the
                    // current map.
                    if (DataManager.Instance.CurrentMap.gameMode == EGameModes.Moba) {
                        itemLevels.Add(60);
                        itemLevels.Add(80);

                    } else {

                        itemLevels.Add(6);
                        itemLevels.Add(8);
                    }
                    isSpecial = true;
                }
                break;

            case EPowerUp.Horse:

                {
                    spawnChance = 2;
                    itemLevels.Add(32);
                }
                break;

            case EPowerUp.Kamikaze:

                {
                    spawnChance = 2;
                    itemLevels.Add(0);
                }
                break;

            case EPowerUp.RailGun:

                {
                    spawnChance = 2;
                    itemLevels.Add(20);
                    isSpecial = true;
                }
                break;

            case EPowerUp.Shield:

                {
                    itemLevels.Add(0);
                    isWeapon = false;
                }
                break;

            case EPowerUp.Sword:

                {
                    itemLevels.Add(1);
                    itemLevels.Add(6);
                    itemLevels.Add(25);
                    isSpecial = true;
                }
                break;

            case EPowerUp.Ninja:

                {
                    spawnChance = 2;
                    itemLevels.Add(30);
                }
                break;

            case EPowerUp.Crossbow:

                {
                    spawnChance = 2;
                    itemLevels.Add(24);
                    isSpecial = true;
                }
                break;

            case EPowerUp.Boomerang:

                {
                    spawnChance = 2;
                    itemLevels.Add(17);
                    isSpecial = true;
                }
                break;

            case EPowerUp.MedicGun:

                {
                    healthModifier = true;
                    spawnChance = 1;
                    itemLevels.Add(7);
                    isSpecial = true;
                }
                break;

            case EPowerUp.LightningStaff:

                {
                    spawnChance = 2;
                    itemLevels.Add(23);
                    isSpecial = true;
                }
                break;

            case EPowerUp.Cannon:

                {
                    spawnChance = 2;
                    itemLevels.Add(26);
                    isSpecial = true;
                }
                break;

            case EPowerUp.FreezeAll:

                {
                    spawnChance = 1;
                    itemLevels.Add(40);
                    isSpecial = false;
                }
                break;

            case EPowerUp.ResetAll:

                {
                    spawnChance = 1;
                    itemLevels.Add(40);
                    isSpecial = false;
                }
                break;
        }

        data.SetData(spawnChance, isSpecial, isWeapon, healthModifier, itemLevels);

        return data;
    }
}
