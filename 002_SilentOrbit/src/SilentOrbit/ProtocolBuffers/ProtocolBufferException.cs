/*
 * Exception the protocol buffer readers throw for malformed input, such as a zero field id or a
 * read past a limit.
 */
using System;

namespace SilentOrbit.ProtocolBuffers
{
	public class ProtocolBufferException : Exception
	{
		public ProtocolBufferException(string message)
			: base(message)
		{
		}
	}
}
