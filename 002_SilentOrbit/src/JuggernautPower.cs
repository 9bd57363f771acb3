/*
 * Controls a single carryable power that characters take by walking into it. The server detects
 * contact in OnTriggerStay, claims it in TestPickup and broadcasts a pickup response.
 * OnJuggernautPickedUp records the holder and runs DoPickup, which hides the visuals, parents the
 * object to the character and activates the power on it. DoDrop broadcasts a drop response and
 * places the object at the holder's position, while Drop restores the collider, sprite and glow.
 * mIsTaken blocks pickup from Awake until the level's game-start event fires.
 */
using UnityEngine;
using System.Collections;

public class JuggernautPower : Bolt.EntityBehaviour<ICapturableState> {
    private const string DO_PICKUP = "DoPickup";

    /// <summary>
    /// Set in Awake and exposed through Instance; the last instance to wake replaces any earlier
    /// one.
    /// </summary>
    private static JuggernautPower mInstance;
    public static JuggernautPower Instance {
        get { return mInstance; }
    }

    private tk2dSprite mVisual;
    private ParticleSystem mGlowFx;
    private FollowParent mGlowFollow;
    private Collider mCollider;
    private bool mIsFirstPickupDone;
    private bool mIsTaken;
    private BoltEntity mLastHolder;

    public override void Attached() {
        state.transform.SetTransforms(transform);
    }

    void Awake() {
        mInstance = this;
        mVisual = GetComponentInChildren<tk2dSprite>();
        mCollider = GetComponent<Collider>();
        mGlowFx = gameObject.GetChildByName("GlowFx").GetComponent<ParticleSystem>();
		mGlowFollow = mGlowFx.gameObject.AddComponent<FollowParent>();
		mGlowFollow.resetRotation = false;
		mGlowFollow.ForceOffset( new Vector3( 0, -1, 0 ) );
        // Starts taken so nothing can be picked up before the game begins; OnGameStarted clears
        // it.
        mIsTaken = true;

        StartCoroutine(WaitToRegisterGameStartEvent());
    }
    
    IEnumerator WaitToRegisterGameStartEvent() {
        // Polls once per frame because LevelManager may not exist yet when this object wakes.
        while (LevelManager.Instance == null) {
            yield return null;
        }
        LevelManager.Instance.OnGameStart += OnGameStarted;
    }

    private void OnGameStarted() {
        // Unsubscribing means only the first game start clears the flag.
        LevelManager.Instance.OnGameStart -= OnGameStarted;
        mIsTaken = false;
    }

    private void DoPickup(Character aCharacter) {
        Character lPlayer = aCharacter;

        mIsTaken = true;
        mCollider.enabled = false;
        mVisual.gameObject.SetActive(false);

        transform.parent = lPlayer.transform;
        transform.localRotation = Quaternion.Euler(90, 0, 0);
        mGlowFx.Stop(true);
        mGlowFollow.Paused = true;
        
        lPlayer.ActivateJuggernaut(this);

        // The character can be dead by the time the pickup response reaches it; the server then
        // drops the power straight away.
        if ( !aCharacter.IsAlive && BoltNetwork.isServer) {
            DoDrop();
        }
    }

    public void DoDrop() {
        mIsTaken = false;

        CapturableDroppedResponse lResponse = CapturableDroppedResponse.Create(Bolt.GlobalTargets.Everyone);
        lResponse.capturable = this.entity;
        lResponse.characterDropping = mLastHolder;
        lResponse.Send();

        transform.parent = null;
        // Relies on the holder recorded at pickup, so this has to run before mLastHolder is
        // cleared below.
        transform.position = mLastHolder.transform.position;
        mLastHolder = null;
    }

    public void OnJuggernautDropped(BoltEntity aDropper) {
        Drop();
    }

    public virtual void Drop() {
        mIsTaken = false;

        transform.parent = null;
        transform.rotation = Quaternion.Euler(90, 0, 0);
        mCollider.enabled = true;
        mVisual.gameObject.SetActive(true);
        mVisual.GetComponent<Renderer>().enabled = true;
        mGlowFollow.Paused = false;
        mGlowFx.Clear( true );
		mGlowFx.Play( true );
		
		mLastHolder = null;
    }

    void OnTriggerStay(Collider aCollider) {
        // Ninja-tagged colliders never pick it up, and TestPickup ignores colliders without a
        // Character component.
        if (!mIsTaken && aCollider.tag != Enums.Stringify(ETag.Ninja)) {
            TestPickup(aCollider.GetComponent<Character>());
        }
    }

    protected virtual void TestPickup( Character aCharacter ) {
        if ( aCharacter != null && aCharacter.IsAlive && BoltNetwork.isServer ) {
            // Marked taken before the response goes out so later OnTriggerStay calls cannot claim
            // it a second time.
            mIsTaken = true;
            mLastHolder = aCharacter.entity;
            
            CapturablePickedUpResponse lResponse = CapturablePickedUpResponse.Create(Bolt.GlobalTargets.Everyone);
            lResponse.capturable = this.entity;
            lResponse.characterPickingUp = aCharacter.entity;
            lResponse.Send();
            
            transform.parent = aCharacter.transform;
            transform.localPosition = Vector3.zero;
        }
    }

    public void OnJuggernautPickedUp(BoltEntity aCharacterPickingUp) {
        mLastHolder = aCharacterPickingUp;
        DoPickup(aCharacterPickingUp.GetComponent<Character>());
    }

    public bool IsTaken {
        get { return mIsTaken; }
    }
}
