/*
 * Serializes one killer and its ordered target list for Bolt by character id. Write sends the
 * killer id, the count, then each target id, and Read must take them back in the same order and
 * widths, resolving ids through CharacterManager.
 */
using System.Collections.Generic;
using UdpKit;

public class SerialKillerTargetListProtocolToken : Bolt.IProtocolToken
{
	public Character killer;
	public List<Character> targets;
	
	public SerialKillerTargetListProtocolToken()
	{}
	
	public void Read(UdpPacket packet)
	{
		killer = CharacterManager.Instance.GetCharacterById (packet.ReadInt(4));
		
		targets = new List<Character>();
		int aTargetCount = packet.ReadInt(8);
		for(int i=0; i<aTargetCount; i++)
		{
			targets.Add (CharacterManager.Instance.GetCharacterById(packet.ReadInt (4)));
		}
	}
	
	public void Write(UdpPacket packet)
	{
		packet.WriteInt(killer.Id, 4);
		packet.WriteInt(targets.Count, 8);
		for(int i=0; i<targets.Count; i++)
		{
			packet.WriteInt(targets[i].Id, 4);
		}
	}
}
