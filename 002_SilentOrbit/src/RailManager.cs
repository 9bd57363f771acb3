/*
 * Scene-wide factory for rails. ActivateRail instantiates and starts a fresh Rail prefab for each
 * shot, and DeactivateRail destroys it, so nothing is reused.
 */
using UnityEngine;

public class RailManager : ChainsawBehaviour {
	
	public GameObject mRailPrefab;
	
	private static RailManager mInstance;
	
	
	private void Awake(){
		mInstance = this;
	}
	
	public void ActivateRail( RailGun aRailgun, Vector3 aPosition, Quaternion aRotation){
		
		Rail lRail = (Instantiate (mRailPrefab, aPosition, Quaternion.identity) as GameObject).GetComponent<Rail>();
		lRail.Activate (aRailgun, aPosition, aRotation);
	}
	
	public void DeactivateRail( Rail aRail){
		GameObject.Destroy(aRail.gameObject);
	}
	
	public static RailManager Instance{
		get{
			return mInstance;
		}
	}
}
