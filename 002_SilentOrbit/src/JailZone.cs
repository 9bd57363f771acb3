/*
 * Defines a jail trigger volume owned by a team. A character of another team entering it is marked
 * jailed, and leaving clears the mark. The team id and the box's x and z size are written to and
 * read from the additional data, and the receiving side rebuilds the box collider size from them.
 */
using UnityEngine;
using System.Collections.Generic;

public class JailZone : ChainsawBehaviour, IContainsAdditionalData
{
	private const string JAILZONE_TEAM_ID = "JailZoneTeamId";
	private const string JAILZONE_SCALE_X = "JailZoneScaleX";
	private const string JAILZONE_SCALE_Z = "JailZoneScaleZ";

	public int mTeamId;

	private Character mTempCharacter;

	//------------------------------//
	//---- Unity Method    --------//
	//------------------------------//

	void OnTriggerEnter(Collider aCollider)
	{
		mTempCharacter = aCollider.GetComponent<Character>();
		// A character is jailed when it enters a zone belonging to the other team; other colliders
		// (a sword, a bot's front trigger) are let through.
		if(mTempCharacter != null && !mTempCharacter.IsJailed && mTempCharacter.TeamId != mTeamId) {
			mTempCharacter.IsJailed = true;
		}
	}

	void OnTriggerExit(Collider aCollider)
	{
		mTempCharacter = aCollider.GetComponent<Character>();
		// Exit clears the flag for any opposing character, with no check on its current state.
		if(mTempCharacter != null && mTempCharacter.TeamId != mTeamId) {
			mTempCharacter.IsJailed = false;
		}
	}
		
	//------------------------------//
	//---- Bolt Additional Data ----//
	//------------------------------//

	public void AddAdditionalData(Dictionary<string, object> aData)
	{
		aData.Add(JAILZONE_TEAM_ID, mTeamId);
		// The cast assumes the collider is a BoxCollider. Only x and z are sent.
		aData.Add(JAILZONE_SCALE_X, (collider as BoxCollider).size.x);
		aData.Add(JAILZONE_SCALE_Z, (collider as BoxCollider).size.z);
	}

	public void FillWithAdditionalData(Dictionary<string, object> aData)
	{
		mTeamId = (int)aData[JAILZONE_TEAM_ID];

		float newScaleX = (float)aData[JAILZONE_SCALE_X];
		float newScaleZ = (float)aData[JAILZONE_SCALE_Z];

		(collider as BoxCollider).size = new Vector3(newScaleX, transform.localScale.y, newScaleZ);
	}
}
