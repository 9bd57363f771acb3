using UnityEngine;

/// <summary>
/// This is the networked base for all power-ups, bound to a Bolt state whose available flag
/// controls pickup. Attached finds the spawn point at the current position and Spawn claims it.
/// Spawn plays the glow for 1.6 s with the collider off, then OnPowerUpSpawned enables the collider
/// and visual and notifies the manager. OnTriggerStay decides who picks it up, broadcasts a
/// PowerUpPickupResponse to other peers and calls Pickup. Pickup runs once per spawn, frees the
/// spawn point, notifies the manager and hands off to ExtraPickupLogic, which subclasses replace.
/// </summary>
public class PowerUp : Bolt.EntityBehaviour<IPowerUpState> {

    private const string GLOW_NAME = "Glow";

    private const string POWERUP_SPAWN_FX = "PowerupSpawnFx";

    //======================================================================================================
    // PROPERTIES
    //======================================================================================================
    public EPowerUp mType = EPowerUp.Boots;
    protected bool mIsFixed;
    protected PowerUpData mPowerUpData;
    protected PowerUpSpawnPoint mSpawnPoint;

    protected GameObject mVisualToScale;

    protected ParticleSystem[] mGlowAnims;
    protected GameObject mGlow;

    /// <summary>
    /// This flag is set by Pickup and cleared by Attached and OnPowerUpSpawned. While it is set,
    /// OnTriggerStay and Pickup do nothing.
    /// </summary>
    protected bool mPickupWasDone;

    //======================================================================================================
    // TEMP PROPERTIES
    //======================================================================================================
    private Character mTempCharacter;

    private PowerUpPickupResponse mTempPowerUpPickupResponse;

    //======================================================================================================
    // FUNCTIONS
    //======================================================================================================

    protected virtual void Awake() {
        mGlow = gameObject.GetChildByName(GLOW_NAME);
        mVisualToScale = gameObject.GetChildByName("Visual");
    }

    protected virtual void Start() {

    }

    public override void Attached() {
        mPickupWasDone = false;

        mGlow = gameObject.GetChildByName(GLOW_NAME);

        PowerUpSpawnPoint p = PowerUpManager.Instance.GetSpawnPointFromPosition(transform.position);
        Spawn(p);
    }

    public virtual void Pickup(Character aCharacter) {

        if (mPickupWasDone) {
            return;
        }

        if (BoltNetwork.isServer) {
            // On the server, picking up makes ordinary power-ups unavailable; only
            // InfiniteFixedPowerUp stays available.
            state.available = this is InfiniteFixedPowerUp;
        }

        mPickupWasDone = true;
        GetComponent<Collider>().enabled = false;

        // The spawn point is released so the manager can place another power-up there, and it is
        // nulled so a release cannot happen twice.
        if (mSpawnPoint != null) {
            mSpawnPoint.Release();
            mSpawnPoint = null;
        }

        PowerUpManager.Instance.PowerUpPickedUp(this);

        ExtraPickupLogic(aCharacter);
    }

    protected virtual void ExtraPickupLogic(Character aCharacter) {
        if (mGlow != null) {
            mGlow.SetActive(false);
        }

        if (mVisualToScale != null) {
            mVisualToScale.SetActive(false);
        }

        // The base behaviour needs a non-null character here.
        aCharacter.PowerUpController.ActivatePowerUp(this);
    }

    public virtual void Release() {

    }

    public virtual void Spawn(PowerUpSpawnPoint aSpawnPoint) {

        // Power-up data is loaded lazily, so the IsWeapon, IsSpecial and GetValue calls need a
        // Spawn or SpawnForClient to have run first.
        if (mPowerUpData == null) {
            mPowerUpData = PowerUpManager.Instance.GetPowerUpData(mType);
        }

        mSpawnPoint = aSpawnPoint;
        // aSpawnPoint must not be null, because Use is called on it before anything else.
        mSpawnPoint.Use();

        mVisualToScale.SetActive(false);

        Vector3 p = aSpawnPoint.transform.position;
        p.y = -3;

        mGlow = gameObject.GetChildByName(GLOW_NAME);

        if (mGlow != null) {
            mGlow.SetActive(true);
            mGlowAnims = mGlow.GetComponentsInChildren<ParticleSystem>(true);
            for (int i = 0; i < mGlowAnims.Length; i++) {
                mGlowAnims[i].Clear();
                mGlowAnims[i].Play();
            }

            // The collider stays off during the 1.6 s glow, so nothing can be picked up before it
            // visibly appears.
            GetComponent<Collider>().enabled = false;

            Invoke("OnPowerUpSpawned", 1.6f);
        } else {
            OnPowerUpSpawned();
        }
    }

    /// <summary>
    /// This mirrors Spawn, except that no spawn point is claimed or remembered, so a later Pickup
    /// has nothing to release.
    /// </summary>
    public void SpawnForClient() {

        if (mPowerUpData == null) {
            mPowerUpData = PowerUpManager.Instance.GetPowerUpData(mType);
        }

        mVisualToScale.SetActive(false);

        mGlow = gameObject.GetChildByName(GLOW_NAME);

        if (mGlow != null) {
            mGlow.SetActive(true);
            mGlowAnims = mGlow.GetComponentsInChildren<ParticleSystem>(true);
            for (int i = 0; i < mGlowAnims.Length; i++) {
                mGlowAnims[i].Clear();
                mGlowAnims[i].Play();
            }

            GetComponent<Collider>().enabled = false;

            Invoke("OnPowerUpSpawned", 1.6f);
        } else {
            OnPowerUpSpawned();
        }
    }

    private void OnPowerUpSpawned() {
        Vector3 p = transform.position;
        p.y = -3;

        FXSpawner.Instance.RequestFX(POWERUP_SPAWN_FX, p);
        
        // Clearing the flag here re-arms OnTriggerStay and Pickup for the new spawn.
        mPickupWasDone = false;
        GetComponent<Collider>().enabled = true;

        PowerUpManager.Instance.PowerUpSpawned(this);
        mVisualToScale.SetActive(true);

        // This restores the full scale in case the object was left scaled.
        transform.localScale = Vector3.one;

        AudioController.Play(ESound.SpawnPowerup.ToString(),transform.position);
    }

    private void OnTriggerStay(Collider aCollider) {


        // Reading state before the entity is attached is not possible, so the trigger is ignored
        // until then.
        if (!entity.isAttached || mPickupWasDone) {
            return;
        }


        mTempCharacter = aCollider.GetComponent<Character>();

        // A pickup needs a Character that is not tagged Ninja and has no active Juggernaut, on an
        // available power-up.
        if (mTempCharacter != null && aCollider.gameObject.tag != ETag.Ninja.Stringify() && !mTempCharacter.IsJuggernautActive && state.available && !mPickupWasDone) {

            // "Close" means another player, excluding this character, is within 3 units. For
            // example, a distance of 2.5 gives 6.25, which is below 9, so it counts as close.
            bool closeToOtherPlayer = CheckForOtherPlayersClose(mTempCharacter);


            //If we are the mod player and we are in the server, or we have control over the entity go ahead
            //If we are a slave and we are in the server, make sure we have other players close to decide who gets the power up.
            //If we are a slave and we are not in the server, then the server will decide for us, if other players are near characters.
            if ((BoltNetwork.isServer && mTempCharacter.entity.hasControl) || (BoltNetwork.isServer && closeToOtherPlayer) || (!BoltNetwork.isServer && !closeToOtherPlayer)) {

                // The response goes only to other peers; this peer applies the pickup itself on
                // the next line.
                mTempPowerUpPickupResponse = PowerUpPickupResponse.Create(Bolt.GlobalTargets.Others);
                mTempPowerUpPickupResponse.character = mTempCharacter.entity;
                mTempPowerUpPickupResponse.powerUp = entity;

                mTempPowerUpPickupResponse.Send();

                {
                    Pickup(mTempCharacter);
                }
            }
        }
    }

    private bool CheckForOtherPlayersClose(Character aCharacter) {
        // Comparing against the squared distance, 9, avoids a square root.
        return CharacterManager.Instance.GetClosestPlayerDistanceSqr(transform.position, new Character[] {aCharacter}) < 3 * 3;
    }

    protected virtual void Update() {

        if (state.available && mVisualToScale != null) {
            // The scale oscillates between 1 − 1/15 ≈ 0.933 and 1 + 1/15 ≈ 1.067, with a period of
            // 2π/4 ≈ 1.57 s.
            Vector3 s = (Vector3.one + Vector3.one * Mathf.Sin(Time.time * 4) / 15);
            mVisualToScale.transform.localScale = s;
        }
    }

    public virtual int GetValue(int aLevel) {
        // aLevel is 1-based. With 3 values, level 3 reads index 2 and level 4 returns -1.
        if (mPowerUpData.Values.Count >= aLevel) {
            return mPowerUpData.Values[aLevel - 1];
        }

        return -1;
    }

    public void ForceValue(int aLevel, int aValue) {
        // This uses the same 1-based level as GetValue and writes into the PowerUpData held by
        // this power-up.
        mPowerUpData.Values[aLevel - 1] = aValue;
    }


    protected void DoRespawnNetwork() {
        // Everyone includes the sending server itself. The state is then set to available, which
        // stops FixedPowerUp's respawn timer.
        PowerUpRespawnResponse e = PowerUpRespawnResponse.Create(Bolt.GlobalTargets.Everyone);
        e.powerUp = entity;
        e.Send();


        state.available = true;
    }

    //======================================================================================================
    // GETTERS N SETTERS
    //======================================================================================================
    public bool IsAvailable {
        get {
            // Before attach there is no state to read, so the power-up counts as unavailable.
            if (!entity.isAttached) {
                return false;
            }

            return state.available;
        }
    }

    public bool IsWeapon {
        get {
            // IsWeapon and IsSpecial both read from mPowerUpData and need the data to be loaded
            // first.
            return mPowerUpData.IsWeapon;
        }
    }

    public bool IsSpecial {
        get {
            return mPowerUpData.IsSpecial;
        }
    }

    public bool IsFixed {
        get {
            return mIsFixed;
        }
    }
}
