/*
 * Serves as a singleton that tracks jail zones and door buttons per team, detects a jailbreak
 * round loss and hands out jail respawn points. In Start it sorts every JailZone and
 * JailDoorButton by team id, with 1 as blue and anything else as red. On the server, each physics
 * tick counts living jailed characters per team; once a whole team has stayed jailed for mWinTime,
 * the other team wins. A draw results if both are fully jailed, and the round-finished
 * notification is then sent once until Reset.
 */
using UnityEngine;
using System.Collections.Generic;

public class JailZoneManager : ChainsawBehaviour
{
	/// <summary>
	/// Set in Awake, so the last JailZoneManager to wake becomes the instance.
	/// </summary>
	private static JailZoneManager mInstance;

	private List<JailZone> mBlueJailZones;
	private List<JailZone> mRedJailZones;

	private List<Character> mTempsCharacters;

	private JailDoorButton mBlueDoorButton;
	private JailDoorButton mRedDoorButton;

	private int mNextBlueJailZoneId = 0;
	private int mNextRedJailZoneId = 0;

	private int mRedSpawnSide = 1;
	private int mBlueSpawnSide = 1;

	private float mRedTimer = 0f;
	private float mBlueTimer = 0f;

	private bool mIsRedTeamInJail = false;
	private bool mIsBlueTeamInJail = false;

	/// <summary>
	/// Seconds a team must stay fully jailed before the round ends.
	/// </summary>
	private float mWinTime = 1f;
	private bool mIsGameOver = false;

	//------------------------------//
	//---- Unity  Methods  -----------//
	//------------------------------//

	void Awake()
	{
		mInstance = this;

		mBlueJailZones = new List<JailZone>();
		mRedJailZones = new List<JailZone>();
	}

	void Start()
	{
		JailZone[] zones = FindObjectsOfType (typeof(JailZone)) as JailZone[];
		for(int i=0;i<zones.Length;i++)
		{
			if(zones[i].mTeamId == 1)
				mBlueJailZones.Add(zones[i]);
			else
				mRedJailZones.Add(zones[i]);
		}

		JailDoorButton[] buttons = FindObjectsOfType (typeof(JailDoorButton)) as JailDoorButton[];
		for(int i=0;i<buttons.Length;i++)
		{
			// One button per team is expected. A later one of the same team replaces an earlier
			// one.
			if(buttons[i].mTeamId == 1) {
				mBlueDoorButton = buttons[i];
			} else {
				mRedDoorButton = buttons[i];
			}
		}
	}

	public void Reset()
	{
		mIsGameOver = false;
	}
		
	//-------------------------------//
	//---- Detection Loss Logic -----//
	//-------------------------------//

	void FixedUpdate()
	{
		// Check only on server
		if(mIsGameOver || !BoltNetwork.isServer || !LevelManager.Instance.GameStarted)
			return;

		mIsRedTeamInJail = false;
		mIsBlueTeamInJail = false;

		int blueTeamJailed = 0;
		int redTeamJailed = 0;

		mTempsCharacters = CharacterManager.Instance.CharactersWithoutNinjas;
		for(int i=0;i<mTempsCharacters.Count;i++)
		{
			if(mTempsCharacters[i].IsAlive && mTempsCharacters[i].IsJailed) {
				if(mTempsCharacters[i].TeamId == 1) {
					blueTeamJailed++;
				} else {
					redTeamJailed++;
				}
			}
		}

		int winningTeam = 0;

		// A team counts as fully jailed when its jailed count equals its player count. Example:
		// with 3 blue players all jailed, 1 s of fixed steps gives red the win. A team with no
		// players also matches, since 0 equals 0.
		if(blueTeamJailed == CharacterManager.Instance.GetNbrPlayerInTeam(1))
		{
			mIsBlueTeamInJail = true;
			mBlueTimer += Time.fixedDeltaTime;
			if(mBlueTimer >= mWinTime) {
				winningTeam = 2;
			}
		}
		else
		{
			mBlueTimer = 0f;
		}

		if(redTeamJailed == CharacterManager.Instance.GetNbrPlayerInTeam(2))
		{
			mIsRedTeamInJail = true;
			mRedTimer += Time.fixedDeltaTime;
			if(mRedTimer >= mWinTime) {
				winningTeam = 1;
			}
		}
		else
		{
			mRedTimer = 0f;
		}

		if(winningTeam > 0)
		{
			mIsGameOver = true;
			// A winner exists only after some timer passes mWinTime. If both teams are fully
			// jailed at that moment, the result becomes 0, a draw.
			if(mIsBlueTeamInJail && mIsRedTeamInJail) {
				winningTeam = 0;
			}
		}

		if(mIsGameOver && BoltNetwork.isServer)
		{
			JailBreakRoundFinishedNotification evnt = JailBreakRoundFinishedNotification.Create(Bolt.GlobalTargets.Everyone);	
			evnt.winningTeam = winningTeam;

			// The winning team's last killer is attached. In a draw no killer is set.
			JailBreakLevelObjective objective = LevelManager.Instance.Objective as JailBreakLevelObjective;
			if(winningTeam == 1) {
				evnt.lastKiller = objective.LastKillerBlue.entity;
			} else if(winningTeam == 2) {
				evnt.lastKiller = objective.LastKillerRed.entity;
			}
			evnt.Send();
		}
	}

	//------------------------------//
	//---- Check Conds for logic ---//
	//------------------------------//

	public bool IsSomeoneFromMyTeamInJail(int aSelfTeam)
	{
		mTempsCharacters = CharacterManager.Instance.GetFriendliesAlive(aSelfTeam);
		for(int i=0;i<mTempsCharacters.Count;i++)
		{
			if(mTempsCharacters[i].IsJailed)
				return true;
		}
		return false;
	}

	/// <summary>
	/// A team's respawn point is taken from the opposing team's jail zones in turn. The index is
	/// advanced before use, so with 3 zones the sequence runs 1, 2, 0, 1 and so on. An empty list
	/// makes the index lookup throw.
	/// </summary>
	public Vector3 GetJailZoneRespawnPosition(int aSelfTeamId)
	{
		Vector3 spawnOffset = new Vector3(0f, 0f, 0.5f); // Depth

		if(aSelfTeamId == 1)
		{
			// The 0.5 z-offset alternates sign on each call for the same team, so successive
			// respawns land on either side of the zone's centre.
			spawnOffset *= (float)mBlueSpawnSide;
			mBlueSpawnSide *= -1;

			mNextRedJailZoneId++;
			if(mNextRedJailZoneId >= mRedJailZones.Count){
				mNextRedJailZoneId = 0;
			}

			return mRedJailZones[mNextRedJailZoneId].transform.position + spawnOffset;
		}
		else
		{
			spawnOffset *= (float)mRedSpawnSide;
			mRedSpawnSide *= -1;

			mNextBlueJailZoneId++;
			if(mNextBlueJailZoneId >= mBlueJailZones.Count){
				mNextBlueJailZoneId = 0;
			}

			return mBlueJailZones[mNextBlueJailZoneId].transform.position + spawnOffset;
		}
	}

	//------------------------------//
	//---- Holder    ---------------//
	//------------------------------//

	public JailDoorButton BlueDoorButton {
		get { return mBlueDoorButton; }
	}

	public JailDoorButton RedDoorButton {
		get { return mRedDoorButton; }
	}

	//------------------------------//
	//---- Getter/Setter ---------------//
	//------------------------------//

	public static JailZoneManager Instance{
		get{ return mInstance; }
	}
}
