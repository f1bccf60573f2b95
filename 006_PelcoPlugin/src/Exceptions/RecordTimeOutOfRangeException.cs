/*
 * Exception that RecordTime.Validate throws for values outside 0 to 100, with the usual four
 * exception constructors.
 */
using System;
using System.Runtime.Serialization;

namespace PelcoPlugin.Exceptions
{
    [Serializable]
    public class RecordTimeOutOfRangeException : Exception
    {
        public RecordTimeOutOfRangeException() { }
        public RecordTimeOutOfRangeException(string message) : base(message) { }
        public RecordTimeOutOfRangeException(string message, Exception inner) : base(message, inner) { }
        /// <summary>
        /// Rebuilds the exception from serialized data, so it keeps its message when it is
        /// serialized.
        /// </summary>
        protected RecordTimeOutOfRangeException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
