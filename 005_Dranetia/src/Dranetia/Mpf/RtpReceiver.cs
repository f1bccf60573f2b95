/*
 * Typed view of the pipeline's RTP receiver component. It publishes the name used to find it and
 * the string keys of its parameters. Only explicit disposal calls Release.
 */
namespace Dranetia.Mpf
{
    public class RtpReceiver : MediaObject
    {
        /// <summary>
        /// Pipeline.OnSetPointer passes this name to FindObjectByName.
        /// </summary>
        public static readonly string Name = "Mpf_RtpReceiver";

        public static readonly string SourceAddressParam = "Source";
        public static readonly string DestinationAddressParam = "Destination";
        public static readonly string LocalAddressParam = "SessionDescription";
        public static readonly string PortParam = "Port";
        public static readonly string PacketReceiptTimeoutParam = "PacketReceiptTimeout";

        private void DisposeCore()
        {
            Release();
        }

        /// <summary>
        /// On the finalizer path (disposing false), only base.Dispose runs, with no Release.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                    DisposeCore();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
    }
}
