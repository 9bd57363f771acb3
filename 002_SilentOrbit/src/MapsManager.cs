/*
 * Indexes the maps found on disk and answers queries about them. Awake publishes the instance, and
 * Start fills the map table from binary-serialized metadata files, rebuilding each preview texture
 * from stored bytes; lookups before Start has run find no table. Level maps are separate .kmap
 * files in the map data folder, checked by file name and deserialized as lists of saved objects on
 * request. Random map choice prefers unlocked maps whose mode differs from the current map's.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

[System.Serializable]
public class MapMetaData
{
    public int numberOfPlayers;
    public EGameModes gameMode;
    public string mapScene;
    public string mapName;
    public bool teamGame;
    /// <summary>
    /// Not serialized; rebuilt from rawTexture when the metadata is loaded.
    /// </summary>
    [System.NonSerialized] public Texture2D imageTexture;
    public byte[] rawTexture;

    /// <summary>
    /// True for every game mode except Permadeath.
    /// </summary>
    public bool RequiresBots { get { return gameMode != EGameModes.Permadeath; } }
}

public class MapsManager: MonoBehaviour
{
	private const string METADATA_FOLDER = @"/StreamingAssets/Data/MapMetadata";	
	private const string MAPS_FOLDER = @"/StreamingAssets/Data/MapData";
	private const string MAP_DATA_EXTENSION = ".mapdata";
	private const string MAP_EXTENSION = ".kmap";
	private const string META_EXTENSION = ".meta";
	
	public static MapsManager Instance{ get { return mInstance; } }
	
	private static MapsManager mInstance;
	
	/// <summary>
	/// Keyed by file name without extension, which is also written into each entry's mapScene.
	/// </summary>
	private Dictionary<string, MapMetaData> mMaps;
	
	void Awake()
	{
		mInstance = this;
	}
	
	void Start()
	{
		FetchMapsMetaData();
	}
	
	private void FetchMapsMetaData()
	{
		mMaps = new Dictionary<string, MapMetaData>();
		
		string metaPath = Application.dataPath + METADATA_FOLDER;
        string[] metadataFiles = Directory.GetFiles(metaPath);
        foreach (string metafile in metadataFiles)
        {
			// Only names containing .mapdata are read, and sidecar names containing .meta are
			// skipped, so Arena.mapdata is read but Arena.mapdata.meta is not.
			if (!metafile.Contains(MAP_DATA_EXTENSION) || metafile.Contains(META_EXTENSION))
			{
                continue;
			}

            try
            {
                // Desirialize the metadata
                MapMetaData mapMetaData = DeserializeMapMetadata(metafile);

                // Get map name
                int firstSlashPostion = metafile.LastIndexOfAny(new char[] { '/', '\\' });
                // Takes the text between the last slash and the extension: for
                // .../MapMetadata/Arena.mapdata the start is just past the slash and the length
                // runs up to the dot, giving Arena.
                string mapName = metafile.Substring(firstSlashPostion + 1, metafile.IndexOf(MAP_DATA_EXTENSION) - (firstSlashPostion + 1));
                // The deserialized mapScene is replaced by the file name, so the file name decides
                // this value.
                mapMetaData.mapScene = mapName;

                // Load screenshot
                mapMetaData.imageTexture = LoadMapImage(mapMetaData);

                // Add to dictionary
                mMaps.Add(mapName, mapMetaData);
            }
            catch (System.Exception ex)
            {
                // A bad file or a duplicate name (Dictionary.Add throws) is logged and skipped,
                // and the rest still load.
                Debug.LogError (ex.Message);
            }
        }
    }

	private MapMetaData DeserializeMapMetadata(string filePath)
	{
		MapMetaData aResult;

        using Stream stream = File.Open(filePath, FileMode.Open);
        var formatter = new BinaryFormatter();
        aResult = (MapMetaData)formatter.Deserialize(stream);
        stream.Close();

		return aResult;
	}

	private Texture2D LoadMapImage(MapMetaData aMap)
	{
		// The 4x4 size is a placeholder; LoadImage resizes the texture to the decoded image.
		Texture2D aResult = new Texture2D(4, 4);
		
        aResult.LoadImage(aMap.rawTexture);
		// A negative bias makes sampling pick sharper mip levels, and Apply(true) rebuilds the
		// mipmaps after the upload.
		aResult.mipMapBias = -3f;
		aResult.Apply(true);
	
		return aResult;
	}
	
	private bool MapExists(string aMapName, string[] aMaps)
	{
		char[] aCharArr = {'/', '\\'}; 
	    foreach (var aPath in aMaps)
		{
	        if (!aPath.Contains(MAP_EXTENSION) || aPath.Contains(META_EXTENSION))
			{
	            continue;
			}
	
	        int firstSlashPostion = aPath.LastIndexOfAny(aCharArr);
	        // Same name extraction as the metadata scan, with .kmap as the end marker; the first
	        // match returns true.
	        string mapName = aPath.Substring(firstSlashPostion + 1, aPath.IndexOf(MAP_EXTENSION) - (firstSlashPostion + 1));
			if (mapName == aMapName)
			{
				return true;
			}
		}
		return false;
	}
	
	public List<MapMetaData> GetMapsOfType(EGameModes aGameMode, int aMinNumberPlayer)
	{
		List<MapMetaData> aResult = new List<MapMetaData>();
		
		foreach (string aMapName in mMaps.Keys)
		{
			MapMetaData aMap = mMaps [aMapName];
			// numberOfPlayers acts as a minimum: a 4-player map matches a request for 2 but not
			// for 6.
			if(aMap.gameMode == aGameMode && aMap.numberOfPlayers >= aMinNumberPlayer)
			{
				aResult.Add(aMap);
			}
		}
		return aResult;
	}
	
	public MapMetaData GetRandomMap(bool aIsOnline)
	{
		List<MapMetaData> aMaps = GetAllUnlockedVersusMaps(aIsOnline);
		// Example: with unlocked Soccer, Soccer and Moba maps and a current Soccer map, only the
		// Moba map stays; with no current map, all stay.
		List<MapMetaData> aOtherModeMaps = aMaps.FindAll(m => DataManager.Instance.CurrentMap == null || m.gameMode != DataManager.Instance.CurrentMap.gameMode);
		// When every candidate shares the current mode, the full unlocked list is used instead.
		if (aOtherModeMaps.Count > 0)
		{
			aMaps = aOtherModeMaps;
		}

		int aMapsCount = aMaps.Count;
		
		// Integer Random.Range excludes its maximum, so the index runs from 0 to count minus one;
		// an empty list gives index 0 and the list access throws.
		int aIndex = Random.Range(0, aMapsCount);
		return aMaps[aIndex];
	}
	
	public List<MapMetaData> GetAllUnlockedVersusMaps(bool aIsOnline)
	{
		List<MapMetaData> aMaps = new List<MapMetaData>();
		foreach(KeyValuePair<string, MapMetaData> kv in this.mMaps)
		{
			if (DataManager.Instance.IsGameModeUnlocked(kv.Value.gameMode, aIsOnline))
			{
				aMaps.Add(kv.Value);
			}
		}
		return aMaps;
	}
		
	public MapMetaData GetMapByName(string aMapName)
	{
		foreach (string aKey in mMaps.Keys)
		{
			MapMetaData aMap = mMaps[aKey];
			if (aKey == aMapName)
	        {
	            return aMap;
	        }
	    }
	    // Returns null when no key matches.
	    return null;
	}

    public bool IsKmapFileExistForLevel(string aMapName)
    {
        // Lists the map data folder again on every call instead of caching it.
        var aPaths = Directory.GetFiles(Application.dataPath + MAPS_FOLDER);
		return MapExists(aMapName, aPaths);
    }
	
	/// <summary>
	/// Loads the map from file system
	/// </summary>
	/// <returns>The KMap content.</returns>
	/// <param name="aMapName">A map name.</param>
	public List<SavedObject> GetSavedMapContent(string aMapName)
	{
		// The path uses the same folder as MAPS_FOLDER; a missing file makes File.Open throw to
		// the caller.
		List<SavedObject> aSavedObjects = null;

        using Stream stream = File.Open(Application.dataPath + @"/StreamingAssets/Data/MapData/" + aMapName + MAP_EXTENSION, FileMode.Open);
        var formatter = new BinaryFormatter();
		aSavedObjects = (List<SavedObject>)formatter.Deserialize(stream);
        stream.Close();		
		
		return aSavedObjects;
	}
}
