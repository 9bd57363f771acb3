/*
 * Protobuf payload naming the player to kick by raw Steam id.
 */
using UnityEngine;
using ProtoBuf;
using Steamworks;

[ProtoContract]
public class SteamKickMessage
{

    [ProtoMember(1)]
    public ulong steamID;

    public SteamKickMessage() { }

    public SteamKickMessage(ulong aPlayerId)
    {
        steamID = aPlayerId;
    }
}
