using System;
using SilentOrbit.ProtocolBuffers;

namespace SilentOrbit.ProtocolBuffers
{
	/// <summary>
	/// These are protobuf wire-type codes, where a field key is (fieldNumber &lt;&lt; 3) | wire.
	/// For example, field 1 with LengthDelimited gives key 10. Codes 3 and 4 are absent because
	/// they are the protobuf group markers.
	/// </summary>
	public enum Wire
	{
		//Do not change!
		Varint = 0,
		Fixed64 = 1,
		LengthDelimited = 2,
		Fixed32 = 5
	}
		
	/// <summary>
	/// This is a simple interface for protocols with LifeCycle and local storage
	/// </summary>
	public interface MemoryStreamStack : System.IDisposable
	{
		/// <summary>
		/// Get a native memory stream that you have stored
		/// </summary>
		System.IO.MemoryStream Pop();
		
		/// <summary>
		/// Use this to store a memory stream on this object so that you don't need to create more garbage
		/// You can dispose the stream
		/// </summary>
		/// <param name="stream">Stream.</param>
		void Push(System.IO.MemoryStream stream);
	}
	
}
