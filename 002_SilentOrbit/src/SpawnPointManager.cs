/*
 * Gathers every SpawnPoint in the scene into a dictionary keyed by its id, and acts as the
 * singleton through which spawning code looks points up. When a character spawns, the free-for-all
 * or team handler tints its shield, colours its score display and attaches the scoring component
 * that matches the current map's game mode. ShuffleSpawnPoints redistributes positions and
 * rotations among the points and tells the other network peers of each new placement through a
 * Bolt event.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class SpawnPointManager : ChainsawBehaviour
{
    protected const string AI_CONTROLS_TYPE = "AI";
    private const string SPAWN_POINT_PREFIX = "spawnpoint_";
    private const string SHIELD_STR = "Shield";

    protected static SpawnPointManager mInstance;

    /// <summary>
    /// Keyed by SpawnPoint.mId and filled in Awake.
    /// </summary>
    protected Dictionary<int, SpawnPoint> mSpawnPoints;

    protected virtual void Awake()
    {
        mInstance = this;
        mSpawnPoints = new Dictionary<int, SpawnPoint>();
        SpawnPoint[] spawnpoints = FindObjectsOfType<SpawnPoint>();
        for (int i = 0; i < spawnpoints.Length; i++)
        {
            Vector3 pos = spawnpoints[i].transform.position;
            // Points are flattened onto the y = 0 plane before being stored.
            pos.y = 0;

            spawnpoints[i].transform.position = pos;
            Debug.Log("SPAWN POINT ID = " + spawnpoints[i].mId);

            // Two points sharing an id make Dictionary.Add throw here.
            mSpawnPoints.Add(spawnpoints[i].mId, spawnpoints[i]);
        }
    }

    public void ShuffleSpawnPoints() {
        // Poses are read in key order, then written to the points in shuffled key order, so the
        // same set of poses is redistributed. Example: keys 1, 2, 3 shuffled to 3, 1, 2 put point
        // 3 at point 1's old pose, point 1 at point 2's, and point 2 at point 3's.
        List<int> spawnKeys = new List<int>(mSpawnPoints.Keys);
        List<int> spawnKeysAlt = new List<int>(mSpawnPoints.Keys);
        List<Vector3> positions = new List<Vector3>();
        List<Quaternion> rotations = new List<Quaternion>();

        spawnKeysAlt.Shuffle();

        for (int i = 0; i < spawnKeys.Count; ++i) {
            positions.Add(mSpawnPoints[spawnKeys[i]].transform.position);
            rotations.Add(mSpawnPoints[spawnKeys[i]].transform.rotation);
        }

        for (int i = 0; i < spawnKeys.Count; ++i) {
            SpawnPoint pPoint = mSpawnPoints[spawnKeysAlt[i]];
            pPoint.transform.position = positions[i];
            pPoint.transform.rotation = rotations[i];

            // One event per point goes to every peer except this one, carrying the rotation as
            // Euler angles.
            ShuffleSpawnPositionNotification pEvent = ShuffleSpawnPositionNotification.Create(Bolt.GlobalTargets.Others);
            pEvent.newPosition = positions[i];
            pEvent.newRotation = rotations[i].eulerAngles;
            pEvent.spawnPointId = pPoint.mId;
            pEvent.Send();
        }
    }

    public void HandleFreeForAllSpawning(GameObject aCharacter, int aId, int aSkinId)
    {
        EGameModes aMode = DataManager.Instance.CurrentMap.gameMode;
        Debug.Log("SPAWN ID ATTEMPT = " + aId);
        Color aColor = ColorUtil.GetColorFromSkinId(aSkinId);

        // aId serves as both the spawn key and the HUD player id, and a missing id throws here.
        // Spawn sprites are numbered one above the skin, so skin 0 shows "spawnpoint_1".
        mSpawnPoints[aId].ChangeVisual(aSkinId + 1);
        GameObjectExtensions.GetChildByName(aCharacter, SHIELD_STR).GetComponent<tk2dSprite>().color = aColor;
        SetupHudForPlayer(aId, aSkinId, aColor);
        //Assign the scoring
        switch (aMode)
        {
            // Grail and KillThemAll share FFAGrailScoring; modes with no case here get no scoring
            // component.
            case EGameModes.Grail:
                aCharacter.AddComponent<FFAGrailScoring>();
                break;
            case EGameModes.LastManStanding:
                aCharacter.AddComponent<LastManStandingScoring>();
                break;
            case EGameModes.KillThemAll:
                aCharacter.AddComponent<FFAGrailScoring>();
                break;
            case EGameModes.Gladiator:
                aCharacter.AddComponent<GladiatorScoring>();
                break;
            case EGameModes.Permadeath:
                aCharacter.AddComponent<PermadeathScoring>();
                break;
            case EGameModes.SoulHunter:
                aCharacter.AddComponent<SoulHunterScoring>();
                break;
            case EGameModes.ArmsRace:
                aCharacter.AddComponent<ArmsRaceScoring>();
                break;
            case EGameModes.SerialKiller:
                aCharacter.AddComponent<SerialKillerScoring>();
                break;
        }
    }

    private void SetupHudForPlayer(int aPlayerId, int aSkinId, Color aColor)
    {
        if (ScoreUI.Instance != null)
        {
            ScoreUI.Instance.SetColorForPlayer(aPlayerId, aSkinId, aColor);
        }
    }

    public void HandleTeamSpawning(GameObject aCharacter, int aTeamId)
    {
        EGameModes aMode = DataManager.Instance.CurrentMap.gameMode;
        // The colour lookup receives the team id minus one, so team 1 reads colour index 0.
        Color aColor = ColorUtil.GetColorFromTeamId(aTeamId - 1);

        GameObjectExtensions.GetChildByName(aCharacter, SHIELD_STR).GetComponent<tk2dSprite>().color = aColor;
        // The HUD colour is keyed by team id here, and ScoreUI.Instance must already exist.
        ScoreUI.Instance.SetColorForPlayer(aTeamId, aCharacter.GetComponent<Character>().SkinId, aColor);
        //Assign the scoring
        switch (aMode)
        {
            // Team modes without a case here get no scoring component.
            case EGameModes.Grail:
                aCharacter.AddComponent<FFAGrailScoring>();
                break;
            case EGameModes.CaptureTheFlag:
                aCharacter.AddComponent<TeamFlagScoring>();
                break;
            case EGameModes.Soccer:
                aCharacter.AddComponent<SoccerScoring>();
                break;
            case EGameModes.TeamDeathmatch:
                aCharacter.AddComponent<TeamDeathmatchScoring>();
                break;
            case EGameModes.Domination:
                aCharacter.AddComponent<DominationScoring>();
                break;
			case EGameModes.Moba:
				aCharacter.AddComponent<MobaScoring>();
				break;
            case EGameModes.JailBreak:
                aCharacter.AddComponent<JailBreakScoring>();
                break;
        }
    }

    public int NbrSpawnPoints
    {
        get { return mSpawnPoints.Count; }
    }

    public Vector3 GetSpawnPosition(int aId)
    {
        // Unknown ids give the origin rather than throwing; GetSpawnTransform and GetSpawnPoint
        // return null instead.
        if (mSpawnPoints.ContainsKey(aId))
            return mSpawnPoints[aId].gameObject.transform.position;

        return new Vector3(0, 0, 0);
    }

    public Transform GetSpawnTransform(int aId)
    {
        if (mSpawnPoints.ContainsKey(aId))
            return mSpawnPoints[aId].transform;
        return null;
    }

    public SpawnPoint GetSpawnPoint(int aId)
    {
        if (mSpawnPoints.ContainsKey(aId))
            return mSpawnPoints[aId];
        return null;
    }

    public static SpawnPointManager Instance
    {
        get
        {
            return mInstance;
        }
    }

    public int NbrPlayers
    {
        // Counts spawn points, so it equals NbrSpawnPoints.
        get { return mSpawnPoints.Count; }
    }
}
