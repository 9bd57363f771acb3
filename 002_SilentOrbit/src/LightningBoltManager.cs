/*
 * A scene singleton that spawns and removes lightning bolts as Bolt network entities. A bolt
 * starts a quarter of the wielder's right vector ahead at ground height, with the wielder entity
 * carried in a ProjectileToken. firstUpdate is set so other peers start the trail, and the bolt is
 * then launched. LightningBolt.Deactivate calls back here for removal.
 */
using UnityEngine;
 
public class LightningBoltManager : ChainsawBehaviour {
    
    public GameObject mLightningBoltPrefab;

    private static LightningBoltManager mInstance;

    void Awake() {
        // The most recent Awake wins, and Instance stays null until one has run.
        mInstance = this;
    }

    public LightningBolt ActivateLightningBolt(LightningStaff aStaff) {

        var aPosition = aStaff.Character.transform.position + (aStaff.Character.transform.right/4);
        ProjectileToken aToken = new ProjectileToken();
        aToken.weaponPlayer = aStaff.Character.entity;
        aPosition.y = 0;

        var aLaser = BoltNetwork.Instantiate(BoltPrefabs.LightningBolt, aToken, aPosition, aStaff.Character.transform.rotation);
        var aState = aLaser.GetState<ISyncedProjectileState>();
        aState.firstUpdate = true;

        LightningBolt aLightningBolt = aLaser.GetComponent<LightningBolt>();
        aLightningBolt.Activate(aStaff);

        return aLightningBolt;
    }

    public void DeactivateLightningBolt(LightningBolt aLightningBolt) {
		// A bolt whose entity is no longer attached is left alone rather than destroyed again.
		if(aLightningBolt.entity != null && aLightningBolt.entity.isAttached) {
        	BoltNetwork.Destroy(aLightningBolt.gameObject);
		}
    }

    public static LightningBoltManager Instance { get { return mInstance; } }
}
