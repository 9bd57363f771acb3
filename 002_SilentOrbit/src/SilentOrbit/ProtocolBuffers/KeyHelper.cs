/*
 * Key pairs a Protocol Buffers field number with its wire type. KeyValue attaches a field's raw
 * value bytes to a Key, and both format themselves for debugging.
 */
namespace SilentOrbit.ProtocolBuffers
{
	public class Key
	{
		public Key(uint field, Wire wireType)
		{
			Field = field;
			WireType = wireType;
		}

		public uint Field { get; set; }

		public Wire WireType { get; set; }

		public override string ToString()
		{
			return string.Format("[Key: {0}, {1}]", Field, WireType);
		}
	}

	public class KeyValue
	{
		public KeyValue(Key key, byte[] value)
		{
			this.Key = key;
			this.Value = value;
		}

		public Key Key { get; set; }

		public byte[] Value { get; set; }

		public override string ToString()
		{
			// Value must be non-null here, because its Length is read directly.
			return string.Format("[KeyValue: {0}, {1}, {2} bytes]", Key.Field, Key.WireType, Value.Length);
		}
	}
}
