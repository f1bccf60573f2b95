/*
 * Wraps a native template handle created in the constructor. Both disposal paths release it, and
 * then the base disposal always runs.
 */
namespace Dranetia.Mpf
{
    public partial class Template : Wrapper
    {
        protected unsafe NativeTemplate* _template;

        public unsafe Template()
        {
            NativeTemplate* holder = (NativeTemplate*)Module1.@new(4u);
            // If the allocation is null, _template stays null and the init helper is not called.
            _template = holder != null ? Module1.InitTemplatePtrHolder(holder, null, 0) : null;
        }

        private void DisposeCore()
        {
            Release();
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
