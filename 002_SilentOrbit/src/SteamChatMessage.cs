/*
 * Protobuf payload for one lobby chat line, with sender name as field 1 and text as field 2.
 */
using UnityEngine;
using ProtoBuf;

[ProtoContract]
public class SteamChatMessage
{
    [ProtoMember(1)]
    public string userName;

    [ProtoMember(2)]
    public string message;

    public SteamChatMessage(){}
    
    public SteamChatMessage(string aMessage, string aUserName)
    {
        userName = aUserName;
        message = aMessage;
    }
}
