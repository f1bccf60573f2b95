/*
 * Exception type for the case where no port is available, with the usual four exception
 * constructors.
 */
using System;
using System.Runtime.Serialization;

namespace PelcoPlugin.Exceptions
{
    [Serializable]
    public class NoAvailablePortsException : Exception
    {
        public NoAvailablePortsException() { }
        public NoAvailablePortsException(string message) : base(message) { }
        public NoAvailablePortsException(string message, Exception inner) : base(message, inner) { }
        /// <summary>
        /// Rebuilds the exception from serialized data, which the Serializable attribute relies on.
        /// </summary>
        protected NoAvailablePortsException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
