using Bolt;
using UdpKit;

/// <summary>
/// This object allows the transfer of information of use when an entity is instantiated.
/// The information is stored on the server first, and given to the mechanist/programmer
/// upon entity replication
/// </summary>
public class CapturableProtocolToken : IProtocolToken
{
    //Clients can use these values once the entity is attached to them.
    //the BoltEntity can be null if its value is 0; Errors to check BoltNetwork.FindEntity
    public BoltEntity taker;

    /// <summary>
    /// Reserved for BoltEngine's internal use
    /// </summary>
    public void Read(UdpPacket packet)
    {
        // Looked up from the network id; the entity may not be found locally.
        taker = BoltNetwork.FindEntity(BoltUtils.ReadNetworkId(packet));
    }

    
    /// <summary>
    /// Reserved for BoltEngine's internal use
    /// </summary>
    public void Write(UdpPacket packet)
    {
        // taker must be set before sending, since its network id is read here.
        BoltUtils.WriteNetworkId(packet, taker.networkId);
    }
}
