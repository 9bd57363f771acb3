/*
 * A fixed power-up stays on its stand and comes back by itself after each pickup. Attached waits
 * for PowerUpManager, then the first Spawn records the start position and shows the power-up at
 * once. Later spawns flash the stand three times first. Pickup hides it and switches the stand
 * off. Only the server counts down the respawn delay, and only while the state is unavailable and
 * mIsActive is set. DoRespawnNetwork then marks it available again. mFirstSpawn is read by both
 * Spawn and FixedUpdate.
 */
using UnityEngine;
using System.Collections;

public class FixedPowerUp : PowerUp {

    //======================================================================================================
    // CONST
    //======================================================================================================

    private float               mRespawnTime                = 6f;

    //======================================================================================================
    // PROPERTIES
    //======================================================================================================

    private GameObject          mStandOn;
    private GameObject          mStandOff;

    private float               mRespawnTimer;
    private float               mRespawnDelay;

    private bool                mIsActive                    = true;

    //start paused until we know if game is created or joined
    private bool                mFirstSpawn                  = true;

    private bool                mWasPickedUp;
    private Vector3             mStartPosition;


    //======================================================================================================
    // FUNCTIONS
    //======================================================================================================

	protected override void Awake () {
	
        // IsFixed reads this flag to tell fixed power-ups apart from ones placed on spawn points.
        mIsFixed = true;
        mStandOn = gameObject.GetChildByName("StandOn");
        mStandOff = gameObject.GetChildByName("StandOff");

        // This overwrites the base's "Visual" lookup, so the base Update pulses the
        // "PowerUpVisual" child instead.
        mVisualToScale = gameObject.GetChildByName("PowerUpVisual");

	}

    protected override void Start() {

    }


    public override void Attached() {
        // PowerUpManager may not exist yet when the entity attaches, so the power-up data and the
        // first spawn are deferred to a coroutine that polls each frame.
        StartCoroutine(WaitForPowerUpManager());

        // Only the owner writes the networked state; other peers receive the value.
        if (entity.isOwner) {
            state.available = true;
        }
    }

    protected IEnumerator WaitForPowerUpManager() {
        while (PowerUpManager.Instance == null) {
            yield return null;
        }

        mPowerUpData = PowerUpManager.Instance.GetPowerUpData(mType);
        // DoSpawn recomputes this delay each time it runs.
        mRespawnDelay = mRespawnTime + Random.Range(-mRespawnTime / 4f, mRespawnTime / 4f);


        // If RemoveAndStopSpawn ran before the manager appeared, the first spawn never happens.
        if (mIsActive) {
            Spawn(null);
        }
    }

    void FixedUpdate() {
        if (!mFirstSpawn) {
            // Each physics step pins the object back to the recorded start position, with a
            // vertical jitter of at most ±0.001, so any drift is undone.
            transform.position = mStartPosition + new Vector3(0, Random.Range(-0.001f, 0.001f), 0);
        }
    }
	
    public override void Release() {
    }

    public override void Pickup(Character aCharacter) {

        // A second pickup before the next DoSpawn is ignored; DoSpawn clears this flag.
        if (mWasPickedUp) {
            return;
        }

        if (BoltNetwork.isServer) {
            // This resets on the server to false for ordinary fixed power-ups, which starts the
            // respawn timer in Update.
            state.available = this is InfiniteFixedPowerUp;
        }

        mWasPickedUp = true;


        PowerUpManager.Instance.PowerUpPickedUp(this);
        // A null character comes from RemoveAndStopSpawn: the manager is still told of the pickup,
        // but no one gets the effect.
        if (aCharacter != null) {
            aCharacter.PowerUpController.ActivatePowerUp(this);
        }

        GetComponent<Collider>().enabled = false;
        SetStandActive(false);
    }

    public override void Spawn(PowerUpSpawnPoint aSpawnPoint) {
        // If the game has finished nothing spawns, yet mFirstSpawn is still cleared below.
        if (!LevelManager.Instance.GameFinished && !mFirstSpawn) {
                StartCoroutine(FlashBaseAndSpawn(aSpawnPoint));
        } else if(!LevelManager.Instance.GameFinished && mFirstSpawn) {
            mStartPosition = transform.position;
            DoSpawn();
        }
        mFirstSpawn = false;
    }

    private IEnumerator FlashBaseAndSpawn(PowerUpSpawnPoint aSpawnPoint) {
        mVisualToScale.SetActive(false);
        // Three on/off cycles of 0.1 s each give a 0.6 s flash before the power-up appears.
        for (int i = 0; i < 3; i++) {
            SetStandActive(true);

            yield return new WaitForSeconds(0.1f);
            SetStandActive(false);

            yield return new WaitForSeconds(0.1f);         
        }


        DoSpawn();
    }

    private void DoSpawn() {

        PowerUpManager.Instance.PowerUpSpawned(this);

        mWasPickedUp = false;

        AudioController.Play(ESound.SpawnPowerup.ToString(), transform.position);


        // Resetting the timer here means Update counts from zero after the next pickup.
        mRespawnTimer = 0f;
        // The respawn time ±25%: with 6 s the delay lands between 4.5 and 7.5 s.
        mRespawnDelay = Random.Range(mRespawnTime - mRespawnTime / 4f, mRespawnTime + mRespawnTime / 4f);

        Vector3 p = transform.position;
        // The spawn effect is placed at a fixed height of 3, whatever the object's own y.
        p.y = 3;

        FXSpawner.Instance.RequestFX(EFX.POWERUP_SPAWN_FX.Name, p);

        GetComponent<Collider>().enabled = true;
        SetStandActive(true);
        mVisualToScale.SetActive(true);

        if (BoltNetwork.isServer) {
            state.available = true;
        }
    }

    private void SetStandActive(bool aActive) {
        if (mStandOn != null) {
            mStandOn.SetActive(aActive);
        }

        if (mStandOff != null) {
            mStandOff.SetActive(!aActive);
        }
    }

    /// <summary>
    /// mIsActive is cleared before Pickup, so Update's respawn timer never runs again for this
    /// power-up.
    /// </summary>
    public void RemoveAndStopSpawn() {
        mIsActive = false;
        Pickup(null);
    }

    protected override void Update() {
        base.Update();

        // Clients never advance the timer. DoRespawnNetwork sets available to true, which stops
        // this branch until the next pickup.
        if (!state.available && mIsActive && BoltNetwork.isServer) {
            mRespawnTimer += Time.deltaTime;

            if (mRespawnTimer >= mRespawnDelay) {
                DoRespawnNetwork();
            }
        }
    }
}
