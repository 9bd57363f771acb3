/*
 * Sends a Character across the network as its Id, written and read with the same width 4, then
 * looked up again by Id.
 */
using UdpKit;
using Bolt;

public class SoulCreateProtocolToken : IProtocolToken
{
    public Character owner;

    public SoulCreateProtocolToken()
    {
    }

    public void Read (UdpPacket packet)
    {
        owner = CharacterManager.Instance.GetCharacterById(packet.ReadInt(4));
    }

    public void Write (UdpPacket packet)
    {
        packet.WriteInt(owner.Id, 4);
    }
}
