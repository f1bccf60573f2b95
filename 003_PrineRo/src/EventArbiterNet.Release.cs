/*
 * Releases the native arbiter and agent, each only when it was made, and clears the pointers.
 */
namespace PrineRo
{
	public partial class EventArbiterNet
	{
		unsafe void ReleaseNative()
		{
			if (m_pEventArbiter != null)
			{
				EventArbiter.Delete(m_pEventArbiter);
				m_pEventArbiter = null;
			}
			if (m_pNativeEventAgent != null)
			{
				NativeEventAgent.Delete(m_pNativeEventAgent);
				m_pNativeEventAgent = null;
			}
			m_pAgentNet = null;
		}
	}
}
