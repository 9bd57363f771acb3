/*
 * Builds the current map once the room is joined. It fetches the saved objects of the map's scene,
 * sets rich presence and game status, starts a platform session, and then instantiates each
 * object. Prefabs with a BoltEntity are spawned through Bolt only on the server; the rest are
 * instantiated locally. Saved extra data is handed to each IContainsAdditionalData component, and
 * indestructible walls are statically batched under one root. The common objects scene is loaded
 * additively last.
 */
using UnityEngine;
using I2.Loc;
using System.Collections.Generic;

public class MapLoader : ChainsawBehaviour {

	const string MAPS_PREFIX = @"Maps/";
	const string CLONE_STR = @"(Clone)";
	const string COMMON_OBJECTS_SCENE = @"CommonObjectsScene";

	#region Callbacks
	public void OnJoinedRoom () {
		MapMetaData lCurrentMetaData = DataManager.Instance.CurrentMap;
		List<SavedObject> lMapContent = MapsManager.Instance.GetSavedMapContent( lCurrentMetaData.mapScene );
		
		SetRichPresence();
		PlatformManager.Core.StartSession();

		LoadMapContent( lMapContent );
	}

	void SetRichPresence () {
		// Online takes priority over a challenge; anything else counts as a local game.
		if( DataManager.Instance.IsOnline ) {
			PlatformManager.RichPresence.SetRichPresence( ERichPresenceIDs.OnlineGame );
			GameStatus.SetGameStatus(EGameStatus.ONLINE_IN_GAME);
		} else if (DataManager.Instance.IsMapChallenge) {
			PlatformManager.RichPresence.SetRichPresence( ERichPresenceIDs.Challenge );
			GameStatus.SetGameStatus(EGameStatus.IN_CHALLENGE);
		} else {
			PlatformManager.RichPresence.SetRichPresence( ERichPresenceIDs.LocalGame );
			GameStatus.SetGameStatus(EGameStatus.LOCAL_IN_GAME);
		}
	}
	
	void LoadMapContent (List<SavedObject> aMapContent) {
		List<GameObject> lStaticWalls = new List<GameObject>();

		// Prefabs are cached by path, failed loads included, so a repeated path is loaded only
		// once but still logs an error for each object.
		Dictionary<string, GameObject> lPrefabsByName = new Dictionary<string, GameObject>();
		for( int i = 0; i < aMapContent.Count; i++ ) {
			SavedObject lSaved = aMapContent[i];
			// The saved path is relative to the Maps folder, so "X" loads from "Maps/X".
			string lRessourcePath = MAPS_PREFIX + lSaved.ressourcePath;

			GameObject lToInstantiate;
			if( !lPrefabsByName.TryGetValue( lRessourcePath, out lToInstantiate) ) {
				lToInstantiate = Resources.Load<GameObject>( lRessourcePath );
				lPrefabsByName.Add( lRessourcePath, lToInstantiate );
			}

			if( lToInstantiate == null ) {
				Debug.LogError( "Null prefab for ressource : " + lRessourcePath );
				continue;
			}

			GameObject lInstance = null;
			if( lToInstantiate.HasComponent<BoltEntity>() ) {
				// Clients skip networked prefabs entirely and leave lInstance null.
				if (BoltNetwork.isServer) {
					lInstance = BoltNetwork.Instantiate( lToInstantiate, lSaved.position.ToVector(), Quaternion.Euler( lSaved.rotation.ToVector() ) ) as GameObject;
					SetupAdditionalData( lInstance, lSaved );
				}
			} else {
				lInstance = Instantiate( lToInstantiate, lSaved.position.ToVector(), Quaternion.Euler( lSaved.rotation.ToVector() ) ) as GameObject;
				// Cuts the name from "(Clone)" onward, so "Crate(Clone)" becomes "Crate" and
				// matches the prefab name SaveableObject reports.
				lInstance.name = lInstance.name.Remove( lInstance.name.IndexOf( CLONE_STR ) );
				
				SetupAdditionalData( lInstance, lSaved );
				// A saved spriteId of -1 keeps the prefab's sprite, matching the SavedObject
				// default.
				if (lSaved.spriteId != -1 && lInstance.HasComponent<tk2dSprite>()) {
					lInstance.GetComponent<tk2dSprite>().spriteId = lSaved.spriteId;
				}

				if( IsObjectStaticWall( lInstance ) ) {
					lStaticWalls.Add( lInstance );
				}
			}
		}

		GameObject lWallRoot = new GameObject( "StaticWallsRoot" );
		// Walls gathered above are combined for static batching under one new root.
		StaticBatchingUtility.Combine( lStaticWalls.ToArray(), lWallRoot );

		// Loaded only after every map object has been created.
		Application.LoadLevelAdditive( COMMON_OBJECTS_SCENE );

	}

	bool IsObjectStaticWall (GameObject aGo) {
		// Compares against the layer named after the IndestructibleWall enum value.
		return aGo.layer == LayerMask.NameToLayer( ELayer.IndestructibleWall.ToString() );
	}

	void SetupAdditionalData (GameObject aInstance, SavedObject aSaved) {
		List<IContainsAdditionalData> lInterface = aInstance.GetInterfaces<IContainsAdditionalData>();

		foreach( IContainsAdditionalData lAdditionalData in lInterface ) {
			lAdditionalData.FillWithAdditionalData( aSaved.additionalData );
		}
	}

	#endregion
}
