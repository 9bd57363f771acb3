/*
 * Encodes the six option fields in Protocol Buffers format. Serialize writes every field in order
 * behind a fixed one-byte key. The Deserialize, DeserializeLengthDelimited and DeserializeLength
 * families read keys until the stream ends, a length prefix is used up, or a given length is
 * reached. Known keys are decoded inline, and any other key is parsed and its value skipped.
 * Overloads without an instance create a new one; those that take an instance overwrite only the
 * fields found in the input.
 */
using System.IO;
using SilentOrbit.ProtocolBuffers;

namespace KnightSquadData {
  [global::System.Serializable]
  public partial class OptionsData {
    /// <summary>
    /// Fields start at C# defaults (false and 0), not at the values Default assigns.
    /// </summary>
    public OptionsData() {}
    
    private bool _CameraShake;
    public bool CameraShake
    {
      get { return _CameraShake; }
      set { _CameraShake = value; }
    }
    private bool _VSync;
    public bool VSync
    {
      get { return _VSync; }
      set { _VSync = value; }
    }
    private int _ResolutionHeight;
    public int ResolutionHeight
    {
      get { return _ResolutionHeight; }
      set { _ResolutionHeight = value; }
    }
    private int _ResolutionWidth;
    public int ResolutionWidth
    {
      get { return _ResolutionWidth; }
      set { _ResolutionWidth = value; }
    }
    private float _SoundVolume;
    public float SoundVolume
    {
      get { return _SoundVolume; }
      set { _SoundVolume = value; }
    }
    private float _MusicVolume;
    public float MusicVolume
    {
      get { return _MusicVolume; }
      set { _MusicVolume = value; }
    }

    public static OptionsData Deserialize(Stream stream)
    {
      var instance = new OptionsData();
      Deserialize(stream, instance);
      return instance;
    }

    public static OptionsData DeserializeLengthDelimited(Stream stream)
    {
      var instance = new OptionsData();
      DeserializeLengthDelimited(stream, instance);
      return instance;
    }

    public static OptionsData DeserializeLength(Stream stream, int length)
    {
      var instance = new OptionsData();
      DeserializeLength(stream, length, instance);
      return instance;
    }

    public static OptionsData Deserialize(byte[] buffer)
    {
      var instance = new OptionsData();
      // Wraps the buffer so the whole array is read as one unbounded message.
      using (var ms = new MemoryStream(buffer))
        Deserialize(ms, instance);
      return instance;
    }

    public static OptionsData Deserialize(byte[] buffer, OptionsData instance)
    {
      using (var ms = new MemoryStream(buffer))
        Deserialize(ms, instance);
      return instance;
    }

    public static OptionsData Deserialize(Stream stream, OptionsData instance)
    {
      var br = new BinaryReader(stream);
      while (true)
      {
        // One byte is enough for the known keys, since fields 1 to 6 with any wire type encode
        // below 128. A result of -1 means the stream ended, which is the normal finish for this
        // unbounded form.
        int keyByte = stream.ReadByte();
        if (keyByte == -1)
          break;
        switch (keyByte)
        {
          // 8 is field 1 with wire type 0 (varint): (1 << 3) | 0. Likewise 16, 24 and 32 are
          // fields 2, 3 and 4.
          case 8:
            instance.CameraShake = ProtocolParser.ReadBool(stream);
            continue;
          case 16:
            instance.VSync = ProtocolParser.ReadBool(stream);
            continue;
          case 24:
            // The varint is read as 64 bits and cast to int. A value of -1, written by Serialize
            // as the maximum ulong, comes back as -1 through this cast.
            instance.ResolutionHeight = (int)ProtocolParser.ReadUInt64(stream);
            continue;
          case 32:
            instance.ResolutionWidth = (int)ProtocolParser.ReadUInt64(stream);
            continue;
          // 45 is field 5 with wire type 5 (fixed32): (5 << 3) | 5. BinaryReader reads the four
          // bytes as a little-endian float; 53 is field 6 the same way.
          case 45:
            instance.SoundVolume = br.ReadSingle();
            continue;
          case 53:
            instance.MusicVolume = br.ReadSingle();
            continue;
        }

        // Reached only for keys not matched above. ReadKey receives the byte already consumed
        // together with the stream.
        var key = ProtocolParser.ReadKey((byte)keyByte, stream);
        // Field number 0 is not valid in Protocol Buffers, so a zero here means the stream is
        // misaligned or corrupt.
        if (key.Field == 0)
          throw new ProtocolBufferException("Invalid field id: 0, something went wrong in the stream");
        ProtocolParser.SkipKey(stream, key);
      }
      return instance;
    }

    public static OptionsData DeserializeLengthDelimited(Stream stream, OptionsData instance)
    {
      var br = new BinaryReader(stream);
      // The prefix is a varint giving the body length, and adding Position makes it an absolute
      // end offset. Example: a prefix of 12 that leaves Position at 1 gives limit 13.
      long limit = ProtocolParser.ReadUInt32(stream);
      limit += stream.Position;
      while (true)
      {
        // Stopping exactly on the limit ends the message; passing it means a field ran beyond the
        // declared length.
        if (stream.Position >= limit)
        {
          if (stream.Position == limit)
            break;
          throw new ProtocolBufferException("Read past max limit");
        }
        int keyByte = stream.ReadByte();
        // Unlike the unbounded form, running out of data before the limit is an error.
        if (keyByte == -1)
          throw new EndOfStreamException();
        switch (keyByte)
        {
          case 8:
            instance.CameraShake = ProtocolParser.ReadBool(stream);
            continue;
          case 16:
            instance.VSync = ProtocolParser.ReadBool(stream);
            continue;
          case 24:
            instance.ResolutionHeight = (int)ProtocolParser.ReadUInt64(stream);
            continue;
          case 32:
            instance.ResolutionWidth = (int)ProtocolParser.ReadUInt64(stream);
            continue;
          case 45:
            instance.SoundVolume = br.ReadSingle();
            continue;
          case 53:
            instance.MusicVolume = br.ReadSingle();
            continue;
        }

        var key = ProtocolParser.ReadKey((byte)keyByte, stream);
        if (key.Field == 0)
          throw new ProtocolBufferException("Invalid field id: 0, something went wrong in the stream");
        ProtocolParser.SkipKey(stream, key);
      }
      return instance;
    }

    public static OptionsData DeserializeLength(Stream stream, int length, OptionsData instance)
    {
      var br = new BinaryReader(stream);
      // Same bounds logic as the length-delimited reader, except the caller supplies the length
      // instead of a prefix being read. The stream's Position must be readable.
      long limit = stream.Position + length;
      while (true)
      {
        if (stream.Position >= limit)
        {
          if (stream.Position == limit)
            break;
          throw new ProtocolBufferException("Read past max limit");
        }
        int keyByte = stream.ReadByte();
        if (keyByte == -1)
          throw new EndOfStreamException();
        switch (keyByte)
        {
          case 8:
            instance.CameraShake = ProtocolParser.ReadBool(stream);
            continue;
          case 16:
            instance.VSync = ProtocolParser.ReadBool(stream);
            continue;
          case 24:
            instance.ResolutionHeight = (int)ProtocolParser.ReadUInt64(stream);
            continue;
          case 32:
            instance.ResolutionWidth = (int)ProtocolParser.ReadUInt64(stream);
            continue;
          case 45:
            instance.SoundVolume = br.ReadSingle();
            continue;
          case 53:
            instance.MusicVolume = br.ReadSingle();
            continue;
        }

        var key = ProtocolParser.ReadKey((byte)keyByte, stream);
        if (key.Field == 0)
          throw new ProtocolBufferException("Invalid field id: 0, something went wrong in the stream");
        ProtocolParser.SkipKey(stream, key);
      }
      return instance;
    }

    public static void Serialize(Stream stream, OptionsData instance)
    {
      var bw = new BinaryWriter(stream);
      var msField = ProtocolParser.Stack.Pop();
      // Every field is written, even at its default value, in field order 1 to 6, with the same
      // key bytes the readers match.
      stream.WriteByte(8);
      ProtocolParser.WriteBool(stream, instance.CameraShake);
      stream.WriteByte(16);
      ProtocolParser.WriteBool(stream, instance.VSync);
      stream.WriteByte(24);
      // Casting an int to ulong sign-extends, so -1 becomes the maximum ulong and takes ten varint
      // bytes.
      ProtocolParser.WriteUInt64(stream, (ulong)instance.ResolutionHeight);
      stream.WriteByte(32);
      ProtocolParser.WriteUInt64(stream, (ulong)instance.ResolutionWidth);
      stream.WriteByte(45);
      // BinaryWriter emits the float as four little-endian bytes, which matches the fixed32 wire
      // type in the key.
      bw.Write(instance.SoundVolume);
      stream.WriteByte(53);
      bw.Write(instance.MusicVolume);
      ProtocolParser.Stack.Push(msField);
    }

    public static byte[] SerializeToBytes(OptionsData instance)
    {
      using (var ms = new MemoryStream())
      {
        Serialize(ms, instance);
        // ToArray returns only the bytes written, regardless of the buffer's capacity.
        return ms.ToArray();
      }
    }

    public static void SerializeLengthDelimited(Stream stream, OptionsData instance)
    {
      var data = SerializeToBytes(instance);
      // The body size is written as a varint prefix, which DeserializeLengthDelimited reads back
      // to bound its loop.
      ProtocolParser.WriteUInt32(stream, (uint)data.Length);
      stream.Write(data, 0, data.Length);
    }
  }
}
