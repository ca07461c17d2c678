/*
 * Collects objects in a list and, on Dispose, disposes each one that implements IDisposable in
 * insertion order, skipping the others.
 */
namespace msclr.interop
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.InteropServices;

	internal class marshal_context : IDisposable
	{
		internal readonly LinkedList<object> _clean_up_list = new LinkedList<object>();

		public marshal_context()
		{

		}

		private void clean_up()
		{
			LinkedList<object>.Enumerator _enumerator = _clean_up_list.GetEnumerator();
			// The list is not cleared here, so a second Dispose call disposes the same entries
			// again.
			while (_enumerator.MoveNext())
			{
				IDisposable _as_disposable = _enumerator.Current as IDisposable;
				if (_as_disposable != null)
				{
					_as_disposable.Dispose();
				}
			}
		}

		/// <summary>
		/// Only a true argument cleans up; false releases nothing.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				// Releases the managed resource.
				clean_up();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
