// The native types that Module1 names. Only the sizes that memory is allocated or copied by
// matter: the rest are opaque.
using System.Runtime.InteropServices;

#pragma warning disable CS0169

[StructLayout(LayoutKind.Sequential, Size = 2096)]
internal struct _GDataDocumentInfo { }

/// <summary>A std::wstring: 28 bytes.</summary>
[StructLayout(LayoutKind.Sequential, Size = 28)]
internal struct StdString { }

internal struct StdCString { }

/// <summary>
/// A std::vector of _GDataDocumentInfo: aux container, aux allocator, allocator, first, last, end.
/// </summary>
internal unsafe struct DocumentVector
{
    private void* auxContainer, auxAllocator, allocator, first, last, end;
}

internal unsafe struct DocumentHolder
{
    private void* proxy;
}

internal struct DocumentBuffer { }

internal struct DocumentBufferHolder { }

internal struct DocumentIterator { }

internal struct DocumentIteratorBase { }

internal struct IteratorResetBase { }

internal struct IteratorResetTarget { }

internal struct ValueCopier { }

internal struct AuxAllocator { }

internal struct ObjectCopier { }

internal struct BlockCopier { }

internal struct GCHandleSlot { }

internal struct WindowHandle { }

internal struct _EXCEPTION_POINTERS { }

internal struct _s__ThrowInfo { }

namespace GDataProxy
{
    /// <summary>User name, password and last error message, then the document cache and the file operation queue.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct GoogleDocsInterface
    {
        private StdString userName, password, lastErrorMessage;
        private DocumentVector documents, fileOperations;
    }
}

namespace std
{
    internal struct _Aux_cont { }

    internal struct _Container_base_aux { }

    internal struct _Fac_node { }

    internal struct _Iterator_base_aux { }

    internal struct _Nonscalar_ptr_iterator_tag { }

    internal struct _Range_checked_iterator_tag { }

    internal struct _Unchanged_checked_iterator_base_type_tag { }

    internal struct _Undefined_move_tag { }

    internal struct exception { }

    internal struct logic_error { }

    internal struct runtime_error { }

    internal struct random_access_iterator_tag { }

    internal struct locale
    {
        internal struct facet { }
    }
}

namespace CrtImplementationDetails
{
    internal struct LanguageSupport { }

    internal class ThisModule { }

    internal static class Progress
    {
        internal enum State { NotStarted }
    }
}

internal enum __enative_startup_state { __uninitialized }
