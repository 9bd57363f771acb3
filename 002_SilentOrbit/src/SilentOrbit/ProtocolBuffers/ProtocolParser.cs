using System;
using System.IO;
using System.Text;

namespace SilentOrbit.ProtocolBuffers
{
	/// <summary>
	/// Reads and writes the protobuf wire format used by the generated save classes: base-128
	/// varints (least significant group first), length-delimited bytes and strings, bools as
	/// varints, and keys of (field &lt;&lt; 3) | wire type.
	/// </summary>
	public static class ProtocolParser
	{
		/// <summary>
		/// Scratch streams shared by the serializers; pop one, use it, push it back.
		/// </summary>
		public static MemoryStreamStack Stack = new ThreadSafeStack();

		public static Key ReadKey(byte aFirstByte, Stream aStream)
		{
			ulong lKey = aFirstByte;
			if (aFirstByte >= 0x80)
			{
				lKey = ReadVarInt(aStream, (ulong)(aFirstByte & 0x7F), 7);
			}
			return new Key((uint)(lKey >> 3), (Wire)(lKey & 7));
		}

		/// <summary>
		/// Reads past the value of a key the reader does not know.
		/// </summary>
		public static void SkipKey(Stream aStream, Key aKey)
		{
			switch (aKey.WireType)
			{
				case Wire.Varint:
					ReadUInt64(aStream);
					return;
				case Wire.Fixed64:
					SkipBytes(aStream, 8);
					return;
				case Wire.Fixed32:
					SkipBytes(aStream, 4);
					return;
				case Wire.LengthDelimited:
					SkipBytes(aStream, ReadUInt32(aStream));
					return;
				default:
					throw new ProtocolBufferException("Unknown wire type: " + aKey.WireType);
			}
		}

		private static byte[] ReadBytes(Stream aStream)
		{
			int lLength = (int)ReadUInt32(aStream);
			byte[] lBuffer = new byte[lLength];
			int lRead = 0;
			while (lRead < lLength)
			{
				int lCount = aStream.Read(lBuffer, lRead, lLength - lRead);
				if (lCount <= 0)
				{
					throw new EndOfStreamException();
				}
				lRead += lCount;
			}
			return lBuffer;
		}

		public static string ReadString(Stream aStream)
		{
			return Encoding.UTF8.GetString(ReadBytes(aStream));
		}

		public static bool ReadBool(Stream aStream)
		{
			return ReadUInt64(aStream) != 0;
		}

		public static uint ReadUInt32(Stream aStream)
		{
			return (uint)ReadUInt64(aStream);
		}

		public static ulong ReadUInt64(Stream aStream)
		{
			return ReadVarInt(aStream, 0, 0);
		}

		public static void WriteUInt32(Stream aStream, uint aValue)
		{
			WriteUInt64(aStream, aValue);
		}

		public static void WriteUInt64(Stream aStream, ulong aValue)
		{
			while (aValue >= 0x80)
			{
				aStream.WriteByte((byte)(aValue | 0x80));
				aValue >>= 7;
			}
			aStream.WriteByte((byte)aValue);
		}

		public static void WriteBool(Stream aStream, bool aValue)
		{
			aStream.WriteByte(aValue ? (byte)1 : (byte)0);
		}

		/// <summary>
		/// Writes the byte count as a varint, then the bytes.
		/// </summary>
		public static void WriteBytes(Stream aStream, byte[] aBytes)
		{
			WriteUInt32(aStream, (uint)aBytes.Length);
			aStream.Write(aBytes, 0, aBytes.Length);
		}

		/// <summary>
		/// Continues a varint whose first groups are already in aValue (aShift bits of them).
		/// </summary>
		private static ulong ReadVarInt(Stream aStream, ulong aValue, int aShift)
		{
			while (true)
			{
				int lByte = aStream.ReadByte();
				if (lByte < 0)
				{
					throw new EndOfStreamException();
				}
				if (aShift > 63)
				{
					throw new ProtocolBufferException("VarInt longer than 64 bits");
				}
				aValue |= (ulong)(lByte & 0x7F) << aShift;
				if (lByte < 0x80)
				{
					return aValue;
				}
				aShift += 7;
			}
		}

		private static void SkipBytes(Stream aStream, long aCount)
		{
			byte[] lBuffer = new byte[Math.Min(aCount, 4096)];
			while (aCount > 0)
			{
				int lCount = aStream.Read(lBuffer, 0, (int)Math.Min(aCount, lBuffer.Length));
				if (lCount <= 0)
				{
					throw new EndOfStreamException();
				}
				aCount -= lCount;
			}
		}
	}
}
