/*
 * Typed view of the pipeline's WPF renderer component, with its lookup name and parameter keys.
 * Release happens only on explicit disposal.
 */
namespace Dranetia.Mpf
{
    public class WpfRenderer : MediaObject
    {
        /// <summary>
        /// Key that Pipeline.OnSetPointer uses to find the renderer by name.
        /// </summary>
        public static readonly string Name = "Mpf_WPFRenderer";

        public static readonly string AspectRatioParam = "AspectRatio";
        public static readonly string BufferReceiptTimeout = "BufferReceiptTimeout";

        private void DisposeCore()
        {
            Release();
        }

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
