/*
 * Protobuf payload used in character and team selection. It pairs a player's Steam id, stored as
 * the raw ulong of m_SteamID, with player index, skin, team and a success flag. steamIDConverted
 * wraps that ulong back into a CSteamID.
 */
using UnityEngine;
using ProtoBuf;
using Steamworks;

[ProtoContract]
public class SteamUserCharacterInfo
{
    [ProtoMember(1)]
    public ulong steamID;

    [ProtoMember(2)]
    public int playerIndex;

    [ProtoMember(3)]
    public int skinId;

    [ProtoMember(4)]
    public int teamId;

    [ProtoMember(5)]
    public bool success;

    public SteamUserCharacterInfo() { }

    public SteamUserCharacterInfo(CSteamID aSteamID, int aPlayerIndex, int aSkinId, int aTeamId, bool aSuccess)
    {
        steamID         = aSteamID.m_SteamID;
        playerIndex     = aPlayerIndex;
        skinId          = aSkinId;
        teamId          = aTeamId;
        success         = aSuccess;
    }

    public CSteamID steamIDConverted()
    {
        return new CSteamID(steamID);
    }
}
