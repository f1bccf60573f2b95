/*
 * Keeps one shared manager, created on first access, and runs a blocking event poll. StartPolling
 * logs into a system manager, starts an event manager, and then loops, handing each polled
 * response and event to an agent that prints it. StartPolling does not return until StopPolling
 * clears the flag that the loop checks, so StopPolling has to be called from a different thread.
 * Once the loop ends, or a poll throws, the event manager is stopped.
 */
using PrineRo;
using System;

namespace PelcoPlugin.StateMonitoring
{
		public class CameraStateManager
		{
				/// <summary>
				/// The field is volatile so that a thread which sees a non-null reference outside
				/// the lock also sees a fully built instance.
				/// </summary>
				private static volatile CameraStateManager _instance;
				public static CameraStateManager Instance
				{
						get
						{
								if (_instance == null)
								{
										lock (_syncRoot)
										{
												// This second check inside the lock stops two
												// threads that both passed the outer check from each
												// creating an instance.
												if (_instance == null)
												{
														_instance = new CameraStateManager();
												}
										}
								}

								return _instance;
						}
				}

				// We now have a lock object that we will use when synchronizing access to the 
				// Singleton instance.
				private static object _syncRoot = new Object();

				private volatile bool pollingIsActive;

				private CameraStateManager()
				{
						pollingIsActive = false;
				}

				public void StartPolling(string ip, string port, string smIp, string smPort, string userName, string password)
				{
						SystemManagerWrapperNet systemManager = new SystemManagerWrapperNet();
						systemManager.SetSMAddress(smIp, int.Parse(smPort));
						systemManager.UserLogin(userName, password);

						MyEventAgentNet eventAgent = null;

						EventManagerNet eventManager = new EventManagerNet(ip, port, eventAgent, false, smIp, smPort);		

						eventManager.Start(31);
						string sResponse = string.Empty;
						EventNet eventNet = null;

						eventAgent = new MyEventAgentNet();

						pollingIsActive = true;
						// The loop keeps calling PollEvent with no pause and forwards only the
						// polls that return true.
						try
						{
								while (pollingIsActive)
								{
										if (eventManager.PollEvent(ref sResponse, ref eventNet))
										{
												eventAgent.NotifyEvent(sResponse, eventNet);
										}
								}
						}
						finally
						{
								eventManager.Stop();
						}
				}


				public void StopPolling()
				{
						pollingIsActive = false;
				}

		}//End of Class
}
