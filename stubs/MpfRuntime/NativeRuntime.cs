/*
 * STAND-IN for the pieces of the native C++ runtime that the Dranetia.Mpf glue (Module1) names:
 * the C++/CLI start-up state, the standard library's locale, exception and string holder types,
 * and the handle slots that keep managed objects for native code. They are plain types with the
 * 32-bit sizes the glue assumes; nothing here is the real runtime.
 */
using System.Runtime.InteropServices;

namespace CrtImplementationDetails
{
    internal static class Progress
    {
        internal enum State
        {
            Idle,
            Started,
            Completed
        }
    }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct LanguageSupport
    {
    }
}

namespace Native
{
    internal struct locale
    {
        [StructLayout(LayoutKind.Sequential, Size = 8)]
        internal struct facet
        {
        }
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct _Fac_node
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct exception
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 40)]
    internal struct logic_error
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 40)]
    internal struct runtime_error
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct _Container_base_aux
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct NarrowStringHolder
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct WideStringHolder
    {
    }
}

namespace msclr
{
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct SinkProxyHolder
    {
    }
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct StringHandleSlot
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct SinkProxyHandle
{
}

internal struct _EXCEPTION_POINTERS
{
}

internal struct HINSTANCE__
{
}

internal enum __enative_startup_state
{
    __uninitialized,
    __initializing,
    __initialized
}
