/*
 * Shows one lobby as a selectable row in a list: host name, player count out of 8, and whether the
 * lobby is in game or waiting. Awake finds the three text meshes and the owning menu. Select and
 * Unselect swap the fonts on the two extra texts. SetLobbyData fills the texts, or blanks them for
 * null, and then commits them. A confirm press on a filled row asks the lobby selection menu to
 * join that lobby.
 */
using UnityEngine;

public class LobbyEntryItem : AbstractMenuItem
{

	protected LobbyEntryData mData;

	protected tk2dTextMesh mPlayersText;

	protected tk2dTextMesh mStatusText;
	
	protected override void Awake()
	{
		mTextField = gameObject.GetChildByName("HostTxt").GetComponent<tk2dTextMesh>();
		mPlayersText = gameObject.GetChildByName("PlayersTxt").GetComponent<tk2dTextMesh>();
		mStatusText = gameObject.GetChildByName("StatusTxt").GetComponent<tk2dTextMesh>();
		unselectedFont = Fonts.StandardFont;
		selectedFont = Fonts.GoldenFont;

		// The owning menu is found two levels up, so the row must sit under one intermediate
		// object directly beneath the menu.
		mMenu = transform.parent.parent.GetComponent<AbstractMenuWithItems>();
	}

	public override void Select()
	{
		base.Select();
		mPlayersText.font = selectedFont;
		mStatusText.font = selectedFont;
		mPlayersText.Commit();
		mStatusText.Commit();
	}

	public override void Unselect()
	{
		base.Unselect();
		mPlayersText.font = unselectedFont;
		mStatusText.font = unselectedFont;
		mPlayersText.Commit();
		mStatusText.Commit();
	}

	public override void OnConfirmSelection(AbstractControls aControls)
	{
		// A row cleared with SetLobbyData(null) ignores confirmation.
		if(mData == null)
		{
			return;
		}

		(mMenu as LobbySelectionMenu).JoinLobby(mData);
	}

	public void SetVisible(bool aVisible)
	{
		gameObject.SetActive(aVisible);
		// Hiding the row also makes it unselectable, and showing it makes it selectable again.
		mIsSelectable = aVisible;
	}

	public void SetLobbyData(LobbyEntryData aData)
	{
		this.mData = aData;
		if(mData != null)
		{
			mTextField.text = aData.hostName;
            // A count of 8 or more is drawn red: 8 players shows "8/8" in red, and 5 players shows
            // "5/8" in white.
            mPlayersText.color = aData.numberPlayers >= 8 ? Color.red : Color.white;
            mPlayersText.text = aData.numberPlayers.ToString() + "/8";
            string lStatus = aData.currentlyPlaying ? "lobby_status_ingame" : "lobby_status_inlobby";
            mStatusText.text = I2.Loc.LocalizationManager.GetTermTranslation(lStatus, false);
		}
		else
		{
			mTextField.text = "";
			mPlayersText.text = "";
			mStatusText.text = "";
		}
		
		// Both branches commit all three meshes, so blanked text shows as well as filled text.
		mTextField.Commit();
		mPlayersText.Commit();
		mStatusText.Commit();
	}
}

/// <summary>
/// Holds the data for one lobby and is passed into SetLobbyData.
/// </summary>
public class LobbyEntryData
{
    public Steamworks.CSteamID lobbyId;
    public string hostName;
    public int numberPlayers;
	public bool currentlyPlaying;
	public bool wasUpdated;
}
