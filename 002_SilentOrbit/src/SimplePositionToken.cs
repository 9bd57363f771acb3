using Bolt;
using UnityEngine;
using UdpKit;

/// <summary>
/// This object allows the transfer of information of use when an entity is instantiated.
/// The information is stored on the server first, and given to the mechanist/programmer
/// upon entity replication
/// </summary>
public class SimplePositionToken : IProtocolToken
{
    public Vector3 position;

    /// <summary>
    /// Reserved for BoltEngine's internal use
    /// </summary>
    public void Read(UdpPacket packet)
    {
        // Must match the Vector3 layout used in Write.
        position = BoltUtils.ReadVector3(packet);
    }


    /// <summary>
    /// Reserved for BoltEngine's internal use
    /// </summary>
    public void Write(UdpPacket packet)
    {
        BoltUtils.WriteVector3(packet, position);
    }
}
