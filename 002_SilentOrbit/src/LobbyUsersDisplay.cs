/*
 * Shows up to eight lobby player names in child text meshes. The list is refreshed when the
 * lobby's member count changes, or when a member's player count could not yet be read. Members
 * with several local players get one numbered entry each.
 */
using UnityEngine;

using System.Collections.Generic;

public class LobbyUsersDisplay : ChainsawBehaviour
{
    private List<tk2dTextMesh> mUserDisplays = null;

    private int mLastCount = 0;
    private List<Steamworks.CSteamID> mAllUsers = null;

    private bool mNeedsRecheck = false;

    private void Start()
    {
        InitUserDisplays();
    }

    private void InitUserDisplays()
    {
        mUserDisplays = new List<tk2dTextMesh>(GetComponentsInChildren<tk2dTextMesh>(true));

        // Sorted by object name, so the display slots follow the order of the children's names.
        mUserDisplays.Sort((tk2dTextMesh txt1, tk2dTextMesh txt2) => { return txt1.name.CompareTo(txt2.name); });

        mUserDisplays.ForEach((tk2dTextMesh txt) => 
        {
            txt.text = string.Empty;
            txt.Commit();
        });
    }

    private void Update()
    {

        mAllUsers = SteamLobbyManager.Instance.AllLobbyUsers;

		if (mAllUsers.Count != mLastCount || mNeedsRecheck)
		{
			ChangeDisplays();
		}

		mLastCount = mAllUsers.Count;
    }

    private void ChangeDisplays()
    {
		mNeedsRecheck = false;
		List<string> names = new List<string>();
        for (int i = 0; i < mAllUsers.Count; i++)
        {
            string personalName = Steamworks.SteamFriends.GetFriendPersonaName(mAllUsers[i]);
			string nbrOfLocalUser = SteamLobbyManager.Instance.GetDataForUser(mAllUsers[i], "nbrPlayers");

			int nbrData;
			// Without a readable nbrPlayers value, the member gets a single entry and the list is
			// rebuilt next frame.
			if (string.IsNullOrEmpty(nbrOfLocalUser) || !int.TryParse(nbrOfLocalUser, out nbrData))
			{
				mNeedsRecheck = true;
				string name = CropName(personalName, 0);
				names.Add(name);
				continue;
			}

            // Stops adding local players once eight names are collected.
            for (int j = 0; j < nbrData && names.Count < 8; j++)
            {
                string name = CropName(personalName, j);
                names.Add(name);
            }
        }

        for (int i = 0; i < 8; i++)
        {
            if (i >= names.Count)
            {
                mUserDisplays[i].text = string.Empty;
            }
            else
            {
                mUserDisplays[i].text = names[i];
            }
            mUserDisplays[i].Commit();
        }
    }

    /// <summary>
    /// Long names are cut: a 15-character name becomes its first 9 characters plus "..." at index
    /// 0, or its first 7 plus "_2..." at index 2; a short name at index 1 just gains "_1".
    /// </summary>
    private string CropName(string aName, int aIndex)
    {
        string name = aName;
        if (aName.Length > 12)
        {
            name = aName.Substring(0, aIndex == 0 ? 9 : 7);
            name = name + (aIndex == 0 ? string.Empty : "_" + aIndex) + "...";
        }
        else
        {
            name += aIndex == 0 ? string.Empty : "_" + aIndex;
        }
        return name;
    }
}
