using UnityEngine;
using Bolt;
using UdpKit;

/// <summary>
/// This object allows the transfer of information of use when an entity is instantiated.
/// The information is stored on the server first, and given to the mechanist/programmer
/// upon entity replication
/// </summary>
public class ProjectileToken : IProtocolToken
{
    public BoltEntity weaponPlayer;

    /// <summary>
    /// Reserved for BoltEngine's internal use
    /// </summary>
    public void Read(UdpPacket packet)
    {
        // Read back as the entity for the sent network id; this may not resolve if that entity is
        // unknown locally.
        weaponPlayer = BoltNetwork.FindEntity(BoltUtils.ReadNetworkId(packet));
    }


    /// <summary>
    /// Reserved for BoltEngine's internal use
    /// </summary>
    public void Write(UdpPacket packet)
    {
        // Only the network id is sent, so weaponPlayer must be non-null when writing.
        BoltUtils.WriteNetworkId(packet, weaponPlayer.networkId);
    }
}
