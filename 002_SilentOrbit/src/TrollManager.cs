/*
 * Runs the troll fight: it spawns eight trolls, every two to three seconds orders one or two of
 * them to start a charge, pools the TrollPic projectiles, and ends the level once every troll has
 * died. Attackers are drawn from mAttackingTrolls without replacement, and the list refills from
 * mActiveTrolls only when empty, so each living troll attacks once per round. Trolls report deaths
 * through RemoveTroll, which also speeds up the survivors and, at four or fewer, lets them throw
 * pics. Awake sets the static instance that Troll and TrollPic reach.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrollManager : ChainsawBehaviour {
    
    public GameObject mTrollPrefab;
    
    public GameObject mTrollPicPrefab;
    
    private static TrollManager mInstance;
    
    /// <summary>
    /// Pics returned by DeactivateTrollPic, reused before any new one is instantiated.
    /// </summary>
    private List<TrollPic> mInactiveTrollPics;
    
    private List<Troll> mActiveTrolls;
    
    /// <summary>
    /// Trolls not yet ordered to attack in the current round.
    /// </summary>
    private List<Troll> mAttackingTrolls;
    
    /// <summary>
    /// Number of draws the next attack makes, 1 or 2.
    /// </summary>
    private int mTrollChargeCount;
    
    private float mAttackTimer;
    
    private float mAttackDelay;
    
    /// <summary>
    /// Speed bonus each surviving troll receives per death.
    /// </summary>
    private float mUpdateSpeedValue;
    
    private Troll mTempTroll;
    
    private bool mIsInit;
    
    private TrollPic mTempTrollPic;
    
    private Character mTarget;
    
    private GameObject mTempGo;
    
    private void Awake() {
        mInstance = this;
        this.mInactiveTrollPics = new List<TrollPic>();
        this.mActiveTrolls = new List<Troll>();
        this.mAttackingTrolls = new List<Troll>();
        for (int i = 0; (i < 8); i++) {
            this.mTempGo = ((GameObject)(Instantiate(mTrollPrefab)));
            // Each troll goes into a child slot named 0 through 7, turned 180 degrees, with a
            // small random height jitter.
            this.mTempGo.transform.parent = transform.gameObject.GetChildByName(("" + i)).transform;
            this.mTempGo.transform.localPosition = new Vector3(0, Random.Range(-0.1f, 0.1f), 0);
            this.mTempGo.transform.localRotation = Quaternion.Euler(0, 180, 0);
            this.mTempTroll = this.mTempGo.GetComponent<Troll>();
            this.mActiveTrolls.Add(this.mTempTroll);
            this.mAttackingTrolls.Add(this.mTempTroll);
        }
        // 6 divided by 7 is about 0.857, so after all seven possible boosts the last troll is 6
        // units per second faster.
        this.mUpdateSpeedValue = (6f / (this.mActiveTrolls.Count - 1));
        this.mAttackDelay = UnityEngine.Random.Range(2f, 3f);
        // Integer Range excludes the upper bound, giving 1 or 2.
        this.mTrollChargeCount = UnityEngine.Random.Range(1, 3);
    }
    
    private void Update() {
        // Power-ups are turned off once, as soon as a PowerUpManager exists.
        if ((this.mIsInit == false 
                    && (PowerUpManager.Instance != null))) {
            this.mIsInit = true;
            PowerUpManager.Instance.DisableAllPowerups();
        }
        if (((LevelManager.Instance != null) 
                    && (LevelManager.Instance.GameStarted == true))
                    && (LevelManager.Instance.GameFinished == false)) {
            this.mAttackTimer = (this.mAttackTimer + Time.deltaTime);
            // The timer resets and a new 2 to 3 second delay is picked on every attack.
            if ((this.mAttackTimer >= this.mAttackDelay)) {
                this.mAttackTimer = 0;
                this.mAttackDelay = UnityEngine.Random.Range(2f, 3f);
                this.StartNextTrollChargeAttack();
            }
            // The target is fetched only while unset; once found, it is pinned to the ground
            // whenever it rises to 0.1 or higher.
            if ((this.mTarget == null)) {
                this.mTarget = CharacterManager.Instance.GetClosestTowerPlayerAlive(transform.position);
            }
            else if ((this.mTarget.transform.position.y >= 0.1f)) {
                Vector3 tempV3 = this.mTarget.transform.position;
                tempV3.y = 0;
                this.mTarget.transform.position = tempV3;
            }
        }
    }
    
    private void StartNextTrollChargeAttack() {
        for (int i = 0; (i < this.mTrollChargeCount); i++) {
            if ((this.mAttackingTrolls.Count > 0)) {
                int rand = UnityEngine.Random.Range(0, this.mAttackingTrolls.Count);
                // A drawn troll that is already charging or laughing is skipped and stays in the
                // list; the draw still counts, so an attack can start fewer trolls than planned.
                if (((this.mAttackingTrolls[rand].IsCharging == false) && (this.mAttackingTrolls[rand].IsLaughing == false))) {
                    this.mAttackingTrolls[rand].StartChargeAttack();
                    this.mAttackingTrolls.RemoveAt(rand);
                }
            }
            else {
                break;
            }
        }
        // When the round is used up, every living troll becomes eligible again.
        if ((this.mAttackingTrolls.Count == 0)) {
            for (int i = 0; (i < this.mActiveTrolls.Count); i++) {
                this.mAttackingTrolls.Add(this.mActiveTrolls[i]);
            }
        }
        this.mTrollChargeCount = UnityEngine.Random.Range(1, 3);
    }
    
    public void RemoveTroll(Troll aTroll) {
        this.mActiveTrolls.Remove(aTroll);
        this.mAttackingTrolls.Remove(aTroll);
        // With no troll left, the challenge is recorded and the win follows four seconds later,
        // leaving time for the death sequence.
        if ((this.mActiveTrolls.Count <= 0)) {
            BossLevelObjective.Instance.ChallengeCompleteAchievement(EChallenges.TROLL);
            this.Invoke("WinGame", 4);
        }
        else {
            for (int i = 0; (i < this.mActiveTrolls.Count); i++) {
                // Once four or fewer remain, each survivor may throw pics; repeat calls just set
                // the same flag.
                if ((this.mActiveTrolls.Count <= 4)) {
                    this.mActiveTrolls[i].StartThrowingPic();
                }
                this.mActiveTrolls[i].UpdateChargeSpeed(this.mUpdateSpeedValue);
            }
        }
    }
    
    private void WinGame() {
        BossLevelObjective.Instance.Win();
    }
    
    /// <summary>
    /// Takes the first pooled pic or instantiates a new one; the caller activates it and calls
    /// Activate.
    /// </summary>
    public TrollPic SpawnTrollPic() {
        this.mTempTrollPic = null;
        if ((this.mInactiveTrollPics.Count > 0)) {
            this.mTempTrollPic = this.mInactiveTrollPics[0];
            this.mInactiveTrollPics.RemoveAt(0);
        }
        else {
            this.mTempTrollPic = ((GameObject)(Instantiate(mTrollPicPrefab))).GetComponent<TrollPic>();
        }
        return this.mTempTrollPic;
    }
    
    public void DeactivateTrollPic(TrollPic aTrollPic) {
        // Parks the pic at the origin before pooling it; TrollPic.Deactivate then hides it.
        aTrollPic.transform.position = Vector3.zero;
        this.mInactiveTrollPics.Add(aTrollPic);
    }
    
    public static TrollManager Instance {
        get {
            return mInstance;
        }
    }
}
