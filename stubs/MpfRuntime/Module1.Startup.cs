/*
 * STAND-IN for the C++/CLI module start-up and shut-down state that the glue (Module1) reads and
 * sets: flags and counters, the list of functions to run when the application domain exits, and
 * the object that the glue locks on. Nothing here loads a native module.
 */
using System.Collections.Generic;

namespace CrtImplementationDetails
{
    internal class ThisModule
    {
    }
}

internal partial class Module1
{
    internal static unsafe Native._Fac_node* FacetListHead;
    internal static uint __native_dllmain_reason = uint.MaxValue;
    internal static uint __native_vcclrit_reason = uint.MaxValue;
    internal static int DomainRefCount;
    internal static bool PerProcessInitialized;
    internal static bool NativeInitialized;
    internal static bool NativeInitializedFromConstructor;
    internal static __enative_startup_state __native_startup_state;
    internal static bool LoaderLockHeld;
    internal static unsafe delegate* <void>* ExitListBegin;
    internal static unsafe delegate* <void>* ExitListEnd;
    internal static uint ExitListSize;

    private static readonly List<System.IntPtr> ExitFunctions = new List<System.IntPtr>();
    private static object PinnedObject;

    internal static bool HasPerProcessInit()
    {
        return false;
    }

    internal static bool HasNativeInit()
    {
        return false;
    }

    internal static unsafe void InitializeCore(CrtImplementationDetails.LanguageSupport* languageSupport)
    {
        PerProcessInitialized = true;
        NativeInitialized = true;
        IsInitialized = true;
    }

    internal static void InitializeDefaultDomain()
    {
        DomainProgress = CrtImplementationDetails.Progress.State.Completed;
    }

    internal static void UninitializeDefaultDomain()
    {
        DomainProgress = CrtImplementationDetails.Progress.State.Idle;
    }

    /// <summary>
    /// Keeps a function to run when the application domain exits; 0 when kept.
    /// </summary>
    internal static unsafe int _atexit_m_appdomain(delegate* <void> pf)
    {
        lock (ExitFunctions) { ExitFunctions.Add((System.IntPtr)pf); }
        return 0;
    }

    /// <summary>
    /// Runs the kept functions, the last kept first, once.
    /// </summary>
    internal static unsafe void _app_exit_callback()
    {
        System.IntPtr[] functions;
        lock (ExitFunctions)
        {
            functions = ExitFunctions.ToArray();
            ExitFunctions.Clear();
        }
        for (int i = functions.Length - 1; i >= 0; i--)
        {
            ((delegate* <void>)functions[i])();
        }
    }

    internal static void _exit_callback()
    {
        _app_exit_callback();
    }

    internal static void StorePinnedObject(object value)
    {
        PinnedObject = value;
    }

    internal static object GetPinnedObject()
    {
        return PinnedObject;
    }

    internal static void ReleasePinnedObject()
    {
        PinnedObject = null;
    }

    /// <summary>
    /// The facets registered here own nothing that needs freeing.
    /// </summary>
    internal static unsafe void DestroyFacetNodeContents(Native._Fac_node* node)
    {
    }
}
