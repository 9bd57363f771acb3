/*
 * Spawns and removes soul entities on the server only. ActivateSoul creates one at the killed
 * character's position, puts the owner in its creation token and sets its initial state, and
 * SoulKilled destroys it.
 */
using UnityEngine;

public class SoulManager : ChainsawSingleton<SoulManager> {
    private static SoulManager mInstance;

    public GameObject mSoulPrefab;

    public void ActivateSoul(Character aOwner, Character aCharacterKilled) {
		if (!BoltNetwork.isServer) {
			return;
		}
		
        SoulCreateProtocolToken lSoulToken = new SoulCreateProtocolToken();
		lSoulToken.owner = aOwner;

		var lEntity = BoltNetwork.Instantiate (BoltPrefabs.Soul, lSoulToken, aCharacterKilled.transform.position, Quaternion.identity);
		var lState = lEntity.GetState<ISoulState>();
		lState.ownerId = aOwner.Id;
		lState.dead = false;
		lState.captured = false;
    }

	public void SoulKilled(Soul aSoul) {
		if (BoltNetwork.isServer) {
			BoltNetwork.Destroy(aSoul.entity.gameObject);
		}
	}
}
