/*
 * Runs a computer-controlled character by tying the base Character to a GoalManager and a
 * CharacterPathfinding component on the same object. Movement speed and velocity are handed to
 * pathfinding, and freezing or unfreezing turns goals and pathfinding off or on. Once the
 * character is attached to the network, goal and weapon components stay enabled only on the Bolt
 * server. Each frame it keeps a gallop sound in step with movement and shakes the ice block at
 * random intervals while frozen. It also keeps a list of owned Ninja objects.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CharacterAI : Character {
    protected GoalManager mGoalManager;
    protected CharacterPathfinding mPathfinding;

    /// <summary>
    /// Adds up frame time while the freeze effect is active and is reset to zero after each shake.
    /// </summary>
    private float mShakeIceTimer = 0;
    /// <summary>
    /// Random wait between ice shakes, from 0.1 to 0.4 seconds, drawn again after every shake.
    /// </summary>
    private float mShakeIceTimerDelay = 0;

    bool mIsEnemiesFrozen;
    
    List<Ninja> mNinjasOwned;

    protected override void Awake() {
        mGoalManager = GetComponent<GoalManager>();
        mPathfinding = GetComponent<CharacterPathfinding>();
        mShakeIceTimerDelay = UnityEngine.Random.Range(0.1f, 0.4f);
        // The list is created here, so AddNinja and RemoveNinja must not run before Awake.
        mNinjasOwned = new List<Ninja>();
        base.Awake();
    }

    protected override void HandleSkinColor() {
        base.HandleSkinColor();

        if(DataManager.Instance.CurrentMap.gameMode == EGameModes.Permadeath)
            mSkinHandler.CustomizeBrownKnightHelm();
    }

    public override void Attached() {
        base.Attached();

        //disable AI goals on non-server clients
        Array.ForEach(gameObject.GetComponentsInChildren<SecondaryGoalController>(true), gc => gc.enabled = BoltNetwork.isServer && gc.enabled);
        // The controller line above can only keep a controller enabled if it already was, but
        // these lines set enabled directly from the server flag, so clients end up with all goals,
        // weapon controllers and the GoalManager turned off.
        Array.ForEach(gameObject.GetComponentsInChildren<SecondaryGoal>(true), gc => gc.enabled = BoltNetwork.isServer);
        Array.ForEach(gameObject.GetComponentsInChildren<PrimaryGoal>(true), gc => gc.enabled = BoltNetwork.isServer);
        Array.ForEach(gameObject.GetComponentsInChildren<WeaponController>(true), gc => gc.enabled = BoltNetwork.isServer);
        gameObject.GetComponent<GoalManager>().enabled = BoltNetwork.isServer;
    }

    public override void OnDataReady(CharacterSpawnToken aToken){
        base.OnDataReady(aToken);
        // The GoalManager is initialized only after the base class has taken in the spawn token.
        GetComponent<GoalManager>().Initialize();
    }

    public void Activate() {
        mGoalManager.Activate();
        mPathfinding.Activate();
    }

    public virtual void Deactivate() {
        mGoalManager.Deactivate();
        // Pathfinding is stopped before it is deactivated.
        mPathfinding.Stop();
        mPathfinding.Deactivate();
        mPathfinding.FixForDarkKnight();
        
    }

    public override void Reset() {
        // Goals and pathfinding are reset before the base character.
        mGoalManager.Reset();
        mPathfinding.Reset();
        base.Reset();
    }

    public override void Freeze(){
        base.Freeze();
        // A frozen AI stops pursuing goals and moving, and UnFreeze below turns both back on.
        Deactivate();
    }

    public override void UnFreeze(){
        base.UnFreeze();
        Activate();
    }

    public override void ActivateJuggernaut(JuggernautPower aJuggernautPower) {
        base.ActivateJuggernaut(aJuggernautPower);
        
        mGoalManager.ClearSecondaryGoals();
    }

    public override void OnKillEnemy(Character aCharacterKilled, float aTimeStamp) {
        base.OnKillEnemy(aCharacterKilled, aTimeStamp);
        mGoalManager.RemoveSecondaryGoal(ESecondaryGoal.KillEnemy);
        mGoalManager.RemoveSecondaryGoal(ESecondaryGoal.DefendFromAttacker);
    }

    public override void PickupCapturable(Capturable aCapturable) {
        mGoalManager.PickupCapturable();
        base.PickupCapturable(aCapturable);
    }

    public override bool Capture() {
        // The GoalManager hears about a capture only when the base capture succeeds.
        if(base.Capture()) {
            mGoalManager.Capture();
            return true;
        }

        return false;
    }

    protected override void Update() {
        base.Update();

        if (mHorseGallopSound != null) {
            // Nothing changes while the game is paused, so a paused gallop is not restarted.
            if (!PauseManager.Instance.IsGamePaused) {
                if (mHorseGallopSound.IsPlaying() && !mPathfinding.IsMoving())
                    mHorseGallopSound.Pause();
                else if (!mHorseGallopSound.IsPlaying() && mPathfinding.IsMoving())
                    mHorseGallopSound.Play(0f);
            }
        }

        if(mFreezeEffect.IsActive) {
            mShakeIceTimer += Time.deltaTime;

            // With a delay of 0.25 seconds at 60 frames per second, a shake happens about every 15
            // frames.
            if(mShakeIceTimer >= mShakeIceTimerDelay) {
                ShakeIceBlock();
                mShakeIceTimer = 0;

                mShakeIceTimerDelay = UnityEngine.Random.Range(0.1f, 0.4f);
            }
        }
    }

    public override void AddSpeed(float aAmount) {
        // Speed changes go to pathfinding, which moves the AI, instead of to the base character.
        mPathfinding.AddSpeed(aAmount);
    }

    public override void ChangeSpeedFactor(float aSpeedFactor){
        mPathfinding.ChangeSpeedFactor(aSpeedFactor);
    }

    public void ChangeDeathCount(int aNewDeathCount) {
        mDeathCount = aNewDeathCount;
    }

    #region PROPERTIES
    public CharacterPathfinding Pathfinding {
        get { return mPathfinding; }
    }

    public GoalManager GoalManager {
        get { return mGoalManager; }
    }

    public override Vector3 Velocity {
        get { return mPathfinding.Velocity; }
    }

    public bool IsEnemiesFrozen {
        get { return mIsEnemiesFrozen;  }
        set { mIsEnemiesFrozen = value; }
    }
    #endregion

    protected override void StopWeapon(){
        // Stops whatever weapon the AI's power-up controller currently holds.
        mGoalManager.PowerUpControllerAI.CurrentWeaponController.Weapon.StopUse();
    }

    public void AddNinja(Ninja aNinja) {
        mNinjasOwned.Add(aNinja);
    }

    public void RemoveNinja(Ninja aNinja) {
        mNinjasOwned.Remove(aNinja);
    }

    public List<Ninja> NinjasOwned {
        // Returns the list itself, not a copy, so callers see and can change the owned ninjas.
        get { return mNinjasOwned; }
    }
}
