// Stand-in for UdpKit (Bolt's transport layer): UdpPacket is a real growable byte buffer with a read/write position
// (byte-aligned, little-endian; strings are UTF-8 with an int length prefix); endpoints and addresses are plain values.
using System;
using System.Text;

namespace UdpKit
{
    public class UdpPacket
    {
        byte[] data;
        public int Position;
        public int Size;

        public UdpPacket() : this(new byte[64]) { Size = 0; }
        public UdpPacket(byte[] buffer) { Data = buffer; }

        // Setting Data makes the whole buffer readable from the start.
        public byte[] Data { get { return data; } set { data = value ?? new byte[0]; Position = 0; Size = data.Length; } }
        public bool CanRead() { return Position < Size; }

        void Need(int n)
        {
            if (Position + n > data.Length) Array.Resize(ref data, Math.Max(data.Length * 2, Position + n));
        }
        void Put(byte[] b, int offset, int count)
        {
            Need(count);
            Buffer.BlockCopy(b, offset, data, Position, count);
            Position += count;
            if (Position > Size) Size = Position;
        }
        byte[] Take(int count)
        {
            if (count < 0 || Position + count > Size) throw new IndexOutOfRangeException("UdpPacket: reading past the end (" + Position + "+" + count + " > " + Size + ")");
            var r = new byte[count];
            Buffer.BlockCopy(data, Position, r, 0, count);
            Position += count;
            return r;
        }

        public void WriteByte(byte v) { Put(new[] { v }, 0, 1); }
        public byte ReadByte() { return Take(1)[0]; }
        public void WriteBool(bool v) { WriteByte(v ? (byte)1 : (byte)0); }
        public bool ReadBool() { return ReadByte() != 0; }
        public void WriteInt(int v) { Put(BitConverter.GetBytes(v), 0, 4); }
        public int ReadInt() { return BitConverter.ToInt32(Take(4), 0); }
        // With a bit count only the low bits travel (read back unsigned), as on the wire.
        public void WriteInt(int v, int bits) { WriteInt(bits >= 32 ? v : (int)((uint)v & ((1u << bits) - 1))); }
        /// <summary>
        /// This stub ignores the bit count and reads four whole bytes, which matches WriteInt(v,
        /// bits) here because that always writes four, whereas the library reads only the given
        /// number of bits.
        /// </summary>
        public int ReadInt(int bits) { return ReadInt(); }
        public void WriteULong(ulong v) { Put(BitConverter.GetBytes(v), 0, 8); }
        public ulong ReadULong() { return BitConverter.ToUInt64(Take(8), 0); }
        public void WriteFloat(float v) { Put(BitConverter.GetBytes(v), 0, 4); }
        public float ReadFloat() { return BitConverter.ToSingle(Take(4), 0); }
        // Raw bytes, no length prefix: the reader names the count.
        public void WriteByteArray(byte[] v) { if (v != null) Put(v, 0, v.Length); }
        public byte[] ReadByteArray(int size) { return Take(size); }
        // A null string is written as -1 and read back as null.
        public void WriteString(string v)
        {
            if (v == null) { WriteInt(-1); return; }
            var b = Encoding.UTF8.GetBytes(v);
            WriteInt(b.Length); Put(b, 0, b.Length);
        }
        public string ReadString()
        {
            int n = ReadInt();
            return n < 0 ? null : Encoding.UTF8.GetString(Take(n));
        }
    }

    public struct UdpIPv4Address : IEquatable<UdpIPv4Address>
    {
        public readonly uint Packed;
        public UdpIPv4Address(uint packed) { Packed = packed; }
        public UdpIPv4Address(byte a, byte b, byte c, byte d) { Packed = ((uint)a << 24) | ((uint)b << 16) | ((uint)c << 8) | d; }
        public static readonly UdpIPv4Address Any = new UdpIPv4Address(0);
        public static readonly UdpIPv4Address Localhost = new UdpIPv4Address(127, 0, 0, 1);
        public byte Byte0 { get { return (byte)(Packed >> 24); } }
        public byte Byte1 { get { return (byte)(Packed >> 16); } }
        public byte Byte2 { get { return (byte)(Packed >> 8); } }
        public byte Byte3 { get { return (byte)Packed; } }
        public static UdpIPv4Address Parse(string address)
        {
            var p = (address ?? "").Trim().Split('.');
            if (p.Length != 4) throw new FormatException("Not an IPv4 address: " + address);
            return new UdpIPv4Address(byte.Parse(p[0]), byte.Parse(p[1]), byte.Parse(p[2]), byte.Parse(p[3]));
        }
        public bool Equals(UdpIPv4Address o) { return Packed == o.Packed; }
        public override bool Equals(object o) { return o is UdpIPv4Address a && Equals(a); }
        public override int GetHashCode() { return (int)Packed; }
        public static bool operator ==(UdpIPv4Address a, UdpIPv4Address b) { return a.Packed == b.Packed; }
        public static bool operator !=(UdpIPv4Address a, UdpIPv4Address b) { return a.Packed != b.Packed; }
        public override string ToString() { return Byte0 + "." + Byte1 + "." + Byte2 + "." + Byte3; }
    }

    public struct UdpEndPoint : IEquatable<UdpEndPoint>
    {
        public UdpIPv4Address Address;
        public ushort Port;
        public UdpSteamID SteamId;
        public UdpEndPoint(UdpIPv4Address address, ushort port) { Address = address; Port = port; SteamId = default(UdpSteamID); }
        public UdpEndPoint(UdpSteamID steamId) { Address = UdpIPv4Address.Any; Port = 0; SteamId = steamId; }
        public static readonly UdpEndPoint Any = new UdpEndPoint(UdpIPv4Address.Any, 0);
        public bool IsSteam { get { return SteamId.Id != 0; } }
        public bool Equals(UdpEndPoint o) { return Address == o.Address && Port == o.Port && SteamId.Id == o.SteamId.Id; }
        public override bool Equals(object o) { return o is UdpEndPoint e && Equals(e); }
        public override int GetHashCode() { return Address.GetHashCode() ^ Port ^ SteamId.Id.GetHashCode(); }
        public override string ToString() { return IsSteam ? "[Steam " + SteamId + "]" : "[" + Address + ":" + Port + "]"; }
    }

    // The transport Bolt runs on (the Steam glue derives SteamPlatform from it); nothing is sent anywhere.
    public abstract class UdpPlatform { }
}
