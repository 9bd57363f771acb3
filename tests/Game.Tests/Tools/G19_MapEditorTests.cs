#pragma warning disable SYSLIB0011
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using DopplerInteractive.TidyTileMapper;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Job G19: the map editor places tiles, the map is saved to its .kmap file, MapsManager lists and reads it, MapLoader builds it.
public class G19_MapEditorTests : IDisposable
{
	/// <summary>
	/// Each test instance gets its own folder, since the name holds a hyphen-free Guid, so parallel
	/// or repeated runs do not share map files.
	/// </summary>
	readonly string mData = Path.Combine(Path.GetTempPath(), "g19_" + Guid.NewGuid().ToString("N"));

	public G19_MapEditorTests()
	{
		// The metadata and map folders below are made inside this folder, and the variable points
		// the game's data path at it before Engine.Reset.
		Environment.SetEnvironmentVariable("UNITY_DATA_PATH", mData);
		Directory.CreateDirectory(MetaDir);
		Directory.CreateDirectory(MapDir);
		Engine.Reset();
		// Every layer is named after its ELayer member, so a lookup by name gives the same number
		// as the enum cast.
		foreach (ELayer l in Enum.GetValues(typeof(ELayer))) LayerMask.SetLayerName((int)l, l.ToString());
	}

	public void Dispose()
	{
		Engine.Reset();
		Environment.SetEnvironmentVariable("UNITY_DATA_PATH", null);
		// An IOException, such as a file still open, is ignored; any other exception fails the
		// test.
		try { Directory.Delete(mData, true); } catch (IOException) { }
	}

	string MetaDir { get { return Path.Combine(mData, "StreamingAssets/Data/MapMetadata"); } }
	string MapDir { get { return Path.Combine(mData, "StreamingAssets/Data/MapData"); } }

	/// <summary>
	/// The tile's own sprite lives on the look prefab in its block set. The saved path omits the
	/// "Maps/" prefix that the registered resource carries, so "Grass" is saved as "Tiles/Grass"
	/// and loaded from "Maps/Tiles/Grass".
	/// </summary>
	static OrientedBlock TilePrefab(string name, int spriteId)
	{
		var look = Engine.NewPrefab(name + "Look", typeof(tk2dSprite));
		look.GetComponent<tk2dSprite>().spriteId = spriteId;
		var tile = Engine.NewPrefab(name, typeof(BoxCollider), typeof(OrientedBlock), typeof(SaveableObject), typeof(BlockSaveData));
		tile.GetComponent<OrientedBlock>().Centre_Alone.blockSet = new[] { look };
		tile.GetComponent<SaveableObject>().ressourcePath = "Tiles/" + name;
		Engine.RegisterResource("Maps/Tiles/" + name, tile);
		return tile.GetComponent<OrientedBlock>();
	}

	// What the editor's save step writes (the game ships no saver): one SavedObject per SaveableObject, with the data its
	// IContainsAdditionalData parts add, and the map's metadata beside it.
	void SaveMap(string name, EGameModes mode)
	{
		var content = new List<SavedObject>();
		// Scans the scene's SaveableObjects, which includes the floor cells, the painted tiles and
		// the banner.
		foreach (SaveableObject s in Object.FindObjectsOfType<SaveableObject>())
		{
			// Rotation is kept as Euler angles, and each object gets a fresh dictionary for its
			// extra data.
			var saved = new SavedObject { position = new SerializedVector3(s.transform.position), rotation = new SerializedVector3(s.transform.eulerAngles), ressourcePath = s.ressourcePath, additionalData = new Dictionary<string, object>() };
			// Only a sprite on the object itself is recorded; tiles keep theirs on a child, so
			// here it is the banner's id 5 that is saved.
			if (s.GetComponent<tk2dSprite>() != null) saved.spriteId = s.GetComponent<tk2dSprite>().spriteId;
			// Each component implementing the interface adds its own entries, which the loader
			// reads back.
			foreach (IContainsAdditionalData a in s.gameObject.GetInterfaces<IContainsAdditionalData>()) a.AddAdditionalData(saved.additionalData);
			content.Add(saved);
		}
		// The whole list is serialized as one object; File.Create overwrites an earlier save of
		// the same name.
		using (var f = File.Create(Path.Combine(MapDir, name + ".kmap"))) new BinaryFormatter().Serialize(f, content);
		SaveMeta(name, mode);
	}

	void SaveMeta(string name, EGameModes mode)
	{
		// Four players is what GetMapsOfType later matches (4 finds the map, 5 does not); the
		// thumbnail is a PNG of a blank 2 × 2 texture.
		var meta = new MapMetaData { numberOfPlayers = 4, gameMode = mode, mapName = name, rawTexture = new Texture2D(2, 2).EncodeToPNG() };
		using (var f = File.Create(Path.Combine(MetaDir, name + ".mapdata"))) new BinaryFormatter().Serialize(f, meta);
	}

	/// <summary>
	/// Presses for one frame and releases on the next, so the editor sees a down and an up at the
	/// cell's screen point; button 0 is left and 1 is right.
	/// </summary>
	static void Click(Camera cam, Block cell, int button)
	{
		Engine.SetMousePosition(cam.WorldToScreenPoint(cell.transform.position));
		Engine.SetMouseButton(button, true);
		Engine.Frame();
		Engine.SetMouseButton(button, false);
		Engine.Frame();
	}

	[Fact]
	public void G19_EditorPlacesTilesAndTheSavedMapIsBuiltByMapLoader()
	{
		// The distinct sprite ids, 3 and 7, show which tile is selected and which one was painted.
		var grass = TilePrefab("Grass", 3);
		var rock = TilePrefab("Rock", 7);
		var cam = new GameObject("Camera", typeof(Camera)) { tag = "MainCamera" }.GetComponent<Camera>();
		// The camera sits over (47, 7), the centre of the x 45–49, y 5–9 grid built below.
		cam.transform.position = new Vector3(47, 7, -20);
		new GameObject("Cursor").AddComponent<KSCursor>();
		var floor = TilePrefab("Floor", 1);
		var mapObject = new GameObject("Map");
		// Builds 25 floor cells whose x and y fields match their positions.
		for (int x = 45; x <= 49; x++)
			for (int y = 5; y <= 9; y++)
			{
				var cell = (OrientedBlock)Object.Instantiate(floor, new Vector3(x, y, 0), Quaternion.identity);
				cell.transform.parent = mapObject.transform;
				cell.x = x; cell.y = y;
			}
		// Added only after every cell is parented under the map object.
		var map = mapObject.AddComponent<BlockMap>();
		var pad = new InControl.InputDevice("Pad");
		InControl.InputManager.AttachDevice(pad);
		new GameObject("InControl").AddComponent<InControlWrapper>();
		var placer = new GameObject("TilePlacer").AddComponent<EditorTilePlacer>();
		placer.selectableTiles = new List<Block> { grass, rock };
		placer.selectedTileOverlay = new GameObject("Overlay");
		placer.selectedTileShower = new GameObject("Shower").AddComponent<tk2dSprite>();
		// A second mode exists only so the check can show the manager turning it off.
		var otherMode = new GameObject("ObjectPlacer").AddComponent<AbstractPlacementMode>();
		new GameObject("Modes").AddComponent<PlacementModeManager>();
		var panel = new GameObject("Panel", typeof(BoxCollider)).AddComponent<MapEditorPanel>();
		panel.gameObject.layer = (int)ELayer.UI;
		// The panel's 6 × 4 box sits at x 38 with a target of x 36, the two positions checked
		// below.
		panel.GetComponent<BoxCollider>().size = new Vector3(6, 4, 1);
		panel.transform.position = new Vector3(38, 7, 0);
		panel.mFinalDestination = new Vector3(36, 7, 0);
		Engine.Frame();

		// The manager leaves only the tile placer on; it starts on cell (47, 7) showing the first tile.
		Assert.False(otherMode.gameObject.activeSelf);
		Assert.True(placer.gameObject.activeSelf && placer.selectedTileOverlay.activeSelf);
		Assert.Equal(3, placer.selectedTileShower.spriteId);
		Assert.Equal(new Vector3(47, 7, 0), placer.selectedTileOverlay.transform.position);

		// Left click paints the selected tile; the wheel picks the next one; right click clears a cell.
		Click(cam, map.GetBlockAt(46, 6), 0);
		Block painted = map.GetBlockAt(46, 6);
		Assert.Equal("Grass(Clone)", painted.name);
		Assert.Equal(3, painted.GetComponentInChildren<tk2dSprite>().spriteId);
		Assert.Equal(new Vector3(46, 6, 0), placer.selectedTileOverlay.transform.position);
		Engine.Run(0.3f);
		Engine.SetAxis("Mouse ScrollWheel", 1);
		Engine.Frame();
		Engine.SetAxis("Mouse ScrollWheel", 0);
		Assert.Equal(7, placer.selectedTileShower.spriteId);
		Click(cam, map.GetBlockAt(48, 8), 0);
		Assert.Equal("Rock(Clone)", map.GetBlockAt(48, 8).name);
		Click(cam, map.GetBlockAt(45, 5), 1);
		Assert.Null(map.GetBlockAt(45, 5));
		// The keys move the cursor one cell per step, along the grid's axes.
		Engine.SetKey(KeyCode.RightArrow, true);
		Engine.Run(0.05f);
		Engine.SetKey(KeyCode.RightArrow, false);
		// The right click left the cursor on (45, 5); one step right moves it to (46, 5).
		Assert.Equal(new Vector3(46, 5, 0), placer.selectedTileOverlay.transform.position);
		// A pad's A held paints the cell under the cursor; once let go, B held clears it.
		MenuScene.Press(pad, InControl.InputControlType.Action1);
		Assert.Equal("Rock(Clone)", map.GetBlockAt(46, 5).name);
		MenuScene.Press(pad, InControl.InputControlType.Action2);
		Assert.Null(map.GetBlockAt(46, 5));

		// The panel slides out while the mouse is over it and back when it leaves.
		Engine.SetMousePosition(cam.WorldToScreenPoint(panel.transform.position));
		Engine.Run(2f);
		Assert.True(Vector3.Distance(panel.transform.localPosition, new Vector3(36, 7, 0)) < 0.1f);
		Engine.SetMousePosition(cam.WorldToScreenPoint(new Vector3(47, 12, 0)));
		Engine.Run(2f);
		Assert.True(Vector3.Distance(panel.transform.localPosition, new Vector3(38, 7, 0)) < 0.1f);

		// A scaled decoration on the wall layer, then the map is saved and the editor scene left.
		var deco = Engine.NewPrefab("Banner", typeof(tk2dSprite), typeof(SaveableObject), typeof(BlockSaveScale));
		deco.GetComponent<SaveableObject>().ressourcePath = "Deco/Banner";
		deco.layer = (int)ELayer.IndestructibleWall;
		Engine.RegisterResource("Maps/Deco/Banner", deco);
		// Rotated 90° about z and scaled below, so the rebuilt copy proves that position,
		// rotation, sprite and scale are all saved.
		var banner = (GameObject)Object.Instantiate(deco, new Vector3(44, 6, 0), Quaternion.Euler(0, 0, 90));
		banner.GetComponent<tk2dSprite>().spriteId = 5;
		banner.GetComponent<tk2dSprite>().scale = new Vector3(2, 3, 1);
		SaveMap("Arena_01", EGameModes.TeamDeathmatch);
		// Loading "Empty" clears the editor's objects before anything is rebuilt.
		Engine.LoadLevelNow("Empty");
		Assert.Empty(Object.FindObjectsOfType<Block>());

		// The menus' path: the maps are listed, a .kmap exists, and the MapLoader scene builds it.
		var managers = new GameObject("Managers");
		managers.AddComponent<PlatformManager>();
		managers.AddComponent<DataManager>();
		managers.AddComponent<MapsManager>();
		// Kept across scene loads so the managers are still there when StartGame moves to the
		// MapLoader scene.
		Object.DontDestroyOnLoad(managers);
		Engine.RegisterScene("MapLoader", () => { new GameObject("MapLoader").AddComponent<MapLoader>(); new GameObject("Checker").AddComponent<CommonObjectsLoadedChecker>(); });
		foreach (var (id, type) in new[] { (BoltPrefabs.ClientPlayersData, typeof(ClientDataHandler)), (BoltPrefabs.MapData, typeof(MapData)) })
		{
			var prefab = Engine.NewPrefab(type.Name, typeof(BoltEntity), type);
			// The players-data and map-data entities must outlive the switch into the map scene.
			prefab.GetComponent<BoltEntity>().persistThroughSceneLoads = true;
			BoltNetwork.RegisterPrefab(id, prefab);
		}
		Engine.Frame();
		DataManager.Instance.CurrentMap = MapsManager.Instance.GetMapByName("Arena_01");
		DataManager.Instance.SetPlayers(new List<PlayingCharacterData>());
		Assert.True(MapsManager.Instance.IsKmapFileExistForLevel("Arena_01"));
		KSNetworkUtils.StartGame();
		Engine.Run(0.1f);

		var blocks = Object.FindObjectsOfType<OrientedBlock>();
		// The 25 floor cells minus the two cleared at (45, 5) and (46, 5) leave 23; painting
		// replaces a cell rather than adding one.
		Assert.Equal(23, blocks.Length);
		// Rebuilt blocks keep the prefab name without the "(Clone)" suffix seen in the editor.
		Assert.Equal("Grass", Array.Find(blocks, b => b.transform.position == new Vector3(46, 6, 0)).name);
		Assert.Equal("Rock", Array.Find(blocks, b => b.transform.position == new Vector3(48, 8, 0)).name);
		var built = GameObject.Find("Banner");
		Assert.Equal(new Vector3(44, 6, 0), built.transform.position);
		// The angle is compared to three decimal places.
		Assert.Equal(90f, built.transform.eulerAngles.z, 3);
		Assert.Equal(5, built.GetComponent<tk2dSprite>().spriteId);
		Assert.Equal(new Vector3(2, 3, 1), built.GetComponent<tk2dSprite>().scale);
		Assert.NotNull(GameObject.Find("StaticWallsRoot"));
		Assert.Equal(EGameStatus.LOCAL_IN_GAME, GameStatus.Current);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void G19_ADamagedMapFileIsSkippedAndReleasedAndAMissingKmapIsReported()
	{
		// An empty .kmap beside valid metadata checks that the map is still listed.
		SaveMeta("Arena_01", EGameModes.TeamDeathmatch);
		File.WriteAllText(Path.Combine(MapDir, "Arena_01.kmap"), "");
		SaveMeta("NoKmap_01", EGameModes.TeamDeathmatch);
		// These bytes are not a serialized MapMetaData, so this entry must be skipped.
		File.WriteAllBytes(Path.Combine(MetaDir, "Broken_01.mapdata"), new byte[] { 0, 1, 2, 3, 4, 5, 6, 7 });
		// A file ending in ".mapdata.meta" must not be read as a map; only two names are expected.
		File.WriteAllText(Path.Combine(MetaDir, "Arena_01.mapdata.meta"), "editor sidecar");
		var maps = new GameObject("Maps").AddComponent<MapsManager>();
		Engine.Frame();

		Assert.Null(maps.GetMapByName("Broken_01"));
		// The skipped file shows up as a logged error rather than an exception.
		Assert.Contains(Engine.Log, l => l.StartsWith("Error: "));
		var names = maps.GetMapsOfType(EGameModes.TeamDeathmatch, 4).ConvertAll(m => m.mapScene);
		// Ordinal sort because the test does not rely on the order in which the manager lists
		// maps.
		names.Sort(StringComparer.Ordinal);
		Assert.Equal(new[] { "Arena_01", "NoKmap_01" }, names);
		Assert.Empty(maps.GetMapsOfType(EGameModes.TeamDeathmatch, 5));
		// The menus start a map without a .kmap by loading its scene.
		Assert.True(maps.IsKmapFileExistForLevel("Arena_01"));
		Assert.False(maps.IsKmapFileExistForLevel("NoKmap_01"));

		// The damaged file is not left open: the editor saves it again and the next scene's manager lists it.
		SaveMeta("Broken_01", EGameModes.Domination);
		Object.Destroy(maps.gameObject);
		maps = new GameObject("Maps").AddComponent<MapsManager>();
		Engine.Frame();
		Assert.Equal(EGameModes.Domination, maps.GetMapByName("Broken_01").gameMode);
		Assert.Empty(Engine.Exceptions);
	}
}
