/*
 * Hands out port numbers from a fixed pool of ten through one process-wide instance. GetPort takes
 * the port at the head of a queue and ReleasePort adds a port at the tail, both while holding a
 * lock on the queue. A port is reused only after a caller releases it.
 */
using System;
using System.Collections.Generic;
using PelcoPlugin.Exceptions;

namespace PelcoPlugin.Helpers
{
    public class PortManager
    {
        /// <summary>
        /// The free ports, in the order they will be handed out; 7192 comes first at start.
        /// </summary>
        Queue<uint> _availablePorts;

        private PortManager() {
            // Create a collection of port numbers we're allowed to use for RTSP
            _availablePorts = new Queue<uint>(new uint[] { 7192,
                                                       7196,
                                                       7200,
                                                       7204,
                                                       7208,
                                                       7212,
                                                       7216,
                                                       7220,
                                                       7224,
                                                       7228
                                                     });
        }

        private static object syncRoot = new Object();
        private static PortManager _instance;
        /// <summary>
        /// Double-checked locking, so concurrent first calls create just one instance.
        /// </summary>
        public static PortManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (syncRoot)
                    {
                        if (_instance == null)
                            _instance = new PortManager();
                    }
                }

                return _instance;
            }
        }

        public uint GetPort()
        {
            PelcoVideo.Log.Info("PortManager GetPort Start");
            uint portNumber;
            // The first two calls return 7192 and 7196; an eleventh call with none released throws
            // NoAvailablePortsException.
            lock (_availablePorts)
            {
                if (_availablePorts.Count > 0)
                {
                    portNumber = _availablePorts.Dequeue();
                }
                else
                {
                    throw new NoAvailablePortsException("No available ports left");
                }
            }
            PelcoVideo.Log.Info("PortManager GetPort port=" + portNumber.ToString() + " Complete");
            return portNumber;
        }

        /// <summary>
        /// Accepts any number, even one outside the pool or one already free, and adds it at the
        /// tail; a port released twice is queued twice. If all ten are taken, releasing 7192 makes
        /// it the next one returned.
        /// </summary>
        public void ReleasePort(uint portNumber)
        {
            PelcoVideo.Log.Info("PortManager ReleasePort portNumber=" + portNumber.ToString() + " Start");
            lock (_availablePorts) {
                _availablePorts.Enqueue(portNumber);
            }
            PelcoVideo.Log.Info("PortManager ReleasePort portNumber=" + portNumber.ToString() + " Complete");
        }
    }
}
