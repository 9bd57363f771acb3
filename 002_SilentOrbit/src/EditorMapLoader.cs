/*
 * When a room is joined, sets up a single-player game on the map named in PlayerPrefs and loads
 * that map's scene.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// THIS CLASS LOADS THE CURRENTLY EDITED MAP WHEN PLAYING FROM THE EDITOR
/// </summary>
public class EditorMapLoader : MonoBehaviour
{
	public EditorMapLoader()
	{
	}

    // Use this for initialization
    void Start()
    {
    }

    public void OnJoinedRoom() {
        // The same string selects the map data and, below, the scene, so the map and scene names
        // must match.
        string mapName = PlayerPrefs.GetString("SceneToLoad");

        DataManager.Instance.CurrentMap = MapsManager.Instance.GetMapByName(mapName);

        List< PlayingCharacterData > playersData = new List< PlayingCharacterData >();

        PlayingCharacterData playerData = new PlayingCharacterData();
        // Needs at least one connected input device; with none, indexing Devices[0] fails.
        playerData.controlData = new GamepadData(InControl.InputManager.Devices[0]);
        playerData.controlType = "GamepadControls";		
        // One gamepad player on team 1 with character type 1; AI difficulty is fixed to Medium.
        playerData.teamId = 1;
        playerData.characterType = 1;
        playersData.Add(playerData);

        DataManager.Instance.SetPlayers(playersData);

        DataManager.Instance.AIDifficulty = EAiDifficulty.Medium;

        Application.LoadLevel(mapName);
    }
}
