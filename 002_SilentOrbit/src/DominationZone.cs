/*
 * Runs a neutral domination point that a team holds by walking into it and that scores for its
 * holder over server time. Only the server detects entries in OnTriggerEnter and sends a capture
 * notification to every peer. Each peer then calls OnDominationPointCaptured, which saves the
 * previous holder's tally, switches the visuals to the new team and credits points for the time
 * the notification spent in transit. After that, Update credits the holder once per
 * TRIGGERING_TIME of server time until the game finishes.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Neutral domination point for PVP mode
/// </summary>
public class DominationZone : Bolt.EntityBehaviour<IEmptyState>
{
	/// <summary>
	/// Seconds of server time between two scoring ticks for the holder.
	/// </summary>
	private const float TRIGGERING_TIME = 0.5f;

	public Color blueWavesColor;
	public Color redWavesColor;

    // VFX
    ParticleSystem mWavesFx;

    // Score
    private Dictionary<Character, int> mPointsToCharacter;

	// Zone activated visual
	private GameObject mVisualInactive;
	private GameObject mVisualTeam1;
	private GameObject mVisualTeam2;

	// Timer gameplay
	private float mAddPointsTimer = 0f;
	private int mTeamId;

	// Delta time server
	private float mLastServerTime = 0f;

	// Last character on the zone
	private Character mLastCharacterInZone;
	private Character mTempCharacterInZone;

	//---------------------------//
	//---Unity Methods  ---------//
	//---------------------------//

    void Awake()
    {
		// Tally per character for this zone. GetScoreForPlayer reads it and each capture
		// overwrites the previous holder's entry.
		mPointsToCharacter = new Dictionary<Character, int>();

        mWavesFx = gameObject.GetChildByName("Waves").GetComponent<ParticleSystem>();
		mVisualInactive = gameObject.GetChildByName("VisualInactive");
		mVisualTeam1 = gameObject.GetChildByName("VisualTeam1");
		mVisualTeam2 = gameObject.GetChildByName("VisualTeam2");

		mVisualTeam1.SetActive(false);
		mVisualTeam2.SetActive(false);

        mWavesFx.Stop();

		// Baseline for the first server-time delta measured in Update.
		mLastServerTime = BoltNetwork.serverTime;
    }

    void OnTriggerEnter(Collider aCollider)
    {
		// Only the server decides captures. Clients learn of them only through the notification
		// sent below.
		if(!BoltNetwork.isServer)
			return;

		mTempCharacterInZone = aCollider.GetComponent<Character>();
		// A knight's sword or any other non-character collider takes nothing.
		if(mTempCharacterInZone == null)
			return;

		// True when the zone has no holder yet or its holder is on another team, so a teammate
		// walking in changes nothing.
		bool newCapturer = mLastCharacterInZone == null || !mLastCharacterInZone.TeamId.Equals(mTempCharacterInZone.TeamId);

		// Only living non-ninja characters from another team can capture the zone
		if(mTempCharacterInZone is Ninja
		|| !mTempCharacterInZone.IsAlive 
			|| !newCapturer)
				return;

		DominationZoneCapturedNotification evnt = DominationZoneCapturedNotification.Create(Bolt.GlobalTargets.Everyone);
		evnt.character = mTempCharacterInZone.entity;
		evnt.zone = this.entity;
		evnt.captureTime = BoltNetwork.serverTime;

		// The server's tally for the outgoing holder travels with the event, so every peer can
		// overwrite its own count with the same value. It is 0 when there was no holder.
		evnt.lastCharacterTotalScore = GetScoreForPlayer (mLastCharacterInZone);
		evnt.Send();
	}

	public void OnDominationPointCaptured(Character aCapturer, float aCaptureTime, int aLastCharTotalScore)
	{
		mVisualInactive.SetActive(false);


		// Remove point from last owner
		if(mLastCharacterInZone != null) {
			// This must happen before mLastCharacterInZone is reassigned below, or the new
			// capturer would receive the old holder's score.
			mPointsToCharacter[mLastCharacterInZone] = aLastCharTotalScore;
			(mLastCharacterInZone.Scoring as DominationScoring).ForceZoneRecounting();
		}

		// Assign last owner
		mLastCharacterInZone = aCapturer;
		mTeamId = mLastCharacterInZone.TeamId;

		// This team zone
		if(mTeamId == 1) {
			// Team ids other than 1 and 2 still become the holder, but the visuals stay unchanged.
			ActivateZoneForColor(blueWavesColor, aLastCharTotalScore);
		} else if(mTeamId == 2) {
			ActivateZoneForColor(redWavesColor, aLastCharTotalScore);
		}

		// This has to run after the holder is assigned, because ComputeServerOffset scores for
		// mLastCharacterInZone.
		ComputeServerOffset(aCaptureTime);
	}

	private void ComputeServerOffset(float aCaptureTime)
	{
		float timeOffset = BoltNetwork.serverTime - aCaptureTime;
		// Example: if the capture was 1.2 s ago, floor(1.2 / 0.5) = 2 points are added at once and
		// the timer restarts at 0.2.
		float totalPointFromOffset = Mathf.FloorToInt (timeOffset / TRIGGERING_TIME);

		DominationScoring scoring = mLastCharacterInZone.Scoring as DominationScoring;
		for(int i = 0; i < totalPointFromOffset; i++) {
			scoring.AddPointsForDomination (this);
		}

		if(timeOffset > 0f) {
			mAddPointsTimer = Mathf.Repeat (timeOffset, TRIGGERING_TIME);
		} else {
			// A capture time later than the local server time gives a negative offset. The timer
			// then starts below zero, which delays the first tick.
			mAddPointsTimer = timeOffset;
		}
			
	}

	private void ActivateZoneForColor(Color wavesColor, int aLastCharTotalScore)
	{
        mWavesFx.Stop();
        mWavesFx.startColor = wavesColor;
        // Pre-simulating one second lets the recoloured waves appear already spread out instead of
        // growing from nothing.
        mWavesFx.Simulate(1f);
        mWavesFx.Play();

		mVisualTeam1.SetActive(wavesColor == blueWavesColor);
		mVisualTeam2.SetActive(wavesColor == redWavesColor);

		AudioController.Play(ESound.DominationZone.ToString(), transform);
	}

    void Update()
    {
		// The delta is measured in network server time, so every peer ticks at the same pace
		// whatever its frame rate.
		float aDeltaTime = BoltNetwork.serverTime - mLastServerTime;

		if(mLastCharacterInZone != null && !LevelManager.Instance.GameFinished)
		{
			mAddPointsTimer += aDeltaTime;
			if(mAddPointsTimer >= TRIGGERING_TIME) {
				// The timer resets to zero instead of subtracting 0.5, so any overshoot past the
				// interval is dropped.
				mAddPointsTimer = 0f;

				if(!mPointsToCharacter.ContainsKey(mLastCharacterInZone)) {
					mPointsToCharacter.Add(mLastCharacterInZone, 0);
				}

				mPointsToCharacter[mLastCharacterInZone] += 3;

				(mLastCharacterInZone.Scoring as DominationScoring).AddPointsForDomination (this);
			}
		}

		// The baseline advances every frame, even while there is no holder, so the first delta
		// after a capture covers a single frame.
		mLastServerTime = BoltNetwork.serverTime;
	}

	//------------------------------//
	//---Zone Getters & Setters ---//
	//------------------------------//

	public int TeamId {
		get{ return mTeamId; }
	}

	public int GetScoreForPlayer(Character aPlayer)
	{
		// A null player, or one who never held the zone, counts as 0.
		if(aPlayer == null || !mPointsToCharacter.ContainsKey(aPlayer))
			return 0;

		return mPointsToCharacter[aPlayer];
	}

}
