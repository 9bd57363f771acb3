/*
 * Networked carryable object, a Bolt entity, that characters pick up, drop and bring to a capture
 * point. The server decides each change: OnTriggerStay leads to TestPickup and DoPickup, which
 * parent the object to the character and broadcast a picked-up event. DoDrop and Capture broadcast
 * dropped and captured events. OnCapturablePickedUp, OnCapturableDropped and DoCapture apply the
 * matching state locally through Pickup, Drop and the scoring component. Subclasses add behaviour
 * through the Extra... hooks and AdditionalPickupTest.
 */
using UnityEngine;
using System.Collections;

public class Capturable : Bolt.EntityBehaviour<ICapturableState>
{
	protected Character mCurrentOwner;
    protected ECapturable mCapturableType;
    /// <summary>
    /// While true, pickups are refused.
    /// </summary>
    protected bool mIsTaken = false;
    protected Vector3 mSpawnPosition = new Vector3(0, 0, 0);
    protected float mDistanceFromBaseSqr = 0;
    protected bool mAlreadyPickedUp = false;
    protected Collider mCollider;
    /// <summary>
    /// Entity of the current carrier. DoDrop uses its position and then clears it, so Capture reads
    /// it before calling DoDrop.
    /// </summary>
    protected BoltEntity mLastHolder;
    protected bool mIsAtBase = true;

    protected virtual void Awake()
    {
        mSpawnPosition = transform.position;
        mCollider = GetComponent<Collider>();
        // Stays taken until OnGameStarted, so nothing can be picked up before the game begins.
        mIsTaken = true;

        StartCoroutine(WaitToRegisterGameStartEvent());
    }
	
	private IEnumerator WaitToRegisterGameStartEvent()
	{
        // LevelManager may not exist yet when this object wakes, so the subscription waits one
        // frame at a time.
        while(LevelManager.Instance == null)
            yield return null;

        LevelManager.Instance.OnGameStart += OnGameStarted;
	}
	
	private void OnGameStarted()
	{
        // Unsubscribes, so later game-start events no longer reach this object.
        LevelManager.Instance.OnGameStart -= OnGameStarted;

		mIsTaken = false;
	}

    protected virtual void Start()
    {
    }
	
	public override void Attached()
	{
		// Gives the transform to Bolt's state, so its position and rotation are synchronized.
		state.transform.SetTransforms(transform);
	}

    public virtual void Pickup(Character aPickingUp)
	{
        mCurrentOwner = aPickingUp;
        ExtraPickupLogic(mCurrentOwner);
        mIsTaken = true;
        mIsAtBase = false;
        // The collider is off while the object is carried, so OnTriggerStay stops testing pickups.
        mCollider.enabled = false;
        transform.rotation = Quaternion.identity;
        mAlreadyPickedUp = true;
		
		// Drop if owner dies
		if (!aPickingUp.IsAlive && BoltNetwork.isServer)
		{
			// A character that is already dead cannot keep the object; only the server issues the
			// drop.
			DoDrop();
		}
	}
	
	protected virtual void ExtraPickupLogic(Character aCharacter)
	{
	}
	
	public virtual void Drop()
	{
        mIsTaken = false;
        // Unparents the object and re-enables its collider, so it can be picked up again where it
        // lies.
        transform.parent = null;
        transform.rotation = Quaternion.identity;
        mCollider.enabled = true;
        mAlreadyPickedUp = false;
		mCurrentOwner = null;
		
		ExtraDropLogic();
	}
	
	protected virtual void ExtraDropLogic()
	{
	}

    public void Capture(Character aCharacter)
    {
		if (BoltNetwork.isServer)
		{
	        // The event names mLastHolder as the scorer, so it is built before DoDrop clears that
	        // field. The object is then sent back to its spawn position.
	        var capturedResponse = CapturableCapturedResponse.Create(Bolt.GlobalTargets.Everyone);
	        capturedResponse.capturable = entity;
	        capturedResponse.character = mLastHolder;
	        capturedResponse.Send();
			DoDrop();
	        transform.position = mSpawnPosition;
		}
    }
	
    public virtual void DoCapture(Character aCharacter)
    {
        var character = aCharacter;

        // Resets the object to its at-base state and credits the capture through the character's
        // AbstractScoring component, which must be present.
        mIsTaken = false;
        mIsAtBase = true;
        mCollider.enabled = true;
        mCurrentOwner = null;

        character.GetComponent<AbstractScoring>().Capture(this);
        ExtraCaptureLogic(character);

        mAlreadyPickedUp = false;
    }
	
	protected virtual void ExtraCaptureLogic(Character aCharacter)
	{
	}
	
    protected virtual void OnTriggerStay(Collider aCollider)
    {
        // Ninja-tagged colliders never trigger a pickup; other colliders without a Character are
        // filtered out in TestPickup.
        if (!mIsTaken && aCollider.tag != Enums.Stringify(ETag.Ninja))
            TestPickup(aCollider.gameObject.GetComponent<Character>());
    }
	
	public void DoDrop()
	{
		Debug.Log("DO DROP!");
		mIsTaken = false;
		var droppedResponse = CapturableDroppedResponse.Create(Bolt.GlobalTargets.Everyone);
		droppedResponse.capturable = entity;
		droppedResponse.characterDropping = mLastHolder;
		droppedResponse.Send();
        transform.parent = null;
		transform.position = mLastHolder.transform.position;
		mLastHolder = null;
	}
	
	public void OnCapturableDropped(BoltEntity aDropper)
	{
		Drop();
	}
	
    protected virtual void TestPickup(Character aCharacter)
    {
        // Pickups are decided only on the server, only while the object is free, and only for a
        // living character that the subclass test accepts.
        if(aCharacter != null && aCharacter.IsAlive && !mIsTaken && BoltNetwork.isServer && AdditionalPickupTest(aCharacter))
            DoPickup(aCharacter);
    }

    protected virtual void DoPickup(Character aCharacter)
    {
        // Marking the object taken here stops further pickup tests on the server immediately.
        mIsTaken = true;
		mLastHolder = aCharacter.entity;
		var pickedUpResponse = CapturablePickedUpResponse.Create(Bolt.GlobalTargets.Everyone);
		pickedUpResponse.capturable = entity;
		pickedUpResponse.characterPickingUp = aCharacter.entity;
		pickedUpResponse.Send();
        transform.parent = aCharacter.transform;
        transform.localPosition = Vector3.zero;
    }
	
	public void OnCapturablePickedUp(BoltEntity aCharacterPickingUp)
	{
		mLastHolder = aCharacterPickingUp;
		Pickup(mLastHolder.GetComponent<Character>());
	}
	
    protected virtual bool AdditionalPickupTest(Character aCharacter)
    {
        return true;
    }

    protected bool CheckForOtherPlayersClose(Character aCharacter)
    {
        // A squared distance under 9 means another player is within 3 units.
        return CharacterManager.Instance.GetClosestPlayerDistanceSqr(transform.position, aCharacter) < 9;
    }

    /// <summary>
    /// Fixed update
    /// </summary>
    protected virtual void FixedUpdate()
    {
        // Cached on each physics step as a squared distance, which avoids a square root; it is
        // read through DistanceFromBaseSqr.
        mDistanceFromBaseSqr = (transform.position - mSpawnPosition).sqrMagnitude;
    }

    #region GETTERS AND SETTERS

    public ECapturable CapturableType
    {
        get
        {
            return mCapturableType;
        }
    }

    public bool IsAtBase
    {
        get
        {
            return mIsAtBase;
        }
    }
    
    public bool IsTaken
    {
        get
        {
            return mIsTaken;
        }
    }
	
	public float DistanceFromBaseSqr 
	{
		get
		{
			return mDistanceFromBaseSqr;
		}	
	}

    #endregion
}
