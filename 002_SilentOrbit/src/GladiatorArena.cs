/*
 * Scores gladiators for time spent inside an arena. Every LateUpdate, the server rebuilds the set
 * of living, non-ninja characters whose position lies inside the collider's bounds. It diffs that
 * set against the previous frame's to raise enter and exit events: other peers receive
 * notifications, and the server applies the same Do methods directly. Every peer runs Update,
 * which advances a per-character timer by server-time delta and awards one point per
 * POINTS_TRIGGER_TIME. An exit forces the score to the server's value so peers agree.
 */
using UnityEngine;
using System.Collections.Generic;

public class GladiatorArena : Bolt.EntityBehaviour
{
	/// <summary>
	/// Seconds of server time a character must stay in the arena to earn one point.
	/// </summary>
	const float POINTS_TRIGGER_TIME = 0.3f;

	private List<Character> mCharactersInArena;
	private List<Character> mNewCharactersInArena;
	/// <summary>
	/// The membership snapshot from the previous LateUpdate, used to detect entries and exits.
	/// </summary>
	private List<Character> mPreviousCharactersInArena;

	/// <summary>
	/// Progress of each character toward the next point. It can be negative after a late-arriving
	/// enter event.
	/// </summary>
	private Dictionary<Character, float> mCharacterToTime;

	private Character mTempCharacter;
	private GladiatorScoring mTempScoring;

	private Collider mCollider;

	private GladiatorZoneCharacterEnterNotification mEnterNotification;
	private GladiatorZoneCharacterExitNotification mExitNotification;

 	private float mLastServerTime = 0f;

	//---------------------------//
	//---Unity Methods  ---------//
	//---------------------------//

	void Awake()
	{
		mCollider = GetComponent<Collider>();

		mCharactersInArena = new List<Character>();
		mNewCharactersInArena = new List<Character>();
		mPreviousCharactersInArena = new List<Character>();

		mCharacterToTime = new Dictionary<Character, float> ();
	}

	void LateUpdate()
	{
		// CharacterManager may not exist yet, in which case detection is skipped.
		if(!BoltNetwork.isServer || CharacterManager.Instance == null)
			return;

		// The order is required: build the new set, diff it both ways against the old one, then
		// replace the old one. Replacing it earlier would hide every change.
		GetNewCharactersInArena();
		CheckForNewInArena();
		CheckForQuitArena();
		DefinePreviousList();
	}

	//------------------------------//
	//---Arena Methods   -----------//
	//------------------------------//

	private void CheckForNewInArena()
	{
		for(int i=0;i<mNewCharactersInArena.Count;i++)
		{
			mTempCharacter = mNewCharactersInArena[i];

			if(mPreviousCharactersInArena.Contains(mTempCharacter))
				continue;

			OnCharacterEnteredZone(mTempCharacter);
		}
	}

	private void OnCharacterEnteredZone(Character aCharacter)
	{
		// Notify added gladiator for others
		mEnterNotification = GladiatorZoneCharacterEnterNotification.Create(Bolt.GlobalTargets.Others);
		mEnterNotification.character = aCharacter.entity;
		mEnterNotification.zone = this.entity;
		mEnterNotification.enterTime = BoltNetwork.serverTime;
		mEnterNotification.Send();

		// Make effect on us
		DoCharacterEnteredZone(aCharacter, BoltNetwork.serverTime);
	}

	public void DoCharacterEnteredZone(Character aCharacter, float aEnterTime)
	{
		// A positive gap, the time since the enter time on the server, is wrapped into one
		// tick interval. Example: 0.7s becomes 0.1s. A negative gap starts the timer below zero,
		// which delays the first point.
		float diffTime = BoltNetwork.serverTime - aEnterTime;
		if(diffTime > 0f) {
			mCharacterToTime[aCharacter] = Mathf.Repeat (diffTime, POINTS_TRIGGER_TIME);
		} else {
			mCharacterToTime[aCharacter] = diffTime;
		}

		aCharacter.IsInGladiatorArena = true;
		mCharactersInArena.Add(aCharacter);
	}

	private void CheckForQuitArena()
	{
		for(int i=0;i<mPreviousCharactersInArena.Count;i++)
		{
			mTempCharacter = mPreviousCharactersInArena[i];

			if(mNewCharactersInArena.Contains(mTempCharacter))
				continue;

			OnCharacterExitZone(mTempCharacter);
		}
	}

	private void OnCharacterExitZone(Character aCharacter)
	{
		// Notify removed gladiator for others
		mExitNotification = GladiatorZoneCharacterExitNotification.Create(Bolt.GlobalTargets.Others);
		mExitNotification.character = aCharacter.entity;
		mExitNotification.zone = this.entity;
		// The exit is stamped with the server time of the last Update, and it carries the server's
		// score so receivers can force the same value.
		mExitNotification.exitTime = mLastServerTime;
		mExitNotification.exitScore = (aCharacter.Scoring as GladiatorScoring).GladiatorPoints;
		mExitNotification.Send();

		// Make effect on us
		DoCharacterExitZone(aCharacter, mLastServerTime, (aCharacter.Scoring as GladiatorScoring).GladiatorPoints);
	}

	public void DoCharacterExitZone(Character aCharacter, float aExitTime, int aScore)
	{
		mTempScoring = aCharacter.Scoring as GladiatorScoring;
		// The character's score is set to the server's count, overriding whatever this peer
		// accumulated.
		mTempScoring.ForcePointsAfterExitZone(aScore);
		
		aCharacter.IsInGladiatorArena = false;
		mCharactersInArena.Remove (aCharacter);
	}

	private void GetNewCharactersInArena()
	{
		if(CharacterManager.Instance.CharactersWithoutNinjas == null)
			return;

		// Membership uses the axis-aligned bounds, so a rotated or non-box collider covers the
		// whole box around it.
		Bounds arenaBounds = mCollider.bounds;

		// Create list to replace the previous
		mNewCharactersInArena.Clear();
		for(int i=0;i<CharacterManager.Instance.CharactersWithoutNinjas.Count; i++)
		{
			mTempCharacter = CharacterManager.Instance.CharactersWithoutNinjas[i];
			if(mTempCharacter == null)
				continue;

			// Dead characters are left out, so dying inside the arena is seen as an exit on the
			// next frame.
			if(arenaBounds.Contains(mTempCharacter.transform.position) && mTempCharacter.IsAlive) {
				mNewCharactersInArena.Add(mTempCharacter);
			}
		}
	}

	private void DefinePreviousList()
	{
		mPreviousCharactersInArena.Clear();
		mPreviousCharactersInArena.AddRange(mNewCharactersInArena);
	}

	private void CheckPointsVariation(Character aCharacter, float aCallTime, float aLocalSimulationTime)
	{
		// Server has lead locally
		float diffTime = aCallTime - aLocalSimulationTime;
		if(diffTime < 0f)
		{
			// Remove points while in zone
			CheckToRemovePointsFromTime(aCharacter, diffTime);
		}
		else
		{
			// Add missing points
			CheckToAddPointsFromTime(aCharacter, diffTime);
		}
	}

	private void CheckToAddPointsFromTime(Character aCharacter, float aDiff)
	{
		// Check how many points since the difference
		float totalPointFromDiff = Mathf.FloorToInt(aDiff / POINTS_TRIGGER_TIME);

		mTempScoring = aCharacter.Scoring as GladiatorScoring;

		// Flush points missing
		for(int i=0;i<totalPointFromDiff;i++) {
			mTempScoring.StandInGladiatorZone();
		}
	}

	private void CheckToRemovePointsFromTime(Character aCharacter, float aDiff)
	{
		float newTime = mCharacterToTime[aCharacter] + aDiff;
		if(newTime < 0f)
		{
			// How many point are missing
			float totalPointFromOffset = Mathf.FloorToInt(-newTime / POINTS_TRIGGER_TIME) + 1;

			mTempScoring = aCharacter.Scoring as GladiatorScoring;
			for(int i=0;i<totalPointFromOffset;i++) {
				mTempScoring.RemoveGladiatorPoints();
			}
		}
	}
		
	//------------------------------//
	//---Points Updates     --------//
	//------------------------------//

	void Update()
	{
		// While the game is paused no timers advance. The baseline below still moves, so the
		// paused time is never credited later.
		if (mCharactersInArena.Count != 0 && !PauseManager.Instance.IsGamePaused)
		{
			float aDeltaTime = BoltNetwork.serverTime - mLastServerTime;

			for(int i=0;i<mCharactersInArena.Count;i++)
			{
				mTempCharacter = mCharactersInArena[i];

				mCharacterToTime[mTempCharacter] += aDeltaTime;
				if(mCharacterToTime[mTempCharacter] >= POINTS_TRIGGER_TIME)
				{
					AudioController.Play(ESound.PointPop.ToString(), mCharactersInArena[i].transform.position);
					mTempScoring = mTempCharacter.Scoring as GladiatorScoring;
					mTempScoring.StandInGladiatorZone();
					// The timer resets to zero instead of carrying the overshoot into the next
					// interval.
					mCharacterToTime[mTempCharacter] = 0f;
				}
			}
		}

		mLastServerTime = BoltNetwork.serverTime;
	}
}
