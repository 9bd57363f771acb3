using Bolt;

/// <summary>
/// This object allows the transfer of information of use when an entity is instantiated.
/// The information is stored on the server first, and given to the mechanist/programmer
/// upon entity replication
/// </summary>
public class InputControlsToken : IProtocolToken
{
    public int inputInstanceId;

    /// <summary>
    /// This is the serialization step of the object
    /// </summary>
    /// <param name="packet">
    /// You can serialize using the packet methods found in UDPKit's UdpPacket
    /// </param>
    public void Write(UdpKit.UdpPacket packet)
    {
        // A single int; Read must stay in step with this.
        packet.WriteInt(inputInstanceId);
    }

    /// <summary>
    /// This is the reading part of the object, related to the write
    /// </summary>
    /// <param name="packet">
    /// You can serialize using the packet methods found in UDPKit's UdpPacket
    /// </param>
    public void Read(UdpKit.UdpPacket packet)
    {
        inputInstanceId = packet.ReadInt();
    }
}
