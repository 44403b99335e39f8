/*
 * Runs the mixed-mode module's startup and shutdown bookkeeping, and exposes a flat,
 * native-callable surface over a cache of document records fetched from the GData documents
 * service. The GData* entry points cast an opaque proxy pointer to GoogleDocsInterface and hand it
 * to worker routines. The cache is a hand-laid vector of 2096-byte records at byte offset 84 of
 * the proxy, read through GetDocumentCountFromVector and GetDocumentInfoAt. FetchAllDocuments
 * fills a managed list, and ProcessRootDocuments then rebuilds the cache from that list, walking
 * folders recursively to build backslash-joined paths. Module load goes through
 * InitializeNativeAppDomain, which raises AppDomainCount and, on failure, undoes it through
 * CleanUpFailedLoad before rethrowing as a module load exception.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;

internal partial class Module1
{
    /// <summary>
    /// The first OnAppDomainUnload call that passes its gate sets this to 1 through
    /// Interlocked.Exchange. As a result, the exit callback and default-domain teardown run at most
    /// once until ResetExitLatch clears it again.
    /// </summary>
    [FixedAddressValueType] internal static int ExitLatch;

    /// <summary>
    /// This is one of four progress slots, A to D. In this class each slot is only written, and
    /// only by its matching Reset method, which puts it back to NotStarted.
    /// </summary>
    [FixedAddressValueType] internal static CrtImplementationDetails.Progress.State ProgressStateA;

    /// <summary>
    /// ClearUnloadPending sets this back to false. Nothing in this class sets it to true.
    /// </summary>
    [FixedAddressValueType] internal static bool UnloadPending;

    [FixedAddressValueType] internal static CrtImplementationDetails.Progress.State ProgressStateB;

    /// <summary>
    /// OnAppDomainUnload does nothing while this is 0. ResetExitRequested puts it back to 0, which
    /// closes that gate again.
    /// </summary>
    [FixedAddressValueType] internal static int AppExitRequested;

    [FixedAddressValueType] internal static CrtImplementationDetails.Progress.State ProgressStateC;

    [FixedAddressValueType] internal static CrtImplementationDetails.Progress.State ProgressStateD;

    /// <summary>
    /// Holds the capacity of the per-domain exit list, counted in entries. _initatexit_app_domain
    /// sets it to 32 for a 128-byte block, which gives 4 bytes per entry.
    /// </summary>
    [FixedAddressValueType] internal static uint __exit_list_size_app_domain;

    /// <summary>
    /// Start of the per-domain exit list. It is held in the encoded form returned by
    /// _encode_pointer, not as a raw address.
    /// </summary>
    [FixedAddressValueType] internal unsafe static delegate*<void>* __onexitbegin_app_domain;

    /// <summary>
    /// End marker of the per-domain list. It starts equal to the begin pointer, and equal begin and
    /// end mean the list is empty.
    /// </summary>
    [FixedAddressValueType] internal unsafe static delegate*<void>* __onexitend_app_domain;

    /// <summary>
    /// Raw GCHandle value read by GetManagedValue, where null means no value is held.
    /// SetManagedValue and IncrementInitCount both null it before storing a new object.
    /// </summary>
    [FixedAddressValueType] internal unsafe static void* ManagedValueHandle;

    /// <summary>
    /// Reference count paired with the shared managed object. IncrementInitCount and
    /// InitAndCheckManaged raise it, while DecrementInitCount and ReleaseInitCount lower it and
    /// free the object when it reaches 0.
    /// </summary>
    [FixedAddressValueType] internal static int InitCount;

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    public unsafe static extern void* _getFiberPtrId();

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("win32", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_amsg_exit", SetLastError = true)]
    public static extern void _amsg_exit(int p0);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    public static extern void __security_init_cookie();

    /// <summary>
    /// Uses StdCall, unlike most imports here, which are Cdecl or ThisCall. The argument is a wait
    /// time in milliseconds.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("win32", CallingConvention = CallingConvention.StdCall, EntryPoint = "Sleep", SetLastError = true)]
    public static extern void Sleep(uint p0);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("win32", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ThrowModuleLoadException", SetLastError = true)]
    public static extern void ThrowModuleLoadException(string p0, Exception p1);

    /// <summary>
    /// This overload takes only a message and binds to a separate native entry point,
    /// ThrowModuleLoadException2, so the overload chosen decides which routine runs.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("win32", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ThrowModuleLoadException2", SetLastError = true)]
    public static extern void ThrowModuleLoadException(string p0);

    [DllImport("win32", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeModuleHook", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void NativeModuleHook();

    [DllImport("win32", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ThrowNestedModuleLoadException", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void ThrowNestedModuleLoadException(Exception p0, Exception p1);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("win32", CallingConvention = CallingConvention.Cdecl, EntryPoint = "RegisterModuleUninitializer", SetLastError = true)]
    public static extern void RegisterModuleUninitializer(EventHandler p0);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("win32", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_cexit", SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void _cexit();

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("win32", CallingConvention = CallingConvention.Cdecl, EntryPoint = "terminate", SetLastError = true)]
    public static extern void terminate();

    /// <summary>
    /// ThisCall imports like this one take the object pointer as their first argument, so p0 is the
    /// instance being constructed, destroyed or queried.
    /// </summary>
    [DllImport("win32", CallingConvention = CallingConvention.ThisCall, EntryPoint = "DecrementFacetReference", SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern std.locale.facet* DecrementFacetReference(std.locale.facet* p0);

    /// <summary>
    /// Copy-constructs: p0 is the destination storage and p1 the source. The other ConstructCString
    /// overload takes a char pointer and binds to a different entry point.
    /// </summary>
    [DllImport("win32", CallingConvention = CallingConvention.ThisCall, EntryPoint = "ConstructCString", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern StdCString* ConstructCString(StdCString* p0, StdCString* p1);

    [SuppressUnmanagedCodeSecurity]
    [DllImport("win32", CallingConvention = CallingConvention.ThisCall, EntryPoint = "DestroyCString", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern void DestroyCString(StdCString* p0);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("win32", CallingConvention = CallingConvention.ThisCall, EntryPoint = "GetCStringData", SetLastError = true)]
    public unsafe static extern sbyte* GetCStringData(StdCString* p0);

    /// <summary>
    /// Bound to malloc, so it returns a raw block without running any constructor. RegisterFacet
    /// checks the result for null before writing into it.
    /// </summary>
    [DllImport("libc", CallingConvention = CallingConvention.Cdecl, EntryPoint = "malloc", SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern void* @new(uint p0);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("libc", CallingConvention = CallingConvention.Cdecl, EntryPoint = "free", SetLastError = true)]
    public unsafe static extern void delete(void* p0);

    [DllImport("libc", CallingConvention = CallingConvention.Cdecl, EntryPoint = "free", SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern void FreeNativeBlock(void* p0);

    /// <summary>
    /// Takes a lock-kind number. _Fac_tidy_m passes 0 and pairs this call with LockitRelease using
    /// the same number.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [DllImport("win32", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LockitAcquire", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern void LockitAcquire(int p0);

    [DllImport("win32", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LockitRelease", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void LockitRelease(int p0);

    [SuppressUnmanagedCodeSecurity]
    [DllImport("win32", CallingConvention = CallingConvention.ThisCall, EntryPoint = "ConstructException", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern std.exception* ConstructException(std.exception* p0, std.exception* p1);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("win32", CallingConvention = CallingConvention.ThisCall, EntryPoint = "DestroyException", SetLastError = true)]
    public unsafe static extern void DestroyException(std.exception* p0);

    [SuppressUnmanagedCodeSecurity]
    [DllImport("libc", CallingConvention = CallingConvention.Cdecl, EntryPoint = "abort", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern void abort();

    /// <summary>
    /// Both exit-list initializers pass their fresh block through this before storing it, so the
    /// list start is kept in encoded form.
    /// </summary>
    [DllImport("win32", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_encode_pointer", SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern void* _encode_pointer(void* p0);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("win32", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_decode_pointer", SetLastError = true)]
    public unsafe static extern void* _decode_pointer(void* p0);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("win32", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_encoded_null", SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern void* _encoded_null();

    [SuppressUnmanagedCodeSecurity]
    [DllImport("win32", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__FrameUnwindFilter", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("win32", CallingConvention = CallingConvention.ThisCall, EntryPoint = "ConstructCString2", SetLastError = true)]
    public unsafe static extern StdCString* ConstructCString(StdCString* p0, sbyte* p1);

    [SuppressUnmanagedCodeSecurity]
    [DllImport("win32", CallingConvention = CallingConvention.ThisCall, EntryPoint = "ConstructStdString", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern StdString* ConstructStdString(StdString* p0);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("win32", CallingConvention = CallingConvention.ThisCall, EntryPoint = "DestroyStdString", SetLastError = true)]
    public unsafe static extern void DestroyStdString(StdString* p0);

    [DllImport("win32", CallingConvention = CallingConvention.ThisCall, EntryPoint = "AssignStdString", SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern StdString* AssignStdString(StdString* p0, char* p1);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("win32", CallingConvention = CallingConvention.ThisCall, EntryPoint = "AppendStdString", SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern StdString* AppendStdString(StdString* p0, char* p1);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("win32", CallingConvention = CallingConvention.ThisCall, EntryPoint = "ResetStdString", SetLastError = true)]
    public unsafe static extern void ResetStdString(StdString* p0);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("win32", CallingConvention = CallingConvention.ThisCall, EntryPoint = "GetStdStringData", SetLastError = true)]
    public unsafe static extern char* GetStdStringData(StdString* p0);

    [DllImport("win32", CallingConvention = CallingConvention.ThisCall, EntryPoint = "GetStdStringLength", SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern uint GetStdStringLength(StdString* p0);

    [SuppressUnmanagedCodeSecurity]
    [DllImport("win32", CallingConvention = CallingConvention.ThisCall, EntryPoint = "CopyBlockCopier", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern BlockCopier* CopyBlockCopier(BlockCopier* p0, BlockCopier* p1);

    [DllImport("win32", CallingConvention = CallingConvention.ThisCall, EntryPoint = "GetExceptionWhat", SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern sbyte* GetExceptionWhat(std.exception* p0);

    [SuppressUnmanagedCodeSecurity]
    [DllImport("win32", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_wcsicmp", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern int _wcsicmp(char* p0, char* p1);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("win32", CallingConvention = CallingConvention.Cdecl, EntryPoint = "wcscpy_s", SetLastError = true)]
    public unsafe static extern int wcscpy_s(char* p0, uint p1, char* p2);

    [DllImport("win32", CallingConvention = CallingConvention.StdCall, EntryPoint = "OutputDebugStringW", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern void OutputDebugStringW(char* p0);

    /// <summary>
    /// Declared with the libc abort entry point, so every range check below that calls it ends the
    /// process instead of returning an error.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("libc", CallingConvention = CallingConvention.Cdecl, EntryPoint = "abort", SetLastError = true)]
    public static extern void _invalid_parameter_noinfo();

    [SuppressUnmanagedCodeSecurity]
    [DllImport("win32", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CxxUnregisterExceptionObject", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern void __CxxUnregisterExceptionObject(void* p0, int p1);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("win32", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CxxQueryExceptionSize", SetLastError = true)]
    public static extern int __CxxQueryExceptionSize();

    [SuppressUnmanagedCodeSecurity]
    [DllImport("win32", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CxxDetectRethrow", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern int __CxxDetectRethrow(void* p0);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("win32", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CxxRegisterExceptionObject", SetLastError = true)]
    public unsafe static extern int __CxxRegisterExceptionObject(void* p0, void* p1);

    [SuppressUnmanagedCodeSecurity]
    [DllImport("win32", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CxxExceptionFilter", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

    /// <summary>
    /// Uses StdCall, while the other __Cxx imports above are Cdecl.
    /// </summary>
    [DllImport("win32", CallingConvention = CallingConvention.StdCall, EntryPoint = "_CxxThrowException", SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public unsafe static extern void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("win32", CallingConvention = CallingConvention.ThisCall, EntryPoint = "ConstructException2", SetLastError = true)]
    public unsafe static extern std.exception* ConstructException(std.exception* p0);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("win32", CallingConvention = CallingConvention.ThisCall, EntryPoint = "ConstructException3", SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern std.exception* ConstructException(std.exception* p0, sbyte** p1);

    /// <summary>
    /// The size argument is a byte count. Record copies in this class pass 2096, which is one whole
    /// document record.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("libc", CallingConvention = CallingConvention.Cdecl, EntryPoint = "memcpy", SetLastError = true)]
    public unsafe static extern void* memcpy(void* p0, void* p1, uint p2);

    /// <summary>
    /// Also takes a byte count. GetLastErrorMsg multiplies its character count by 2 because the
    /// characters are 16 bits wide.
    /// </summary>
    [DllImport("libc", CallingConvention = CallingConvention.Cdecl, EntryPoint = "memset", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern void* memset(void* p0, int p1, uint p2);

    /// <summary>
    /// Uses StdCall. SendMessage wraps it and passes every argument through unchanged, returning
    /// the result as is.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("win32", CallingConvention = CallingConvention.StdCall, EntryPoint = "SendMessageW", SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int SendMessageW(WindowHandle* p0, uint p1, uint p2, int p3);

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsDllMainInitialized()
    {
        // uint.MaxValue is the "not yet set" marker for the recorded reason, so any other value,
        // including 0, counts as initialized.
        return __native_dllmain_reason != uint.MaxValue;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsDllMainProcessAttach()
    {
        // Reason 1 is the Win32 process-attach code, and 0 in the next method is process detach.
        // ShouldSkipNativeInit uses the same two codes.
        return __native_dllmain_reason == 1;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsDllMainProcessDetach()
    {
        return __native_dllmain_reason == 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsVcclritInitialized()
    {
        // Uses the same unset marker as IsDllMainInitialized, but applies it to the separate
        // vcclrit reason.
        return __native_vcclrit_reason != uint.MaxValue;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ShouldSkipNativeInit()
    {
        // Returns false only when the dllmain reason is 0 or 1 and the vcclrit reason is still
        // unset. Example: dllmain 1 with vcclrit MaxValue gives false, so init proceeds; dllmain 2
        // gives true; any set vcclrit reason gives true.
        return __native_dllmain_reason == uint.MaxValue || __native_vcclrit_reason != uint.MaxValue ||
            (__native_dllmain_reason != 1 && __native_dllmain_reason != 0);
    }

    internal unsafe static int DoNothing(void* cookie)
    {
        // Boxes a constant and keeps the box alive, which changes no module state. The cookie is
        // ignored, and the method always returns 0.
        GC.KeepAlive(int.MaxValue);
        return 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsNativeStartupPending()
    {
        // Startup counts as pending when either of two stages exists but is not done. The stages
        // are per-process init, and native init while startup is still __uninitialized. If startup
        // has moved past __uninitialized, the second clause is false even when NativeInitialized
        // is false.
        return (HasPerProcessInit() && !PerProcessInitialized) || (HasNativeInit() && !NativeInitialized && __native_startup_state == __enative_startup_state.__uninitialized);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsNativeUnloadRegistered()
    {
        return NativeUnloadRegistered;
    }

    internal static void ResetExitRequested()
    {
        // While this field is 0, OnAppDomainUnload returns without acting, whatever the latch
        // holds.
        AppExitRequested = 0;
    }

    internal static void ResetExitLatch()
    {
        // Reopens the once-only gate in OnAppDomainUnload. Without this reset, any later exit
        // request would see the latch at 1 and be ignored.
        ExitLatch = 0;
    }

    internal static void ClearUnloadPending()
    {
        UnloadPending = false;
    }

    internal static void ResetProgressStateC()
    {
        ProgressStateC = CrtImplementationDetails.Progress.State.NotStarted;
    }

    internal static void ResetProgressStateB()
    {
        ProgressStateB = CrtImplementationDetails.Progress.State.NotStarted;
    }

    internal static void ResetProgressStateD()
    {
        ProgressStateD = CrtImplementationDetails.Progress.State.NotStarted;
    }

    internal static void ResetProgressStateA()
    {
        ProgressStateA = CrtImplementationDetails.Progress.State.NotStarted;
    }

    internal unsafe static void StartDefaultAppDomain(CrtImplementationDetails.LanguageSupport* languageSupport)
    {
        // The message is stored in the handle before the step that may fail. That way, a later
        // GetHandleTarget on the same slot reports this stage if the following call throws.
        SetHandleTarget((GCHandleSlot*)languageSupport, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        InitializeDefaultAppDomain();
    }

    [DebuggerStepThrough]
    internal unsafe static void RegisterForUnload(CrtImplementationDetails.LanguageSupport* languageSupport)
    {
        SetHandleTarget((GCHandleSlot*)languageSupport, "The C++ module failed to load during registration for the unload events.\n");
        // OnAppDomainUnload becomes the uninitialize callback, and it only acts once
        // AppExitRequested is nonzero.
        RegisterModuleUninitializer(new EventHandler(OnAppDomainUnload));
    }

    internal static void RunAppExitCallback()
    {
        // CleanUpFailedLoad uses this wrapper. Unlike OnAppDomainUnload, it calls the callback
        // without checking either the exit flag or the latch.
        _app_exit_callback();
    }

    internal unsafe static int ShutdownNativeRuntime(void* cookie)
    {
        // Exit callbacks run before any state flag is cleared, so they still see the module as
        // initialized while they run.
        _exit_callback();
        PerProcessInitialized = false;
        // _cexit and the startup-state reset happen only when NativeStartedByModule is set.
        // Otherwise only PerProcessInitialized and NativeInitialized are cleared, and the native
        // startup state is left as it was.
        if (NativeStartedByModule)
        {
            _cexit();
            __native_startup_state = __enative_startup_state.__uninitialized;
            NativeStartedByModule = false;
        }
        NativeInitialized = false;
        return 0;
    }

    [PrePrepareMethod]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static void OnAppDomainUnload(object source, EventArgs arguments)
    {
        // Both checks are needed. The exit flag gates entry, and Exchange returns the old latch
        // value, so only the caller that sees 0 proceeds. Example: two threads arrive together;
        // one gets 0 and runs the body, while the other gets 1 and returns.
        if (AppExitRequested != 0 && Interlocked.Exchange(ref ExitLatch, 1) == 0)
        {
            // The decrement result is kept before the callback runs, so only the call that takes
            // AppDomainCount from 1 to 0 tears down the default domain.
            bool flag = Interlocked.Decrement(ref AppDomainCount) == 0;
            _app_exit_callback();
            if (flag)
            {
                UninitializeDefaultDomain();
            }
        }
    }

    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [DebuggerStepThrough]
    internal unsafe static void CleanUpFailedLoad(CrtImplementationDetails.LanguageSupport* languageSupport, Exception innerException)
    {
        try
        {
            // Undoes the increment made in InitializeNativeAppDomain, with the same teardown order
            // as OnAppDomainUnload. Without it, a failed load would leave AppDomainCount one too
            // high.
            bool flag = Interlocked.Decrement(ref AppDomainCount) == 0;
            RunAppExitCallback();
            if (flag)
            {
                UninitializeDefaultDomain();
            }
        }
        catch (Exception val)
        {
            // A failure during cleanup is raised together with the load failure that caused it, so
            // neither exception is lost. The untyped catch below passes null as the second
            // exception.
            ThrowNestedModuleLoadException(innerException, val);
        }
        catch
        {
            ThrowNestedModuleLoadException(innerException, null);
        }
    }

    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [DebuggerStepThrough]
    internal unsafe static void InitializeNativeAppDomain(CrtImplementationDetails.LanguageSupport* languageSupport)
    {
        // Records whether the domain count was raised, so cleanup runs only when there is an
        // increment to undo.
        bool flag = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            SetHandleTarget((GCHandleSlot*)languageSupport, "The C++ module failed to load.\n");
            RuntimeHelpers.PrepareConstrainedRegions();
            // The increment and the flag update sit in a finally inside a constrained region. A
            // thread abort therefore cannot land between them and leave the count raised while the
            // flag is still false.
            try
            {
            }
            finally
            {
                Interlocked.Increment(ref AppDomainCount);
                flag = true;
            }
            InitializeModule(languageSupport);
        }
        catch (Exception val)
        {
            if (flag)
            {
                CleanUpFailedLoad(languageSupport, val);
            }
            // The message read back is the stage text most recently stored in the handle, so it
            // names the step that failed. The original exception is passed along as the inner
            // exception.
            ThrowModuleLoadException(GetHandleTarget((GCHandleSlot*)languageSupport), val);
        }
        catch
        {
            if (flag)
            {
                CleanUpFailedLoad(languageSupport, null);
            }
            ThrowModuleLoadException(GetHandleTarget((GCHandleSlot*)languageSupport), null);
        }
    }

    internal unsafe static CrtImplementationDetails.LanguageSupport* AllocateNativeHandle(CrtImplementationDetails.LanguageSupport* languageSupport)
    {
        // The LanguageSupport block is reused as a handle slot. Its first word holds the handle
        // from here until FreeNativeHandle releases it.
        AllocateHandleSlot((GCHandleSlot*)languageSupport);
        return languageSupport;
    }

    internal unsafe static void FreeNativeHandle(CrtImplementationDetails.LanguageSupport* languageSupport)
    {
        FreeHandleSlot((GCHandleSlot*)languageSupport);
    }

    [DebuggerStepThrough]
    internal unsafe static GCHandleSlot* AllocateHandleSlot(GCHandleSlot* slot)
    {
        // Allocates a normal handle with no target. SetHandleTarget later points the handle at a
        // message string.
        System.IntPtr intPtr = (System.IntPtr)GCHandle.Alloc(null);
        *(void**)slot = intPtr.ToPointer();
        return slot;
    }

    [DebuggerStepThrough]
    internal unsafe static void FreeHandleSlot(GCHandleSlot* slot)
    {
        // The handle is rebuilt from the first 32 bits of the slot, and the slot is set to null
        // once the handle has been freed.
        System.IntPtr intPtr = new System.IntPtr(*(int*)slot);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Free();
        *(void**)slot = null;
    }

    [DebuggerStepThrough]
    internal unsafe static GCHandleSlot* SetHandleTarget(GCHandleSlot* slot, string text)
    {
        System.IntPtr intPtr = new System.IntPtr(*(int*)slot);
        GCHandle gCHandle = (GCHandle)intPtr;
        // Replaces the stored message while leaving the slot itself unchanged. The slot is
        // returned so calls can be chained.
        gCHandle.Target = text;
        return slot;
    }

    internal unsafe static string GetHandleTarget(GCHandleSlot* slot)
    {
        System.IntPtr intPtr = new System.IntPtr(*(int*)slot);
        GCHandle gCHandle = (GCHandle)intPtr;
        // The cast expects the target to be a string, which is what SetHandleTarget stores. A
        // handle whose target was never set yields null.
        return (string)gCHandle.Target;
    }

    [SpecialName]
    internal unsafe static std._Container_base_aux* AssignContainerBase(std._Container_base_aux* container, std._Container_base_aux* other)
    {
        // Assignment copies nothing from other and simply returns the left operand.
        return container;
    }

    internal unsafe static sbyte* GetLogicErrorWhat(std.logic_error* error)
    {
        // The message string object sits 12 bytes into the error object, and this returns a
        // pointer to its character data.
        sbyte* result = GetCStringData((StdCString*)((byte*)error + 12));
        return result;
    }

    internal unsafe static sbyte* GetRuntimeErrorWhat(std.runtime_error* error)
    {
        sbyte* result = GetCStringData((StdCString*)((byte*)error + 12));
        // Uses the same 12-byte offset as logic_error, so both error kinds keep their message
        // string at the same place.
        return result;
    }

    internal unsafe static void _AtModuleExit_m(delegate*<void> pf)
    {
        // Any nonzero result from registering the exit function ends the process through abort,
        // rather than carrying on without the cleanup queued.
        if (_atexit_m_appdomain(pf) != 0)
        {
            abort();
        }
    }

    internal unsafe static std._Fac_node* InitFacetNode(std._Fac_node* node, std._Fac_node* _Nextarg, std.locale.facet* _Facptrarg)
    {
        *(std._Fac_node**)node = _Nextarg;
        *(std.locale.facet**)((byte*)node + 4) = _Facptrarg;
        // A node is two 4-byte words: the next node at offset 0 and the facet pointer at offset 4.
        // This matches the 8-byte block that RegisterFacet allocates.
        return node;
    }

    internal unsafe static void _Fac_tidy_m()
    {
        std._Fac_node* node = null;
        // Lock kind 0 is used for both the acquire and the release.
        int num = 0;
        bool flag = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            RuntimeHelpers.PrepareConstrainedRegions();
            // Acquiring inside the finally of an empty try keeps the acquire and the flag update
            // together. The outer finally then releases only a lock that was really taken.
            try
            {
            }
            finally
            {
                LockitAcquire(num);
                flag = true;
            }
            // Nodes are unlinked head first: the head moves on before its old node is destroyed,
            // so FacetListHead never points at freed memory. Passing flags 1 also releases each
            // node's block.
            while (FacetListHead != null)
            {
                node = FacetListHead;
                FacetListHead = *(std._Fac_node**)FacetListHead;
                void* ptr = DestroyFacetNode(node, 1u);
            }
        }
        finally
        {
            if (flag)
            {
                LockitRelease(num);
            }
        }
    }

    internal unsafe static void* DestroyFacetNode(std._Fac_node* node, uint flags)
    {
        FacetNodeDestructor(node);
        // Bit 0 decides whether the memory is released after the destructor runs. With 0, only the
        // destructor runs, and the node address is returned either way.
        if ((flags & 1u) != 0)
        {
            delete(node);
        }
        return node;
    }

    internal unsafe static void RegisterFacet(std.locale.facet* facet)
    {
        // The tidy routine is registered only while the list is empty, so it is queued once for
        // each time the list fills up from empty.
        if (FacetListHead == null)
        {
            _AtModuleExit_m(&_Fac_tidy_m);
        }
        // The 8-byte block holds the two words laid out as in InitFacetNode.
        std._Fac_node* ptr = (std._Fac_node*)@new(8u);
        bool flag = false;
        std._Fac_node* result;
        try
        {
            if (ptr != null)
            {
                *(std._Fac_node**)ptr = FacetListHead;
                *(std.locale.facet**)((byte*)ptr + 4) = facet;
                result = ptr;
            }
            else
            {
                result = null;
            }
            // flag is set only after the node is filled in, so the finally frees the block only if
            // the try did not complete.
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                delete(ptr);
            }
        }
        FacetListHead = result;
    }

    [SpecialName]
    internal unsafe static ObjectCopier* AssignObjectCopier(ObjectCopier* copier, ObjectCopier* other)
    {
        return copier;
    }

    [DebuggerStepThrough]
    internal unsafe static System.ValueType GetManagedValue()
    {
        // A null handle means nothing is stored, so null is returned instead of converting a zero
        // handle.
        if (ManagedValueHandle != null)
        {
            System.IntPtr intPtr = new System.IntPtr(ManagedValueHandle);
            return (System.ValueType)GCHandle.FromIntPtr(intPtr);
        }
        return null;
    }

    [DebuggerStepThrough]
    internal unsafe static void SetManagedValue(object value)
    {
        ManagedValueHandle = null;
        StoreManagedObject(value);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    [DebuggerStepThrough]
    internal static bool HasManagedObject()
    {
        // Whether the object exists is judged by GetManagedObject, not by ManagedValueHandle.
        return GetManagedObject() != null;
    }

    [DebuggerStepThrough]
    internal unsafe static void IncrementInitCount()
    {
        // A missing object is replaced by a new one, and the count restarts at zero before
        // incrementing.
        if (!HasManagedObject())
        {
            object value = new object();
            ManagedValueHandle = null;
            StoreManagedObject(value);
            InitCount = 0;
        }
        // Example: the first call with no object stores a new one, sets the count to 0 and then to
        // 1. A second call makes it 2.
        InitCount++;
    }

    [DebuggerStepThrough]
    internal static void DecrementInitCount()
    {
        // The object is freed exactly when the count reaches 0. Example: a count of 2 drops to 1
        // and keeps the object, and the next call drops it to 0 and frees it.
        InitCount--;
        if (InitCount == 0)
        {
            FreeManagedObject();
        }
    }

    [DebuggerStepThrough]
    internal static void EnterManagedLock()
    {
        // Locks on the shared object returned by GetManagedObject. Monitor requires the matching
        // ExitManagedLock to be called on the same thread.
        Monitor.Enter(GetManagedObject());
    }

    [DebuggerStepThrough]
    internal static void ExitManagedLock()
    {
        Monitor.Exit(GetManagedObject());
    }

    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryEnterManagedLock()
    {
        bool result = false;
        // Unlike EnterManagedLock, this skips locking when no object exists and returns false, so
        // the caller knows there is nothing to release.
        if (HasManagedObject())
        {
            Monitor.Enter(GetManagedObject());
            result = true;
        }
        return result;
    }

    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryExitManagedLock()
    {
        bool result = false;
        // Mirrors TryEnterManagedLock: it only exits the monitor when an object exists, and it
        // reports whether it did.
        if (HasManagedObject())
        {
            Monitor.Exit(GetManagedObject());
            result = true;
        }
        return result;
    }

    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool InitAndCheckManaged()
    {
        // The increment creates the object if it is missing, so the check that follows tells
        // whether that succeeded.
        IncrementInitCount();
        return HasManagedObject();
    }

    [DebuggerStepThrough]
    internal static void ReleaseInitCount()
    {
        // Follows the same rule as DecrementInitCount: the object is freed when the count reaches
        // 0.
        InitCount--;
        if (InitCount == 0)
        {
            FreeManagedObject();
        }
    }

    [DebuggerStepThrough]
    internal unsafe static int _initatexit_m()
    {
        int result = 0;
        // 128 bytes for 32 entries gives 4 bytes per entry, and begin and end start equal, so the
        // list starts empty. The method returns 0 when no managed object could be obtained.
        if (InitAndCheckManaged())
        {
            System.IntPtr intPtr = Marshal.AllocHGlobal(128);
            OnExitBegin = (delegate*<void>*)_encode_pointer((void*)intPtr);
            OnExitEnd = OnExitBegin;
            ExitListSize = 32u;
            result = 1;
        }
        return result;
    }

    [DebuggerStepThrough]
    internal unsafe static int _initatexit_app_domain()
    {
        // Unlike _initatexit_m, this returns 1 even when the check fails and the list is left
        // unset.
        if (InitAndCheckManaged())
        {
            System.IntPtr intPtr = Marshal.AllocHGlobal(128);
            __onexitbegin_app_domain = (delegate*<void>*)_encode_pointer((void*)intPtr);
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32u;
        }
        return 1;
    }

    [DebuggerStepThrough]
    internal static System.ModuleHandle GetThisModuleHandle()
    {
        // ThisModule is used only as a type that lives in this module, which provides the handle
        // needed to resolve tokens.
        return typeof(CrtImplementationDetails.ThisModule).Module.ModuleHandle;
    }

    [DebuggerStepThrough]
    internal unsafe static delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
    {
        // The incoming function pointer actually carries a metadata token. Its value is cast to
        // int and resolved in this module, and the resolved method's entry point is returned.
        System.IntPtr intPtr = GetThisModuleHandle().ResolveMethodHandle((int)(void*)methodToken).GetFunctionPointer();
        return (delegate*<void*>)intPtr.ToPointer();
    }

    internal unsafe static int SendMessage(WindowHandle* hWnd, uint Msg, uint wParam, int lParam)
    {
        int result = SendMessageW(hWnd, Msg, wParam, lParam);
        return result;
    }

    internal unsafe static std._Aux_cont* AssignAuxContainer(std._Aux_cont* auxCont, std._Container_base_aux* _Pcont)
    {
        *(std._Container_base_aux**)auxCont = _Pcont;
        return auxCont;
    }

    internal unsafe static std._Container_base_aux* GetAuxContainer(std._Aux_cont* auxCont)
    {
        std._Container_base_aux* result = *(std._Container_base_aux**)auxCont;
        return result;
    }

    internal unsafe static std._Container_base_aux* AssignContainerBase(std._Container_base_aux* container)
    {
        return container;
    }

    internal unsafe static void ReleaseContainerBase(std._Container_base_aux* container)
    {
    }

    internal unsafe static std._Iterator_base_aux* ResetIteratorBase(std._Iterator_base_aux* iterator)
    {
        *(void**)iterator = null;
        // A zero first word marks the iterator as not attached to any container, which is exactly
        // what IteratorIsValid tests.
        return iterator;
    }

    internal unsafe static void AssignIteratorContainer(std._Iterator_base_aux* iterator, std._Container_base_aux* _Pcont)
    {
        *(int*)iterator = *(int*)_Pcont;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IteratorEquals(std._Iterator_base_aux* iterator, std._Iterator_base_aux* _Other)
    {
        return *(int*)iterator == *(int*)_Other;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IteratorIsValid(std._Iterator_base_aux* iterator)
    {
        return *(int*)iterator != 0;
    }

    internal unsafe static void* @new(uint size, void* _Where)
    {
        // Placement form: it returns the given address without allocating anything, and its paired
        // delete does nothing.
        void* result = _Where;
        return result;
    }

    internal unsafe static void delete(void* pointer, void* place)
    {
    }

    internal unsafe static uint GetDocumentCount(GDataProxy.GoogleDocsInterface* proxy)
    {
        // The cached document vector lives 84 bytes into the proxy, and every cache lookup in this
        // class uses that same offset.
        uint result = GetDocumentCountFromVector((DocumentVector*)((byte*)proxy + 84));
        return result;
    }

    internal unsafe static _GDataDocumentInfo* GetDocumentAt(GDataProxy.GoogleDocsInterface* proxy, uint nIndex)
    {
        // The only bounds check is the one in GetDocumentInfoAt, which aborts on an index at or
        // past the count.
        _GDataDocumentInfo* result = GetDocumentInfoAt((DocumentVector*)((byte*)proxy + 84), nIndex);
        return result;
    }

    internal unsafe static void ClearFileOpQueue(GDataProxy.GoogleDocsInterface* proxy)
    {
        // Clearing the queue after the cache leaves the cached document list at +84 untouched.
        EraseDocuments((DocumentVector*)((byte*)proxy + 84 + sizeof(DocumentVector)));
    }

    internal unsafe static StdString* GetErrorMessageBuffer(GDataProxy.GoogleDocsInterface* proxy)
    {
        // The error message string sits 56 bytes into the proxy, and GetLastErrorMsg reads it back
        // from there.
        StdString* result = (StdString*)((byte*)proxy + 56);
        return result;
    }

    internal unsafe static Google.GData.Documents.DocumentsService CreateDocumentsService(GDataProxy.GoogleDocsInterface* proxy)
    {
        // The user name is the wide std string at offset 0 of the proxy and the password is the
        // one at offset 28. Both are copied into managed strings.
        string userName = new string(GetStdStringData((StdString*)proxy));
        string password = new string(GetStdStringData((StdString*)((byte*)proxy + 28)));
        Google.GData.Documents.DocumentsService documentsService = new Google.GData.Documents.DocumentsService("Zaldazo-GDataProxy-1");
        // Requests from this service go over SSL, and the credentials are set on the service
        // object that is returned.
        documentsService.RequestFactory.UseSSL = true;
        documentsService.setUserCredentials(userName, password);
        return documentsService;
    }

    internal unsafe static void FetchAllDocuments(GDataProxy.GoogleDocsInterface* proxy, System.Collections.Generic.List<Google.Documents.Document> lstDocs)
    {
        Google.Documents.DocumentsRequest documentsRequest = null;
        Google.GData.Client.Feed<Google.Documents.Document> feed = null;
        System.Collections.Generic.IEnumerator<Google.Documents.Document> enumerator = null;
        Google.Documents.Document document = null;
        // The request is built from the proxy, and GetEverything returns a feed whose entries are
        // appended in feed order. The caller's list is not cleared first, so it receives these
        // entries after any it already held.
        documentsRequest = CreateDocumentsRequest(proxy);
        feed = documentsRequest.GetEverything();
        enumerator = feed.Entries.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                document = enumerator.Current;
                lstDocs.Add(document);
            }
        }
        finally
        {
            if (enumerator != null)
            {
                enumerator.Dispose();
            }
        }
    }

    internal unsafe static void ProcessRootDocuments(GDataProxy.GoogleDocsInterface* proxy, System.Collections.Generic.List<Google.Documents.Document> lstDocs)
    {
        Google.Documents.Document document = null;
        // The cache is emptied first, so each call rebuilds it instead of appending. Only
        // documents with no parent folders are treated as roots here, and nested ones are reached
        // through the folder recursion.
        EraseDocuments((DocumentVector*)((byte*)proxy + 84));
        System.Collections.Generic.List<Google.Documents.Document>.Enumerator enumerator = lstDocs.GetEnumerator();
        while (enumerator.MoveNext())
        {
            document = enumerator.Current;
            if (document.ParentFolders.Count == 0)
            {
                if (document.Type == Google.Documents.Document.DocumentType.Folder)
                {
                    // A root folder is added with a null parent path before its children are
                    // walked, so each folder appears in the cache ahead of its contents.
                    AddDocumentInfo(proxy, document, null, true);
                    ProcessChildDocuments(proxy, lstDocs, document);
                    continue;
                }
                AddDocumentInfo(proxy, document, null, false);
            }
        }
    }

    internal unsafe static void ProcessChildDocuments(GDataProxy.GoogleDocsInterface* proxy, System.Collections.Generic.List<Google.Documents.Document> lstDocs, Google.Documents.Document docEntry)
    {
        string parentFolderPath = null;
        Google.Documents.Document childDocument = null;
        System.Collections.Generic.List<Google.Documents.Document>.Enumerator enumerator = lstDocs.GetEnumerator();
        while (enumerator.MoveNext())
        {
            childDocument = enumerator.Current;
            // A child is matched when its ParentFolders list contains the folder's Self link. An
            // item listed under several folders is therefore added once for each parent it sits
            // under.
            if (childDocument.ParentFolders.Contains(docEntry.Self))
            {
                // Example: a folder titled Work gives the path Work\ to its direct children.
                parentFolderPath = docEntry.Title;
                parentFolderPath += "\\";
                if (childDocument.Type == Google.Documents.Document.DocumentType.Folder)
                {
                    AddDocumentInfo(proxy, childDocument, parentFolderPath, true);
                    // The child folder's own name is appended inside ProcessNestedDocuments, not
                    // here, so the path passed on is still the parent's.
                    ProcessNestedDocuments(proxy, lstDocs, childDocument, parentFolderPath);
                    continue;
                }
                AddDocumentInfo(proxy, childDocument, parentFolderPath, false);
            }
        }
    }

    internal unsafe static void ProcessNestedDocuments(GDataProxy.GoogleDocsInterface* proxy, System.Collections.Generic.List<Google.Documents.Document> lstDocs, Google.Documents.Document docEntry, string sParentPath)
    {
        string parentFolderPath = null;
        Google.Documents.Document childDocument = null;
        // Example: parent path Work\ and a folder titled Notes give Work\Notes\ for this folder's
        // children. Each level rescans the whole list, so the work grows with depth times list
        // size.
        parentFolderPath = sParentPath;
        parentFolderPath += docEntry.Title;
        parentFolderPath += "\\";
        System.Collections.Generic.List<Google.Documents.Document>.Enumerator enumerator = lstDocs.GetEnumerator();
        while (enumerator.MoveNext())
        {
            childDocument = enumerator.Current;
            if (childDocument.ParentFolders.Contains(docEntry.Self))
            {
                if (childDocument.Type == Google.Documents.Document.DocumentType.Folder)
                {
                    AddDocumentInfo(proxy, childDocument, parentFolderPath, true);
                    // The recursion stops when a folder has no child folders in the list.
                    ProcessNestedDocuments(proxy, lstDocs, childDocument, parentFolderPath);
                    continue;
                }
                AddDocumentInfo(proxy, childDocument, parentFolderPath, false);
            }
        }
    }

    internal unsafe static Google.Documents.Document FindDocumentByName(GDataProxy.GoogleDocsInterface* proxy, System.Collections.Generic.List<Google.Documents.Document> lstDocs, char* szDocName, uint* nDocIdx)
    {
        uint num = 0;
        Google.Documents.Document candidate = null;
        Google.Documents.Document foundDocument = null;
        string resourceId = null;
        // The cache is searched case-insensitively by the name at the start of each record. The
        // first name match stops the scan even if its resource id is missing from the list, and
        // the result is then null.
        while (num < GetDocumentCountFromVector((DocumentVector*)((byte*)proxy + 84)))
        {
            if (_wcsicmp((char*)GetDocumentInfoAt((DocumentVector*)((byte*)proxy + 84), num), szDocName) == 0)
            {
                // The resource id is the wide string 1040 bytes into the record. It is compared
                // exactly, not case-insensitively, with each list entry's ResourceId.
                resourceId = new string((char*)((byte*)GetDocumentInfoAt((DocumentVector*)((byte*)proxy + 84), num) + 1040));
                System.Collections.Generic.List<Google.Documents.Document>.Enumerator enumerator = lstDocs.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    candidate = enumerator.Current;
                    if (candidate.ResourceId == resourceId)
                    {
                        // nDocIdx is written only on a full match, so the caller's value is left
                        // unchanged when null is returned.
                        foundDocument = candidate;
                        *nDocIdx = num;
                        break;
                    }
                }
                break;
            }
            num++;
        }
        return foundDocument;
    }

    internal unsafe static int FolderExistsInCache(GDataProxy.GoogleDocsInterface* proxy, char* szTheFolder)
    {
        uint num = 0;
        int result = 0;
        while (num < GetDocumentCountFromVector((DocumentVector*)((byte*)proxy + 84)))
        {
            // A record counts only if bit 0 of the int 2088 bytes into it is set and its name
            // matches case-insensitively. The scan returns 1 at the first such record, and 0 if
            // none qualifies.
            if ((*(int*)((byte*)GetDocumentInfoAt((DocumentVector*)((byte*)proxy + 84), num) + 2088) & 1) != 0 &&
                _wcsicmp((char*)GetDocumentInfoAt((DocumentVector*)((byte*)proxy + 84), num), szTheFolder) == 0)
            {
                result = 1;
                break;
            }
            num++;
        }
        return result;
    }

    internal unsafe static uint GetDocumentInfoByName(GDataProxy.GoogleDocsInterface* proxy, char* szDocument, _GDataDocumentInfo* pDocInfo)
    {
        uint num = 0;
        // Returns 2 when no name matches. On a match, the whole 2096-byte record is copied into
        // the caller's buffer and 0 is returned.
        uint result = 2;
        while (num < GetDocumentCountFromVector((DocumentVector*)((byte*)proxy + 84)))
        {
            if (_wcsicmp((char*)GetDocumentInfoAt((DocumentVector*)((byte*)proxy + 84), num), szDocument) == 0)
            {
                memcpy(pDocInfo, GetDocumentInfoAt((DocumentVector*)((byte*)proxy + 84), num), 2096u);
                result = 0;
                break;
            }
            num++;
        }
        return result;
    }

    internal unsafe static void GDataReleaseProxy(void* pGDataProxy)
    {
        GDataProxy.GoogleDocsInterface* proxy = (GDataProxy.GoogleDocsInterface*)pGDataProxy;
        // A null pointer is accepted and does nothing. Otherwise, flags 1 runs the destructor and
        // then frees the block.
        void* ptr = ((proxy != null) ? ReleaseProxyStorage(proxy, 1u) : null);
    }

    internal unsafe static void* ReleaseProxyStorage(GDataProxy.GoogleDocsInterface* proxy, uint flags)
    {
        // The destructor always runs, and bit 0 of flags decides whether the memory is also
        // released. The original pointer is returned either way.
        DestroyProxy(proxy);
        if ((flags & 1u) != 0)
        {
            delete(proxy);
        }
        void* result = proxy;
        return result;
    }

    /// <summary>
    /// Apart from GDataGetDocument, the GData* functions from here through GDataMoveFiles cast the
    /// opaque pointer and forward to a worker, returning its status unchanged.
    /// </summary>
    internal unsafe static uint GDataGetDocumentList(void* pGDataProxy)
    {
        uint result = GetDocumentList((GDataProxy.GoogleDocsInterface*)pGDataProxy);
        return result;
    }

    internal unsafe static uint GDataDocumentCount(void* pGDataProxy)
    {
        uint result = GetDocumentCount((GDataProxy.GoogleDocsInterface*)pGDataProxy);
        return result;
    }

    internal unsafe static uint GDataGetDocument(void* pGDataProxy, uint nIndex, _GDataDocumentInfo* pDocInfo)
    {
        uint num = 0;
        GDataProxy.GoogleDocsInterface* proxy = (GDataProxy.GoogleDocsInterface*)pGDataProxy;
        uint result;
        // An index past the end copies nothing and returns 1413. An index in range copies the full
        // 2096-byte record and returns 0.
        if (nIndex < GetDocumentCount(proxy))
        {
            _GDataDocumentInfo* ptr = GetDocumentAt(proxy, nIndex);
            memcpy(pDocInfo, ptr, 2096u);
        }
        else
        {
            num = 1413u;
        }
        result = num;
        return result;
    }

    internal unsafe static uint GDataGetDocumentByName(void* pGDataProxy, char* szDocument, _GDataDocumentInfo* pDocInfo)
    {
        uint result = GetDocumentInfoByName((GDataProxy.GoogleDocsInterface*)pGDataProxy, szDocument, pDocInfo);
        return result;
    }

    internal unsafe static void GDataClearFileOpQueue(void* pGDataProxy)
    {
        ClearFileOpQueue((GDataProxy.GoogleDocsInterface*)pGDataProxy);
    }

    internal unsafe static void GDataQueueFileForDeletion(void* pGDataProxy, char* szDocument)
    {
        QueueFileForDeletion((GDataProxy.GoogleDocsInterface*)pGDataProxy, szDocument);
    }

    internal unsafe static uint GDataDeleteDocuments(void* pGDataProxy)
    {
        uint result = DeleteDocuments((GDataProxy.GoogleDocsInterface*)pGDataProxy);
        return result;
    }

    internal unsafe static uint GDataRenameDocument(void* pGDataProxy, char* szOldDocName, char* szNewDocName)
    {
        uint result = RenameDocument((GDataProxy.GoogleDocsInterface*)pGDataProxy, szOldDocName, szNewDocName);
        return result;
    }

    internal unsafe static uint GDataCreateFolder(void* pGDataProxy, char* szParentFolder, char* szNewFolder)
    {
        uint result = CreateFolder((GDataProxy.GoogleDocsInterface*)pGDataProxy, szParentFolder, szNewFolder);
        return result;
    }

    internal unsafe static uint GDataCreateFolders(void* pGDataProxy)
    {
        uint result = CreateFolders((GDataProxy.GoogleDocsInterface*)pGDataProxy);
        return result;
    }

    internal unsafe static void GDataQueueFileForDownload(void* pGDataProxy, char* szSourceFile, char* szTargetFile)
    {
        QueueFileForDownload((GDataProxy.GoogleDocsInterface*)pGDataProxy, szSourceFile, szTargetFile);
    }

    /// <summary>
    /// bCutOperation is marshaled as a one-byte bool and passed to the worker along with the window
    /// handle and message number.
    /// </summary>
    internal unsafe static uint GDataDownloadFiles(void* pGDataProxy, WindowHandle* hOwner, uint nMessage, [MarshalAs(UnmanagedType.U1)] bool bCutOperation)
    {
        uint result = DownloadFiles((GDataProxy.GoogleDocsInterface*)pGDataProxy, hOwner, nMessage, bCutOperation);
        return result;
    }

    internal unsafe static void GDataQueueFolderForCreation(void* pGDataProxy, char* szParentFolder, char* szNewFolder)
    {
        QueueFolderForCreation((GDataProxy.GoogleDocsInterface*)pGDataProxy, szParentFolder, szNewFolder);
    }

    internal unsafe static void GDataQueueFileForUpload(void* pGDataProxy, char* szSourceFile, char* szTargetFolder, char* szTargetFileResourceID)
    {
        QueueFileForUpload((GDataProxy.GoogleDocsInterface*)pGDataProxy, szSourceFile, szTargetFolder, szTargetFileResourceID);
    }

    internal unsafe static uint GDataUploadFiles(void* pGDataProxy, WindowHandle* hOwner, uint nMessage)
    {
        uint result = UploadFiles((GDataProxy.GoogleDocsInterface*)pGDataProxy, hOwner, nMessage);
        return result;
    }

    internal unsafe static int GDataFolderExists(void* pGDataProxy, char* szTheFolder)
    {
        int result = FolderExistsInCache((GDataProxy.GoogleDocsInterface*)pGDataProxy, szTheFolder);
        return result;
    }

    internal unsafe static void GDataQueueFileForMove(void* pGDataProxy, char* szSourceFile, char* szTargetFile)
    {
        QueueFileForMove((GDataProxy.GoogleDocsInterface*)pGDataProxy, szSourceFile, szTargetFile);
    }

    internal unsafe static uint GDataMoveFiles(void* pGDataProxy, WindowHandle* hOwner, uint nMessage, [MarshalAs(UnmanagedType.U1)] bool bCutOperation)
    {
        uint result = MoveFiles((GDataProxy.GoogleDocsInterface*)pGDataProxy, hOwner, nMessage, bCutOperation);
        return result;
    }

    internal unsafe static void GetLastErrorMsg(void* pGDataProxy, char* szErrorMsg, uint nMaxLen)
    {
        StdString* ptr = GetErrorMessageBuffer((GDataProxy.GoogleDocsInterface*)pGDataProxy);
        // A non-empty message is copied with wcscpy_s, bounded by nMaxLen characters. An empty one
        // clears the whole buffer, which is nMaxLen times 2 bytes.
        if (GetStdStringLength(ptr) > 0)
        {
            wcscpy_s(szErrorMsg, nMaxLen, GetStdStringData(ptr));
        }
        else
        {
            memset(szErrorMsg, 0, nMaxLen * 2);
        }
    }

    internal unsafe static DocumentIterator* GetDocumentsBegin(DocumentVector* vector, DocumentIterator* iterator)
    {
        // Starts at the first element pointer. GetDocumentsEnd starts at the last
        // pointer instead.
        InitDocIterator(iterator, *(_GDataDocumentInfo**)((byte*)vector + 3 * sizeof(void*)), (std._Container_base_aux*)vector);
        DocumentIterator* result = iterator;
        return result;
    }

    internal unsafe static uint GetDocumentCountFromVector(DocumentVector* vector)
    {
        // The count is the byte distance from the first-element pointer (slot 3) to the
        // last-element pointer (slot 4), divided by the 2096-byte record size. Example: pointers
        // 6288 bytes apart give 3.
        uint result = (uint)((*(int*)((byte*)vector + 4 * sizeof(void*)) - *(int*)((byte*)vector + 3 * sizeof(void*))) / 2096);
        return result;
    }

    internal unsafe static _GDataDocumentInfo* GetDocumentInfoAt(DocumentVector* vector, uint _Pos)
    {
        // An index at or past the count goes to _invalid_parameter_noinfo, which is bound to
        // abort.
        if (_Pos >= GetDocumentCountFromVector(vector))
        {
            _invalid_parameter_noinfo();
        }
        _GDataDocumentInfo* result = (_GDataDocumentInfo*)((byte*)*(_GDataDocumentInfo**)((byte*)vector + 3 * sizeof(void*)) + (nint)_Pos * (nint)2096);
        return result;
    }

    internal unsafe static DocumentHolder* AssignProxyPointer(DocumentHolder* holder, GDataProxy.GoogleDocsInterface* _Ptr)
    {
        *(GDataProxy.GoogleDocsInterface**)holder = _Ptr;
        return holder;
    }

    internal unsafe static void ReleaseProxyHolder(DocumentHolder* holder)
    {
        GDataProxy.GoogleDocsInterface* proxy = *(GDataProxy.GoogleDocsInterface**)holder;
        void* ptr = ((proxy == null) ? null : ReleaseProxyStorage(proxy, 1u));
    }

    internal unsafe static GDataProxy.GoogleDocsInterface* GetProxyFromHolder(DocumentHolder* holder)
    {
        GDataProxy.GoogleDocsInterface* result = GetProxyValue(holder);
        return result;
    }

    internal unsafe static GDataProxy.GoogleDocsInterface* TakeProxyFromHolder(DocumentHolder* holder)
    {
        GDataProxy.GoogleDocsInterface* result;
        // Ownership moves to the caller. The holder is nulled, so a later ReleaseProxyHolder finds
        // null and leaves the returned proxy alone.
        GDataProxy.GoogleDocsInterface* intPtr = *(GDataProxy.GoogleDocsInterface**)holder;
        *(GDataProxy.GoogleDocsInterface**)holder = null;
        result = intPtr;
        return result;
    }

    internal unsafe static void ReleaseDocBuffer(DocumentBufferHolder* bufferHolder)
    {
        DestroyDocumentBuffer((DocumentBuffer*)bufferHolder);
    }

    internal unsafe static uint GetDocumentVectorCapacity(DocumentVector* vector)
    {
        // Capacity uses the end-of-storage pointer (slot 5) rather than the last-element pointer
        // (slot 4). A vector with no storage reports 0 instead of subtracting null pointers.
        uint result = (uint)((*(int*)((byte*)vector + 3 * sizeof(void*)) == 0) ? 0 : ((*(int*)((byte*)vector + 5 * sizeof(void*)) - *(int*)((byte*)vector + 3 * sizeof(void*))) / 2096));
        return result;
    }

    internal unsafe static DocumentIterator* GetDocumentsEnd(DocumentVector* vector, DocumentIterator* iterator)
    {
        InitDocIterator(iterator, *(_GDataDocumentInfo**)((byte*)vector + 4 * sizeof(void*)), (std._Container_base_aux*)vector);
        DocumentIterator* result = iterator;
        return result;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool ReserveDocuments(DocumentVector* vector, uint _Capacity)
    {
        *(_GDataDocumentInfo**)((byte*)vector + 3 * sizeof(void*)) = null;
        *(_GDataDocumentInfo**)((byte*)vector + 4 * sizeof(void*)) = null;
        *(_GDataDocumentInfo**)((byte*)vector + 5 * sizeof(void*)) = null;
        bool result;
        if (_Capacity == 0)
        {
            result = false;
        }
        else
        {
            // Any request above GetMaxDocumentCount goes to ThrowLengthError before anything is
            // allocated.
            if (GetMaxDocumentCount(vector) < _Capacity)
            {
                ThrowLengthError();
            }
            else
            {
                *(_GDataDocumentInfo**)((byte*)vector + 3 * sizeof(void*)) = AllocateDocuments((ValueCopier*)((byte*)vector + 8), _Capacity);
                *(_GDataDocumentInfo**)((byte*)vector + 4 * sizeof(void*)) = *(_GDataDocumentInfo**)((byte*)vector + 3 * sizeof(void*));
                *(_GDataDocumentInfo**)((byte*)vector + 5 * sizeof(void*)) = (_GDataDocumentInfo*)((byte*)*(_GDataDocumentInfo**)((byte*)vector + 3 * sizeof(void*)) + (nint)_Capacity * (nint)2096);
            }
            // On success, begin and last both point at the new block, which means size 0. End of
            // storage is begin plus capacity times 2096; for example, a capacity of 4 puts it 8384
            // bytes past begin.
            result = true;
        }
        return result;
    }

    internal unsafe static void DestroyDocumentRange(DocumentVector* vector, _GDataDocumentInfo* _First, _GDataDocumentInfo* _Last)
    {
        DestroyDocumentsRange(_First, _Last, (ValueCopier*)((byte*)vector + 8));
    }

    internal unsafe static void ClearDocumentVector(DocumentVector* vector)
    {
        // Records are destroyed and the block freed only when the vector has storage, with the
        // count derived from the end-of-storage pointer. All three pointers are nulled either way,
        // leaving the vector empty.
        if (*(_GDataDocumentInfo**)((byte*)vector + 3 * sizeof(void*)) != null)
        {
            DestroyDocumentRange(vector, *(_GDataDocumentInfo**)((byte*)vector + 3 * sizeof(void*)), *(_GDataDocumentInfo**)((byte*)vector + 4 * sizeof(void*)));
            DeallocateDocuments((ValueCopier*)((byte*)vector + 8), *(_GDataDocumentInfo**)((byte*)vector + 3 * sizeof(void*)), (uint)((*(int*)((byte*)vector + 5 * sizeof(void*)) - *(int*)((byte*)vector + 3 * sizeof(void*))) / 2096));
        }
        *(_GDataDocumentInfo**)((byte*)vector + 3 * sizeof(void*)) = null;
        *(_GDataDocumentInfo**)((byte*)vector + 4 * sizeof(void*)) = null;
        *(_GDataDocumentInfo**)((byte*)vector + 5 * sizeof(void*)) = null;
    }

    internal unsafe static _GDataDocumentInfo* InsertDocumentsAt(DocumentVector* vector, _GDataDocumentInfo* _Ptr, uint _Count, _GDataDocumentInfo* _Val)
    {
        // Fills _Count copies of the value starting at _Ptr and returns the address just past
        // them. Example: a count of 2 returns _Ptr plus 4192 bytes.
        FillDocuments(_Ptr, _Count, _Val, (ValueCopier*)((byte*)vector + 8));
        _GDataDocumentInfo* result = (_GDataDocumentInfo*)((byte*)_Ptr + (nint)_Count * (nint)2096);
        return result;
    }

    /// <summary>
    /// The copier keeps no data of its own: construction here, and assignment below, just return
    /// the pointer they were given.
    /// </summary>
    internal unsafe static ValueCopier* ConstructValueCopier(ValueCopier* copier)
    {
        return copier;
    }

    [SpecialName]
    internal unsafe static ValueCopier* AssignValueCopier(ValueCopier* copier, ValueCopier* other)
    {
        return copier;
    }

    internal unsafe static DocumentIterator* InitDocIterator(DocumentIterator* iterator, _GDataDocumentInfo* _Ptr, std._Container_base_aux* _Pvector)
    {
        InitDocIteratorPointer((DocumentIteratorBase*)iterator, _Ptr, _Pvector);
        return iterator;
    }

    internal unsafe static DocumentIterator* OffsetDocIterator(DocumentIterator* iterator, int _Off)
    {
        AdvanceDocIterator((DocumentIteratorBase*)iterator, _Off);
        DocumentIterator* result = iterator;
        return result;
    }

    internal unsafe static GDataProxy.GoogleDocsInterface* GetProxyValue(DocumentHolder* holder)
    {
        GDataProxy.GoogleDocsInterface* result = *(GDataProxy.GoogleDocsInterface**)holder;
        return result;
    }

    internal unsafe static uint GetMaxDocumentCount(DocumentVector* vector)
    {
        uint result = GetMaxAllocationSize((ValueCopier*)((byte*)vector + 8));
        return result;
    }

    internal unsafe static void DeallocateDocuments(ValueCopier* copier, _GDataDocumentInfo* _Ptr, uint count)
    {
        // The count is ignored, and the whole block goes back through free.
        delete(_Ptr);
    }

    internal unsafe static _GDataDocumentInfo* AllocateDocuments(ValueCopier* copier, uint _Count)
    {
        _GDataDocumentInfo* result = AllocateDocumentArray(_Count, null);
        return result;
    }

    internal unsafe static void DeallocateAuxContainer(AuxAllocator* allocator, std._Aux_cont* _Ptr, uint count)
    {
        delete(_Ptr);
    }

    internal unsafe static DocumentIteratorBase* InitDocIteratorPointer(DocumentIteratorBase* iterator, _GDataDocumentInfo* _Ptr, std._Container_base_aux* _Pvector)
    {
        ResetDocIteratorBase((IteratorResetBase*)iterator);
        // The target must lie within [begin, last] of the container. last itself is included so
        // that an end iterator is allowed, while a null container or an outside address aborts.
        if (_Pvector == null || *(_GDataDocumentInfo**)((byte*)_Pvector + 3 * sizeof(void*)) > _Ptr || _Ptr > *(_GDataDocumentInfo**)((byte*)_Pvector + 4 * sizeof(void*)))
        {
            _invalid_parameter_noinfo();
        }
        // Word 0 of the iterator takes the container's first word, and word 4 takes the element
        // address.
        AssignIteratorContainer((std._Iterator_base_aux*)iterator, _Pvector);
        *(_GDataDocumentInfo**)((byte*)iterator + 4) = _Ptr;
        return iterator;
    }

    internal unsafe static DocumentIteratorBase* AdvanceDocIterator(DocumentIteratorBase* iterator, int _Off)
    {
        if (!IteratorIsValid((std._Iterator_base_aux*)iterator))
        {
            _invalid_parameter_noinfo();
        }
        // The new address is computed first and then checked against the container's begin and
        // last. Stepping to one past the final record is allowed, but going further is not; for
        // example, an offset of -1 from begin aborts.
        _GDataDocumentInfo* target = (_GDataDocumentInfo*)((byte*)*(_GDataDocumentInfo**)((byte*)iterator + 4) + (nint)_Off * (nint)2096);
        if (target > *(_GDataDocumentInfo**)((byte*)GetIteratorContainer((std._Iterator_base_aux*)iterator) + 4 * sizeof(void*)) ||
            target < *(_GDataDocumentInfo**)((byte*)GetIteratorContainer((std._Iterator_base_aux*)iterator) + 3 * sizeof(void*)))
        {
            _invalid_parameter_noinfo();
        }
        *(_GDataDocumentInfo**)((byte*)iterator + 4) = target;
        DocumentIteratorBase* result = iterator;
        return result;
    }

    internal unsafe static int DocIteratorDistance(DocumentIteratorBase* iterator, DocumentIteratorBase* _Right)
    {
        if (!IteratorIsValid((std._Iterator_base_aux*)iterator) || !IteratorEquals((std._Iterator_base_aux*)iterator, (std._Iterator_base_aux*)_Right))
        {
            _invalid_parameter_noinfo();
        }
        // The distance is the byte gap divided by 2096, and both iterators must belong to the same
        // container or the call aborts. Example: a left iterator 4192 bytes past the right one
        // gives 2.
        int result = (*(int*)((byte*)iterator + 4) - *(int*)((byte*)_Right + 4)) / 2096;
        return result;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool DocIteratorNotEquals(DocumentIteratorBase* iterator, DocumentIteratorBase* _Right)
    {
        return !DocIteratorEquals(iterator, _Right);
    }

    /// <summary>
    /// Two pass-through layers that end in ResetIteratorBase, which zeroes the iterator's first
    /// word.
    /// </summary>
    internal unsafe static IteratorResetBase* ResetDocIteratorBase(IteratorResetBase* iterator)
    {
        ResetIteratorBaseRef((IteratorResetTarget*)iterator);
        return iterator;
    }

    internal unsafe static IteratorResetTarget* ResetIteratorBaseRef(IteratorResetTarget* iterator)
    {
        ResetIteratorBase((std._Iterator_base_aux*)iterator);
        return iterator;
    }

    internal unsafe static uint GetMaxAllocationSize(ValueCopier* copier)
    {
        // Sets a fixed ceiling on how many records one allocation may hold. The comparison with 0
        // means a limit of 0 would be raised to 1.
        uint num = 2049125u;
        uint result = ((0u < num) ? num : 1u);
        return result;
    }

    internal unsafe static std._Aux_cont* AllocateAuxCont(AuxAllocator* allocator, uint _Count)
    {
        std._Aux_cont* result = AllocateAuxContArray(_Count, null);
        return result;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool DocIteratorEquals(DocumentIteratorBase* iterator, DocumentIteratorBase* _Right)
    {
        if (!IteratorIsValid((std._Iterator_base_aux*)iterator) || !IteratorEquals((std._Iterator_base_aux*)iterator, (std._Iterator_base_aux*)_Right))
        {
            _invalid_parameter_noinfo();
        }
        // Iterators are compared by element address, after the same same-container check that
        // DocIteratorDistance performs.
        bool result = *(int*)((byte*)iterator + 4) == *(int*)((byte*)_Right + 4);
        return result;
    }

    internal unsafe static _GDataDocumentInfo* ConstructDocumentsCopy(DocumentVector* vector, _GDataDocumentInfo* _First, _GDataDocumentInfo* _Last, _GDataDocumentInfo* _Ptr)
    {
        _GDataDocumentInfo* result = UninitializedCopyDocuments(_First, _Last, _Ptr, (ValueCopier*)((byte*)vector + 8));
        return result;
    }

    internal unsafe static AuxAllocator* ConstructAuxAllocator(AuxAllocator* allocator, ValueCopier* other)
    {
        return allocator;
    }

    internal unsafe static _GDataDocumentInfo* GetCheckedBase(_GDataDocumentInfo** _It)
    {
        _GDataDocumentInfo* result = GetCheckedBase(_It, default(std._Unchanged_checked_iterator_base_type_tag));
        return result;
    }

    /// <summary>
    /// These tag helpers return the tag they receive or a default one. They only steer overload
    /// choice and carry no data.
    /// </summary>
    internal unsafe static std.random_access_iterator_tag* SelectIteratorTag(std.random_access_iterator_tag* tag, _GDataDocumentInfo** first, _GDataDocumentInfo** last)
    {
        std.random_access_iterator_tag* result = tag;
        return result;
    }

    internal unsafe static std._Nonscalar_ptr_iterator_tag SelectPtrTag(_GDataDocumentInfo** first, _GDataDocumentInfo** last)
    {
        std._Nonscalar_ptr_iterator_tag result = default(std._Nonscalar_ptr_iterator_tag);
        return result;
    }

    internal unsafe static void DestroyDocumentsRange(_GDataDocumentInfo* _First, _GDataDocumentInfo* _Last, ValueCopier* _Al, std._Nonscalar_ptr_iterator_tag tag)
    {
        // Walks the range by record size, running the per-record destroy on each record. _Last
        // itself is not touched, and equal bounds do nothing.
        while (_First != _Last)
        {
            DestroyDocument(_Al, _First);
            _First = (_GDataDocumentInfo*)((byte*)_First + 2096);
        }
    }

    internal unsafe static std._Undefined_move_tag SelectMoveTag(_GDataDocumentInfo** iterator)
    {
        std._Undefined_move_tag result = default(std._Undefined_move_tag);
        return result;
    }

    internal unsafe static void ConstructDocument(ValueCopier* copier, _GDataDocumentInfo* _Ptr, _GDataDocumentInfo* _Val)
    {
        ConstructDocumentAt(_Ptr, _Val);
    }

    internal unsafe static void DestroyDocument(ValueCopier* copier, _GDataDocumentInfo* _Ptr)
    {
        DestroyDocumentPtr(_Ptr);
    }

    internal unsafe static _GDataDocumentInfo* GetCheckedBase(_GDataDocumentInfo** _It, std._Unchanged_checked_iterator_base_type_tag tag)
    {
        _GDataDocumentInfo* result = *_It;
        return result;
    }

    internal unsafe static _GDataDocumentInfo* MoveDocumentsRange(_GDataDocumentInfo* _First, _GDataDocumentInfo* _Last, _GDataDocumentInfo* _Dest, ValueCopier* _Al, std._Undefined_move_tag moveTag, std._Range_checked_iterator_tag rangeTag)
    {
        _GDataDocumentInfo* result = MoveDocumentsUnchecked(_First, _Last, _Dest, _Al);
        return result;
    }

    /// <summary>
    /// The per-record destroy is empty, so destroying a range only walks it without changing any
    /// record.
    /// </summary>
    internal unsafe static void DestroyDocumentPtr(_GDataDocumentInfo* _Ptr)
    {
    }
}
