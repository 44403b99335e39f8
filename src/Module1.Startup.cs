/*
 * Holds the module's startup and shutdown state: flags, counters, two exit lists of encoded
 * function pointers, a GCHandle slot for one managed object, and a facet-node destructor.
 * Functions are added to the app-domain exit list by _atexit_m_appdomain and run by RunExitList in
 * reverse order. InitializeModule starts the default app domain, sets up its exit list, and
 * registers for unload, in that order.
 */
using System;
using System.Runtime.InteropServices;

internal partial class Module1
{
    internal static uint __native_dllmain_reason = uint.MaxValue;

    internal static uint __native_vcclrit_reason = uint.MaxValue;

    internal static __enative_startup_state __native_startup_state;

    internal static bool PerProcessInitialized;

    internal static bool NativeInitialized;

    internal static bool NativeStartedByModule;

    internal static bool NativeUnloadRegistered;

    internal static int AppDomainCount;

    internal unsafe static delegate*<void>* OnExitBegin;

    internal unsafe static delegate*<void>* OnExitEnd;

    internal static uint ExitListSize;

    internal unsafe static std._Fac_node* FacetListHead;

    // The module has no per-process or native initializers of its own.
    internal static bool HasPerProcessInit()
    {
        return false;
    }

    internal static bool HasNativeInit()
    {
        return false;
    }

    internal unsafe static void InitializeModule(CrtImplementationDetails.LanguageSupport* languageSupport)
    {
        StartDefaultAppDomain(languageSupport);
        _initatexit_app_domain();
        // NativeUnloadRegistered is set only after RegisterForUnload returns, so an exception
        // there leaves it false.
        RegisterForUnload(languageSupport);
        NativeUnloadRegistered = true;
    }

    internal static void InitializeDefaultAppDomain()
    {
        _initatexit_m();
    }

    internal unsafe static void UninitializeDefaultDomain()
    {
        ShutdownNativeRuntime(null);
    }

    internal unsafe static void _app_exit_callback()
    {
        RunExitList(__onexitbegin_app_domain, __onexitend_app_domain);
    }

    internal unsafe static void _exit_callback()
    {
        RunExitList(OnExitBegin, OnExitEnd);
    }

    internal unsafe static void RunExitList(delegate*<void>* begin, delegate*<void>* end)
    {
        // The list and its entries are stored encoded. Entries run from the last added to the first.
        begin = (delegate*<void>*)_decode_pointer(begin);
        end = (delegate*<void>*)_decode_pointer(end);
        // The pointers are compared only after decoding. With three entries, end − begin is 3, and
        // the entries run at 2, 1 and then 0.
        while (end > begin)
        {
            end--;
            ((delegate*<void>)_decode_pointer(*end))();
        }
    }

    internal unsafe static int _atexit_m_appdomain(delegate*<void> pf)
    {
        delegate*<void>* begin = (delegate*<void>*)_decode_pointer(__onexitbegin_app_domain);
        delegate*<void>* end = (delegate*<void>*)_decode_pointer(__onexitend_app_domain);
        // A full list is not grown; the call returns -1 and the function is not added.
        if (end - begin >= __exit_list_size_app_domain)
        {
            return -1;
        }
        *end = (delegate*<void>)_encode_pointer(pf);
        __onexitend_app_domain = (delegate*<void>*)_encode_pointer(end + 1);
        return 0;
    }

    internal unsafe static object GetManagedObject()
    {
        // An empty slot gives null rather than a handle lookup.
        return (ManagedValueHandle == null) ? null : GCHandle.FromIntPtr(new IntPtr(ManagedValueHandle)).Target;
    }

    internal unsafe static void StoreManagedObject(object value)
    {
        // The object is held by a GCHandle until FreeManagedObject frees it.
        ManagedValueHandle = GCHandle.ToIntPtr(GCHandle.Alloc(value)).ToPointer();
    }

    internal unsafe static void FreeManagedObject()
    {
        if (ManagedValueHandle != null)
        {
            GCHandle.FromIntPtr(new IntPtr(ManagedValueHandle)).Free();
            // Clearing the slot makes a second FreeManagedObject call do nothing.
            ManagedValueHandle = null;
        }
    }

    internal unsafe static void FacetNodeDestructor(std._Fac_node* node)
    {
        // The facet pointer sits at +4 of the node, as InitFacetNode lays it out.
        DecrementFacetReference(*(std.locale.facet**)((byte*)node + 4));
    }
}
