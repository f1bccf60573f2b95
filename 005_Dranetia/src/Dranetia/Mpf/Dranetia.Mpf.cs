/*
 * Turns a native error record and its chain of causes into one managed exception message, and
 * gives native wrappers and factories a shared disposal pattern. BuildNativeMessage reads each
 * record through Module1 accessors and follows the external-cause pointer until it is null. All
 * three classes route Dispose() through a virtual Dispose(bool), and Wrapper adds overridable
 * release hooks.
 */
using System;
using System.Runtime.InteropServices;

namespace Dranetia.Mpf
{
    public class MpfException : Exception, IDisposable
    {
        /// <summary>
        /// The message is built before the base constructor runs, so the native record only has to
        /// stay valid during this call; InnerException stays null.
        /// </summary>
        internal unsafe MpfException(string message, PD_BASE.PdException* innerException) :
            base(BuildNativeMessage(message, innerException))
        {
        }

        public MpfException(string message, Exception innerException) :
            base(message, innerException)
        {
        }

        public MpfException(string message) :
            base(message)
        {
        }

        /// <summary>
        /// Lets subclasses build the same formatted text for their own messages.
        /// </summary>
        protected unsafe string AppendNativeMessage(string message, PD_BASE.PdException* innerException)
        {
            return BuildNativeMessage(message, innerException);
        }

        private static unsafe string BuildNativeMessage(string message, PD_BASE.PdException* innerException)
        {
            string   errorInfo;
            string   errmsg;
            string   nextErrorInfoFormat = "\nerror {0}: '{1}' in {2}: line {3}";
            // The array is reused for every record, and all four slots are overwritten each time.
            object[] nextErrorInfoArgs   = new object[4];

            errmsg = ToManagedString(Module1.AccessPdExceptionMessagePtr(innerException));
            errorInfo = ToManagedString(Module1.AccessPdExceptionErrorTypePtr(innerException));

            nextErrorInfoArgs[0] = Module1.AccessPdExceptionErrorIdPtr(innerException);
            nextErrorInfoArgs[1] = errmsg;
            nextErrorInfoArgs[2] = ToManagedString(Module1.AccessPdExceptionFilenamePtr(innerException));
            nextErrorInfoArgs[3] = Module1.AccessPdExceptionLineNumberPtr(innerException);
            errorInfo = errorInfo + string.Format(
                nextErrorInfoFormat,
                nextErrorInfoArgs
            );
            PD_BASE.PdException* nextCause = Module1.AccessPdExceptionExtCausePtr(innerException);
            // The loop ends only when a record's cause pointer is null.
            while (nextCause != null)
            {
                nextErrorInfoArgs[0] = Module1.AccessPdExceptionErrorIdPtr(nextCause);
                nextErrorInfoArgs[1] = ToManagedString(Module1.AccessPdExceptionMessagePtr(nextCause));
                nextErrorInfoArgs[2] = ToManagedString(Module1.AccessPdExceptionFilenamePtr(nextCause));
                nextErrorInfoArgs[3] = Module1.AccessPdExceptionLineNumberPtr(nextCause);
                errorInfo = errorInfo + string.Format(
                    nextErrorInfoFormat,
                    nextErrorInfoArgs
                );
                nextCause = Module1.AccessPdExceptionExtCausePtr(nextCause);
            }
            return string.Format(
                "{0}\n{1}\n{2}",
                message,
                errmsg,
                errorInfo
            );
        }

        private static unsafe string ToManagedString(sbyte* text)
        {
            // A null pointer gives a null string, which string.Format renders as empty text.
            return Marshal.PtrToStringAnsi((IntPtr)text);
        }

        private void disposeThisManagedObject()
        {
        }

        /// <summary>
        /// disposing is true only when called from Dispose(); subclasses override this and should
        /// call the base.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                disposeThisManagedObject();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Suppressing finalization after cleanup stops a finalizer in a subclass from
            // releasing the same resources again.
            GC.SuppressFinalize(this);
        }
    }

    public abstract partial class Wrapper : IDisposable
    {
        public Wrapper()
        {
        }

        private void disposeThisManagedObject()
        {
        }

        /// <summary>
        /// Release does not dispose the object; it asks subclasses to drop what they hold through
        /// OnRelease, and then frees this wrapper's native holder.
        /// </summary>
        public virtual void Release()
        {
            // OnRelease is 'virtual' and gets called to let any
            // subclasses know they're req'd to release pointers.
            OnRelease();
            ReleasePointer();
        }

        protected virtual void OnRelease()
        {
            // to be overridden by subclasses
        }

        protected virtual void OnSetPointer()
        {
            // to be overridden by subclasses
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                disposeThisManagedObject();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public class Factory : IDisposable
    {
        /// <summary>
        /// The constructor is internal, so code outside this assembly can neither create nor derive
        /// a Factory.
        /// </summary>
        internal Factory()
        {
        }

        private void disposeThisManagedObject()
        {
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                disposeThisManagedObject();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
