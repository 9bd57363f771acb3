using UnityEngine;
using Bolt;
using UdpKit;

/// <summary>
/// This object allows the transfer of information of use when an entity is instantiated.
/// The information is stored on the server first, and given to the mechanist/programmer
/// upon entity replication
/// </summary>
public class CharacterSpawnToken : IProtocolToken
{
    //Clients can use these values once the entity is attached to them
    public int id;
    public int teamId;
    public int skinId;
    public string uid;
    public string playerName;

    /// <summary>
    /// Constructor used internally by the engine
    /// </summary>
    public CharacterSpawnToken() { }

    /// <summary>
    /// Constructor used by the server side
    /// </summary>
    /// <param name="aId">The id of the character</param>
    /// <param name="aTeamId">The team id of the character</param>
    /// <param name="aSkinId">The skin id of the character</param>
    public CharacterSpawnToken(int aId, int aTeamId, int aSkinId, string aUID, string aPlayerName)
    {
        id = aId;
        teamId = aTeamId;
        skinId = aSkinId;
        uid = aUID;
        playerName = aPlayerName;
    }

    /// <summary>
    /// This is the reading part of the object, related to the write
    /// </summary>
    /// <param name="packet">
    /// You can serialize using the packet methods found in UDPKit's UdpPacket
    /// </param>
    public void Read(UdpPacket packet)
    {
        id = packet.ReadInt();
        teamId = packet.ReadInt();
        skinId = packet.ReadInt();
        uid = packet.ReadString();
        playerName = packet.ReadString();
    }

    /// <summary>
    /// This is the serialization step of the object
    /// </summary>
    /// <param name="packet">
    /// You can serialize using the packet methods found in UDPKit's UdpPacket
    /// </param>
    public void Write(UdpPacket packet)
    {
        packet.WriteInt(id);
        packet.WriteInt(teamId);
        packet.WriteInt(skinId);
        packet.WriteString(uid);
        packet.WriteString(playerName);
    }

    public override string ToString()
    {
        // uid and playerName are left out of the text.
        return string.Format("[ CharacterSpawnToken = (id:{0}), (teamId:{1}), (skinId:{2}) ]", id, teamId, skinId);
    }
}
