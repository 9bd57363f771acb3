/*
 * Implements a pressure button that opens a team's jail doors. On the server, each physics tick
 * checks whether any living opponent stands within sqrt(1.5), about 1.22 units, on the horizontal
 * plane, and writes the result to the replicated isPushed. On every peer, the state callback shows
 * the matching visual and opens or closes each door of the same team collected at Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class JailDoorButton : Bolt.EntityBehaviour<IJailBreakButtonState>
{
	private const string IS_PUSHED = "isPushed";

	public int mTeamId;

	private bool mIsActivated;
	private List<JailDoor> mDoors;
	private List<Character> mCharactersOnButton;
	private Character mTempCharacter;
	private GameObject mVisualOn;
	private GameObject mVisualOff;

	//------------------------------//
	//---- Unity Method    --------//
	//------------------------------//

	private void Awake()
	{
		mVisualOn = gameObject.GetChildByName ("VisualOn");
		mVisualOff = gameObject.GetChildByName ("VisualOff");

		mVisualOn.SetActive (false);
		mDoors = new List<JailDoor> ();
    }

	private void Start()	
	{
		mCharactersOnButton = new List<Character> ();

		// The doors are gathered once. Only those sharing this button's team id are controlled.
		JailDoor[] doors = FindObjectsOfType (typeof(JailDoor)) as JailDoor[];
		for(int i=0;i<doors.Length;i++)
		{
			if(doors[i].mTeamId == mTeamId)
				mDoors.Add(doors[i]);
		}
	}

	//------------------------------//
	//---- Bolt Method    --------//
	//------------------------------//

	public override void Attached()
	{
		base.Attached();
		// The callback fires on each peer whenever the replicated isPushed value changes.
		state.AddCallback (IS_PUSHED, OnButtonPressedChanged);
	}

	void OnButtonPressedChanged()
	{
		OpenClose ();
	}

	//------------------------------//
	//---- Custom  Method    --------//
	//------------------------------//

	protected void OpenClose()
	{
		mVisualOn.SetActive(state.isPushed);

		mVisualOff.SetActive(!state.isPushed);

		for(int i=0;i<mDoors.Count; i++)
		{
			if(state.isPushed) {
				mDoors[i].Open();
			} else {
				mDoors[i].Close();
			}
			// This is set inside the loop, so with no matching doors IsActivated keeps its old
			// value.
			mIsActivated = state.isPushed;
		}

		if(state.isPushed) {
			mCharactersOnButton.Add (mTempCharacter);
		}
	}

	//------------------------------//
	//---- PHYSIC METHODS    --------//
	//------------------------------//

	void FixedUpdate()
	{
		// Physic/input test only on server
		if(!BoltNetwork.isServer)
			return;
		
		bool buttonPushed = false;
		for(int i=0;i<CharacterManager.Instance.Characters.Count;i++)
		{
			// Opponent are able to push the button
			if(CharacterManager.Instance.Characters[i].IsAlive && CharacterManager.Instance.Characters[i].TeamId != mTeamId)
			{
				// This compares squared horizontal distance against 1.5, so height differences are
				// ignored.
				if((transform.position.XZ() - CharacterManager.Instance.Characters[i].transform.position.XZ()).sqrMagnitude <= 1.5f)
				{
					buttonPushed = true;
					break;
				}
			}
		}

		// The value is written every tick, but OpenClose runs only when it actually changes.
		state.isPushed = buttonPushed;
	}

	//------------------------------//
	//---- PROPERTIES     --------//
	//------------------------------//

	public bool IsActivated {
		get{ return mIsActivated; }
	}
}
