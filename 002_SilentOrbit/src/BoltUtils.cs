using Bolt;
using UdpKit;
using UnityEngine;

/// <summary>
/// Token helpers: entity ids and positions through a UdpPacket. Each Read matches its Write.
/// </summary>
public static class BoltUtils
{
	public static void WriteNetworkId(this UdpPacket aPacket, NetworkId aId)
	{
		aPacket.WriteULong(aId.PackedValue);
	}

	public static NetworkId ReadNetworkId(this UdpPacket aPacket)
	{
		return new NetworkId(aPacket.ReadULong());
	}

	public static void WriteVector3(UdpPacket aPacket, Vector3 aVector)
	{
		aPacket.WriteFloat(aVector.x);
		aPacket.WriteFloat(aVector.y);
		aPacket.WriteFloat(aVector.z);
	}

	public static Vector3 ReadVector3(UdpPacket aPacket)
	{
		return new Vector3(aPacket.ReadFloat(), aPacket.ReadFloat(), aPacket.ReadFloat());
	}
}
