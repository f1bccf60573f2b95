/*
 * Holds raw pointers to a native arbiter and agent plus the managed callback interface; disposal
 * calls ReleaseNative only on the explicit path.
 */
using System;
using System.Runtime.InteropServices;

namespace PrineRo
{
	public partial class EventArbiterNet : IDisposable      
	{															  
		unsafe EventArbiter* m_pEventArbiter;// Pointer to a native caller agent
 		unsafe NativeEventAgent* m_pNativeEventAgent;
		IEventAgentNet   m_pAgentNet;  // Interface pointer to C# callback handler

		// Unmanaged stuff since we're using a pointer above
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// If not disposing, DON'T touch the managed references
			// held by the class members!!!!!!
			if(disposing)
			{
				// Reached only when disposing is true, as from the public Dispose.
				ReleaseNative();
			}
		}

		// Implement IDisposable
		public void Dispose()
		{
			Dispose(true);
			// Runs after cleanup so the GC skips finalizing this object.
			GC.SuppressFinalize(this);
		}
	}
}
