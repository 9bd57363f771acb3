/*
 * Protobuf payload for a client-join notice, holding a single ulong field.
 */
using UnityEngine;
using ProtoBuf;

[ProtoContract]
public class SteamClientJoinGameNotification
{
    [ProtoMember(1)]
    public ulong hostName;

    public SteamClientJoinGameNotification() { }

    public SteamClientJoinGameNotification(ulong aHostName)
    {
        hostName = aHostName;
    }
}
