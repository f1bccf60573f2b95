/*
 * Wraps a native surface-reader handle created in the constructor. Explicit disposal destroys the
 * handle directly and clears the pointer, while finalization calls Release.
 */
namespace Dranetia.Mpf
{
    public partial class SurfaceReader : Wrapper
    {
        protected unsafe NativeSurfaceReader* _surface;

        public unsafe SurfaceReader()
        {
            NativeSurfaceReader* holder = (NativeSurfaceReader*)Module1.@new(4u);
            _surface = holder != null ? Module1.InitSurfaceReaderPtrHolder(holder, null, 0) : null;
        }

        private unsafe void DisposeCore()
        {
            // The null check covers a failed allocation in the constructor as well as a repeated
            // Dispose. Clearing the pointer afterwards makes a second call a no-op.
            if (_surface != null)
                Module1.DestroySurfaceReaderHandle(_surface, 1u);
            _surface = null;
        }

        private void FinalizeCore()
        {
            Release();
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                    DisposeCore();
                else
                    FinalizeCore();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
    }
}
