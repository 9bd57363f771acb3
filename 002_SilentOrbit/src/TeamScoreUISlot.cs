/*
 * Shows one player's name inside a team score slot and remembers their skin and user id. HideUser
 * deactivates the slot, and HideTeamUser in ScoreUI finds it by UserId.
 */
using UnityEngine;

public class TeamScoreUISlot : ChainsawBehaviour
{
	int mSkinId;
	int mUserId;

	tk2dTextMesh mTxt;

	public void SetSlotForUser(int aSkinId, int aUserId, string aUserName)
	{
		mSkinId = aSkinId;
		mUserId = aUserId;
		mTxt.ValidateAndChangeText(aUserName);
		// A skin id one below RAINBOW's SkinId gets white text with a "^1" prefix. Other skins
		// take their skin colour.
		if (aSkinId == CharacterSelectVisuals.RAINBOW.SkinId - 1)
		{
			mTxt.color = Color.white;
			mTxt.text = "^1" + mTxt.text;
		}
		else
		{
			mTxt.color = ColorUtil.GetColorFromSkinId(aSkinId);
		}
		mTxt.Commit();
	}

	public void HideUser()
	{
		gameObject.SetActive(false);
	}

	void Awake()
	{
		mTxt = GetComponent<tk2dTextMesh>();
	}

	public int SkinId { get { return mSkinId; } }
	public int UserId { get { return mUserId; } }
}
