/*
 * Global Bolt listener that runs after a scene finishes loading locally. It copies the AI
 * difficulty and the map from the scene's MapData state into DataManager, then calls OnJoinedRoom
 * on the scene's MapLoader.
 */
using UnityEngine;
using Bolt;

[BoltGlobalBehaviour]
public class PersistentGlobalCallbacks : GlobalEventListener {
    private static PersistentGlobalCallbacks mInstance;
    public static PersistentGlobalCallbacks Instance
    {
        get { return mInstance; }
    }
    
    void Awake()
    {
        mInstance = this;
    }

    public override void SceneLoadLocalDone(string map)
    {
        base.SceneLoadLocalDone(map);

        MapLoader mapLoader = FindObjectOfType<MapLoader>();
        MapData mapData = FindObjectOfType<MapData>();

        // Each step runs only if its object was found, and map data is applied before
        // OnJoinedRoom.
        if (mapData != null)
        {
            IMapData state = mapData.state;

            DataManager.Instance.AIDifficulty = (EAiDifficulty)state.aiDifficulty;
            DataManager.Instance.CurrentMap = MapsManager.Instance.GetMapByName(state.mapName);
        }

        if (mapLoader != null)
        {
            mapLoader.OnJoinedRoom();
        }
    }
}
