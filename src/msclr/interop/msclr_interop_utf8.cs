/*
 * Holds unmanaged string memory and frees it on Dispose. UnicodeStringMarshaler copies a managed
 * string into an HGlobal UTF-16 block and hands its address to the caller. AnsiStringMarshaler
 * frees its block through Module1.ReleaseMemoryBlock, which calls FreeHGlobal.
 */
using System;
using System.Runtime.InteropServices;

namespace msclr.interop
{
	internal class context_node_base
	{
		public context_node_base()
		{
		}

		public static bool _Needs_Context = true;
	}
}

namespace msclr.interop
{
	internal class AnsiStringMarshaler : context_node_base, IDisposable
	{
		private unsafe void _raii_cleanup()
		{
			Module1.ReleaseMemoryBlock((void*)_ptr);
		}

		private unsafe void _explicit_cleanup()
		{
			Module1.ReleaseMemoryBlock((void*)_ptr);
		}

		protected virtual unsafe void Dispose(bool disposing)
		{
			if (disposing)
			{
				Module1.ReleaseMemoryBlock((void*)_ptr);
				// Clearing the pointer makes a second Dispose pass zero to FreeHGlobal, which then
				// does nothing.
				_ptr = null;
			}
			else
			{
				_explicit_cleanup();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private unsafe sbyte* _ptr;
	}
}

namespace msclr.interop
{
	internal class UnicodeStringMarshaler : context_node_base, IDisposable
	{
		public unsafe UnicodeStringMarshaler(char** _to_object, string _from_object)
		{
			// The pointer written to *_to_object is valid only until Dispose frees the block.
			_ip = Marshal.StringToHGlobalUni(_from_object);
			*_to_object = (char*)_ip.ToPointer();
		}

		private void _raii_cleanup()
		{
			cleanup();
		}

		private void cleanup()
		{
			// Frees when the handle is set and resets it, so disposing twice frees the block once.
			if (_ip != IntPtr.Zero)
				Marshal.FreeHGlobal(_ip);
			_ip = IntPtr.Zero;
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				cleanup();
			}
			else
			{
				cleanup();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private IntPtr _ip;
	}
}
