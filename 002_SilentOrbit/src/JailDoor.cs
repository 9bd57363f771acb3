/*
 * Implements a two-leaf jail door. Its closed pose is the leaves' world positions at Start. Open
 * slides the leaves 1.4 units apart along the door's forward axis over 0.5 s, and Close slides
 * them back, with both calls ignored when already in that state. The team id travels in the
 * additional data dictionary so a receiving copy takes the same team.
 */
using UnityEngine;
using System.Collections.Generic;

public class JailDoor : ChainsawBehaviour, IContainsAdditionalData
{
	private const string JAILDOOR_TEAM_ID = "JailDoorTeamId";

	/// <summary>
	/// Team id that JailDoorButton matches to find the doors it controls.
	/// </summary>
	public int mTeamId;

	private GameObject mDoorPart1;
	private GameObject mDoorPart2;

	private Vector3 mStartPositionPart1;
	private Vector3 mStartPositionPart2;

	private bool mIsOpened;
	private bool mIsInit;
	//-----------------------------//
	//---- Unity Methods   --------//
	//------------------------------//

	private void Start()	
	{
		mDoorPart1 = gameObject.GetChildByName ("DoorPart1");
		mDoorPart2 = gameObject.GetChildByName ("DoorPart2");

		// Captured once at Start, so both tweens are relative to the closed pose and never drift.
		mStartPositionPart1 = mDoorPart1.transform.position;
		mStartPositionPart2 = mDoorPart2.transform.position;
	}

	//-----------------------------//
	//---- Door Methods   --------//
	//------------------------------//

	public void Open()
	{
		// The guard stops repeated calls from restarting the tween or replaying the sound.
		if(!mIsOpened)
		{
			AudioController.Play(ESound.DoorOpen.ToString(), transform);
			mIsOpened = true;
			// The two leaves move in opposite directions along forward, one each way, by 1.4
			// units.
			iTween.MoveTo(mDoorPart1, mStartPositionPart1 - 1.4f * transform.forward, 0.5f);
			iTween.MoveTo(mDoorPart2, mStartPositionPart2 + 1.4f * transform.forward, 0.5f);
		}
	}

	public void Close()
	{
		if(mIsOpened)
		{
			AudioController.Play(ESound.DoorClose.ToString(), transform);
			mIsOpened = false;
			iTween.MoveTo(mDoorPart1, mStartPositionPart1, 0.5f);
			iTween.MoveTo(mDoorPart2, mStartPositionPart2, 0.5f);
		}
	}
		
	//------------------------------//
	//---- Bolt Additional Data ----//
	//------------------------------//

	public void AddAdditionalData(Dictionary<string, object> aData)
	{
		aData.Add(JAILDOOR_TEAM_ID, mTeamId);
	}

	public void FillWithAdditionalData(Dictionary<string, object> aData)
	{
		// Throws if the key is missing or the stored value is not a boxed int.
		mTeamId = (int)aData[JAILDOOR_TEAM_ID];
	}

	//------------------------------//
	//---- Properties    --------//
	//------------------------------//

	public bool IsOpened {
		get{ return mIsOpened; }
	}

}
