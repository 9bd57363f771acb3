/*
 * PositionStream wraps a readable stream and reports the bytes consumed since wrapping as
 * Position, so Position works even when the wrapped stream cannot seek. It is read-only: seeking,
 * setting length or position, writing and flushing all throw. StreamRead is the obsolete name,
 * kept as a subclass.
 */
using System;
using System.IO;

namespace SilentOrbit.ProtocolBuffers
{
	[Obsolete("Renamed to PositionStream")]
	public class StreamRead : PositionStream
	{
		public StreamRead(Stream baseStream)
			: base(baseStream)
		{
		}
	}

	/// <summary>
	/// Stream proxy used to count bytes and detect max limits.
	/// </summary>
	public class PositionStream : Stream
	{
		/// <summary>
		/// Number of bytes read.
		/// </summary>
		public int BytesRead { get; private set; }

		Stream stream;

		/// <summary>
		/// Creates a count stream by proxy
		/// </summary>
		/// <param name="baseStream">Stream to proxy</param>
		public PositionStream(Stream baseStream)
		{
			this.stream = baseStream;
		}

		public override void Flush()
		{
			throw new NotImplementedException();
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			int c = stream.Read(buffer, offset, count);

			// Adds the count actually returned, which can be less than requested.
			BytesRead += c;

			return c;
		}

		public override int ReadByte()
		{
			int c = stream.ReadByte();

			// Counts one byte even when the wrapped stream returns -1 at the end, so Position can
			// run one past the data.
			BytesRead++;

			return c;
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotImplementedException();
		}

		public override void SetLength(long value)
		{
			throw new NotImplementedException();
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			throw new NotImplementedException();
		}

		public override bool CanRead
		{
			get
			{
				return true;
			}
		}

		public override bool CanSeek
		{
			get
			{
				return false;
			}
		}

		public override bool CanWrite
		{
			get
			{
				return false;
			}
		}

		public override long Length
		{
			get
			{
				// Length is the wrapped stream's full length, while Position counts from zero at
				// wrapping.
				return stream.Length;
			}
		}

		public override long Position
		{
			get
			{
				return BytesRead;
			}
			set
			{
				throw new NotImplementedException();
			}
		}

		public override void Close()
		{
			base.Close();
		}

		protected override void Dispose(bool disposing)
		{
			// Disposing the wrapper also disposes the wrapped stream.
			stream.Dispose();
			base.Dispose(disposing);
		}
	}
}
