/*
 * A global Bolt listener that runs only on the server and settles lobby requests. Character and
 * team requests that succeed are broadcast to everyone, failures go back only to the requesting
 * connection, and a failed request with no RaisedBy is reported to the menu directly. While online
 * and no level-data object exists, Update picks the next player in turn and broadcasts a request
 * asking that player to create it.
 */
using UnityEngine;
using Bolt;
using UdpKit;

[BoltGlobalBehaviour (BoltNetworkModes.Server)]
public class XboxOneServerMenuCallbacks : GlobalEventListener {
	
	float mNextCheckTime;
	
	public override void OnEvent (CharacterSelectionRequest evnt)
	{
		CharacterSelectionResponse response;
		if( XboxOneOnlineCharacterSelectionMenu.ConsoleInstance.CheckSkinAvailable(evnt.skinId) )
		{
			response = CharacterSelectionResponse.Create(GlobalTargets.Everyone);
			// Marks the skin as taken on the server before the acceptance goes out, so a later
			// request for the same skin is refused.
			XboxOneOnlineCharacterSelectionMenu.ConsoleInstance.ForceAddToSelected( evnt.skinId );
			response.success = true;
		}
		else
		{
			// A null RaisedBy has no connection to reply to, so the menu is told of the failure
			// directly.
			if( evnt.RaisedBy == null )
			{
				XboxOneOnlineCharacterSelectionMenu.ConsoleInstance.SelectionFailedForUID( evnt.uid );
				return;
			}
			response = CharacterSelectionResponse.Create(evnt.RaisedBy);
			response.success = false;
		}
		response.skinId = evnt.skinId;
		response.uid = evnt.uid;
		response.Send();
	}
	
	public override void OnEvent (TeamChangeRequest evnt)
	{
		bool teamFull = XboxOneOnlineTeamSelectionMenu.XboxOneInstance.IsTeamFull(evnt.team);
		TeamChangeResponse response;
		if( teamFull )
		{
			if( evnt.RaisedBy == null )
			{
				XboxOneOnlineTeamSelectionMenu.XboxOneInstance.MoveFailedForUID(evnt.UID);
				return;
			}
			response = TeamChangeResponse.Create(evnt.RaisedBy);
		}
		else
		{
			response = TeamChangeResponse.Create(GlobalTargets.Everyone);
		}
		response.UID = evnt.UID;
		response.teamId = evnt.team;
		response.success = !teamFull;
		response.Send();
	}
	
	void Update()
	{
		if( mNextCheckTime > Time.time )
		{
			return;
		}
		// Runs only while no LevelMenuData exists; once it appears the loop stops.
		if( LevelMenuData.Instance == null && DataManager.Instance.IsOnline )
		{
			PlayerMenuData.SelectNextUser();
			if( PlayerMenuData.SelectingUser != null )
			{
				CreateLevelDataForUID evnt = CreateLevelDataForUID.Create(GlobalTargets.Everyone);
				evnt.uid = PlayerMenuData.SelectingUser.UID;
				evnt.Send();
				// The two-second wait is set only after a request is sent; with no players the
				// check repeats every frame.
				mNextCheckTime = Time.time + 2f;
			}
		}
	}
}
