/*
 * Three MemoryStreamStack pools of reusable MemoryStreams: one that locks every access, one with
 * no locking, and one that allocates a fresh stream on every Pop and discards whatever is pushed.
 * Pop on an empty pool returns a new stream instead of failing. Dispose only empties the pool.
 */
using System.Collections.Generic;
using System.IO;

namespace SilentOrbit.ProtocolBuffers
{
	/// <summary>
	/// Works like a stack, once popped it's not in the stack anymore until pushed
	/// </summary>
	public class ThreadSafeStack : System.IDisposable, MemoryStreamStack
	{
		Stack<MemoryStream> stack = new Stack<MemoryStream>();

		public ThreadSafeStack()
		{
		}

		#region MemoryStreamStack implementation

		public MemoryStream Pop()
		{
			// Locking on the private stack makes the count check and the pop one atomic step, so
			// two threads cannot both take the last item.
			lock (stack) {
				if (stack.Count == 0)
					return new MemoryStream();
				// A popped stream leaves the pool until pushed back. Pushed streams are not reset
				// here, so they keep their earlier contents and position.
				return stack.Pop();
			}
		}

		public void Push(MemoryStream stream)
		{
			lock (stack)
				stack.Push(stream);
		}

		#endregion

        #region IDisposable implementation

        public void Dispose()
        {
            lock (stack)
            {
                // Clear drops the references without disposing the pooled streams.
                stack.Clear();
            }
        }

        #endregion
	}

	public class ThreadUnsafeStack : System.IDisposable, MemoryStreamStack
	{
		Stack<MemoryStream> stack = new Stack<MemoryStream>();

		public ThreadUnsafeStack()
		{
		}
		
		#region MemoryStreamStack implementation

		public MemoryStream Pop()
		{
				if (stack.Count == 0)
					return new MemoryStream();
				return stack.Pop();
		}
		
		public void Push(MemoryStream stream)
		{
				stack.Push(stream);
		}

        #endregion

        #region IDisposable implementation

        public void Dispose()
        {
            stack.Clear();
        }

        #endregion
	}

	public class AllocationStack : System.IDisposable, MemoryStreamStack
	{
		public AllocationStack()
		{
		}
		
		#region MemoryStreamStack implementation

		public MemoryStream Pop()
		{
				return new MemoryStream();
		}
		
		/// <summary>
		/// Pushed streams are discarded, since Pop always allocates a new one.
		/// </summary>
		public void Push(MemoryStream stream)
		{
		}

		#endregion

		#region IDisposable implementation
		
		public void Dispose()
		{
		}

		#endregion
	}
}
