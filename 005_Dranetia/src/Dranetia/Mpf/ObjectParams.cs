/*
 * Wraps a native object-parameters handle that is created in the constructor and released on
 * disposal by both the dispose path and the finalizer path. Parameter names are strings such as
 * MemoryPoolBufferSizeParam, and boolean values are written as the numbers in TrueParamValue and
 * FalseParamValue.
 */
namespace Dranetia.Mpf
{
    public partial class ObjectParams : Wrapper
    {
        public static uint TrueParamValue = 1;
        public static uint FalseParamValue = 0;

        public static readonly string MemoryPoolBufferSizeParam = "MEMORY_POOL_BUFFER_SIZE_PARAM";

        protected unsafe NativeObjectParams* _native;

        public unsafe ObjectParams()
        {
            NativeObjectParams* holder = (NativeObjectParams*)Module1.@new(4u);
            // If the allocation returns null, the init call is skipped and _native stays null.
            _native = holder != null ? Module1.InitObjectParamsPtrHolder(holder, null, 0) : null;
        }

        private void DisposeCore()
        {
            Release();
        }

        private void FinalizeCore()
        {
            Release();
        }

        /// <summary>
        /// Both paths call Release. base.Dispose runs in finally, so it runs even when Release
        /// throws.
        /// </summary>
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
