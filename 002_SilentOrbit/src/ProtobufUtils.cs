using System.IO;
using ProtoBuf;

/// <summary>
/// protobuf-net round trip of [ProtoContract] messages through byte arrays.
/// </summary>
public static class ProtobufUtils
{
	public static byte[] SerializeToBytes<T>(T aObject)
	{
		using (MemoryStream lStream = new MemoryStream())
		{
			Serializer.Serialize(lStream, aObject);
			return lStream.ToArray();
		}
	}

	public static T DeserializeFromBytes<T>(byte[] aBytes)
	{
		using (MemoryStream lStream = new MemoryStream(aBytes))
		{
			return Serializer.Deserialize<T>(lStream);
		}
	}
}
