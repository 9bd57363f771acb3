/*
 * Steam-backed user whose wrapped object is a CSteamID. Id and UID come from its 64-bit SteamID,
 * and the index distinguishes local users who share one account.
 */
using Steamworks;
using UnityEngine;

public class SteamPlatformUser : PlatformUser
{
	protected const string UNDERSCORE = "_";

	protected int mUserIndex;

	protected string mDummyUID;

	public SteamPlatformUser()
	{
	}

	public SteamPlatformUser(CSteamID aUser, int aUserIndex)
		: base(aUser)
	{
		mUserIndex = aUserIndex;
	}

	public override ulong Id
	{
		get
		{
			return ((CSteamID)user).m_SteamID;
		}
	}

	public override string UserName
	{
		get
		{
			string friendPersonaName = SteamFriends.GetFriendPersonaName((CSteamID)user);
			// The name is cut to 14 characters and the index is appended when it is non-zero, so a
			// 20-character name at index 2 becomes its first 14 characters plus "_2".
			return friendPersonaName.Substring(0, UnityEngine.Mathf.Min(friendPersonaName.Length, 14)) + ((mUserIndex == 0) ? string.Empty : ("_" + mUserIndex));
		}
	}

	public int PlayerIndex
	{
		get
		{
			return mUserIndex;
		}
	}

	public CSteamID SteamID
	{
		get
		{
			return (CSteamID)user;
		}
	}

	public override string UID
	{
		get
		{
			CSteamID steamID = SteamID;
			return steamID.m_SteamID.ToString();
		}
	}

	public override bool Equals(object obj)
	{
		SteamPlatformUser steamPlatformUser = obj as SteamPlatformUser;
		// Unlike the base class, equality also requires the same index, so two local users on one
		// account are not equal.
		return (steamPlatformUser != null && steamPlatformUser.Id == Id && steamPlatformUser.mUserIndex == mUserIndex && UID == steamPlatformUser.UID) ? true : false;
	}
}
