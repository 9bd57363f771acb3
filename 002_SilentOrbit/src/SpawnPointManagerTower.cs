/*
 * Indexes every SpawnPoint in the scene by mId; two points that share an id make Dictionary.Add
 * throw.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnPointManagerTower : SpawnPointManager
{
	protected override void Awake ()
	{
		mInstance = this;
		mSpawnPoints = new Dictionary<int, SpawnPoint>();
		
		SpawnPoint[] spawnPoints = UnityEngine.Object.FindObjectsOfType<SpawnPoint>();
		
		for(int i = 0; i < spawnPoints.Length; i++)
		{
			mSpawnPoints.Add(spawnPoints[i].mId, spawnPoints[i]);
		}
	}
}
