using System;

/// <summary>
/// Save data round trip for a type known only at run time. The save classes (KnightSquadData)
/// carry their own generated protobuf code, so this calls their static SerializeToBytes(T) and
/// Deserialize(byte[]) instead of building a serializer at run time.
/// </summary>
public static class AOTProtobufUtils
{
	public static byte[] SerializeToBytes(object aObject, Type aType)
	{
		return (byte[])aType.GetMethod("SerializeToBytes", new Type[] { aType }).Invoke(null, new object[] { aObject });
	}

	public static object DeserializeFromBytes(byte[] aBytes, Type aType)
	{
		return aType.GetMethod("Deserialize", new Type[] { typeof(byte[]) }).Invoke(null, new object[] { aBytes });
	}
}
