/*
 * Holds only a user count for a lobby, in one public field.
 */
using UnityEngine;

public class LobbyData
{
	public int nbrUsers;
}
