/*
 * Prints every polled event to the console. Each event gets a running count and common header
 * fields, then extra fields chosen by the numeric event type, and then the raw response text.
 * Types 1 and 2 list every entry of the alarm-or-relay array, and type 1 also shows the associated
 * camera and a severity for each entry. Type 4 shows the alarm state, and type 8 adds the
 * analytics severity to it. Any other type prints only the header and the details.
 */
using PrineRo;

namespace PelcoPlugin.StateMonitoring
{
		class MyEventAgentNet : IEventAgentNet
		{
				/// <summary>
				/// The counter starts at zero and is pre-incremented, so the first event is printed
				/// as number 1.
				/// </summary>
				private int nCounter;
				#region IEventAgentNet Members

				public void NotifyEvent(string sResponse, EventNet eventNet)
				{
				System.Console.Write("\nNotify EVENT {0}:\n", ++nCounter);
				System.Console.Write("\tUDN: {0}\n", eventNet.m_sUdn);
				System.Console.Write("\tService ID: {0}\n", eventNet.m_sServiceId);
				System.Console.Write("\tUTC Time: {0}\n", eventNet.m_sUtcTime);
				System.Console.Write("\tType: {0}\n", eventNet.m_nType);
				System.Console.Write("\tFriendly Name: {0}\n", eventNet.m_sDeviceFriendlyName);

				if (eventNet.m_nType == 1)
				{
						System.Console.Write("\tAssociated Camera UDN: {0}\n", eventNet.m_sAssociateCameraUdn);

						// GetLength(0) is the length of the first dimension, so every entry is
						// printed. An empty array prints no alarm lines.
						for (int i = 0; i < eventNet.m_alarmOrRelayInfo.GetLength(0); i++)
						{
								System.Console.Write("\tAlarm ID: {0}\n", eventNet.m_alarmOrRelayInfo[i].m_nId);
								System.Console.Write("\t\tSeverity: {0}\n", eventNet.m_alarmOrRelayInfo[i].m_nSeverity);
								System.Console.Write("\t\tChanged: {0}\n", eventNet.m_alarmOrRelayInfo[i].m_bChanged ? "Yes" : "No");
								System.Console.Write("\t\tState: {0}\n", eventNet.m_alarmOrRelayInfo[i].m_bState ? "On" : "Off");
						}
				}
				else if (eventNet.m_nType == 2)
				{
						for (int i = 0; i < eventNet.m_alarmOrRelayInfo.GetLength(0); i++)
						{
								System.Console.Write("\tAlarm ID: {0}\n", eventNet.m_alarmOrRelayInfo[i].m_nId);
								System.Console.Write("\t\tChanged: {0}\n", eventNet.m_alarmOrRelayInfo[i].m_bChanged ? "Yes" : "No");
								System.Console.Write("\t\tState: {0}\n", eventNet.m_alarmOrRelayInfo[i].m_bState ? "On" : "Off");
						}
				}
				else if (eventNet.m_nType == 4)
				{
						System.Console.Write("\tAlarm State: {0}\n", eventNet.m_bAlarmState ? "On" : "Off");
				}
				else if (eventNet.m_nType == 8)
				{
						System.Console.Write("\tAlarm State: {0}\n", eventNet.m_bAlarmState ? "On" : "Off");
						System.Console.Write("\tSeverity: {0}\n", eventNet.m_nVideoAnalyticsSeverity);
				}

				System.Console.Write("EVENT Details:\n{0}\n", sResponse);
				}

				#endregion
		}
}
