/*
 * Saves its id under the PermaSpawnId key in a shared data dictionary and reads it back as an int
 * when filled from one.
 */
using UnityEngine;
using System.Collections.Generic;

public class PermaEnemySpawn : ChainsawBehaviour, IContainsAdditionalData {
    private const string PERMA_SPAWN_ID = "PermaSpawnId";

    public int id = 0;

    public void AddAdditionalData(Dictionary<string, object> aData) {
        aData.Add(PERMA_SPAWN_ID, id);
    }

    public void FillWithAdditionalData(Dictionary<string, object> aData) {
        id = (int)aData[PERMA_SPAWN_ID];
    }
}
