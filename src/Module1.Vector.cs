/*
 * Builds and tears down a proxy, a raw block holding three wide strings and two vectors of
 * 2096-byte records. The user name sits at 0, the password at +28 and the last error at +56; the
 * document cache is at +84, with the file operation queue right after it. GDataCreateProxy
 * constructs each part by hand and then assigns the credentials while a holder owns the block, and
 * DestroyProxy tears the parts down in reverse. AppendDocument grows a vector by half its size
 * plus one when it is full. The remaining helpers copy, construct, destroy and allocate records,
 * byte for byte, in 2096-byte steps.
 */
using System;

internal partial class Module1
{
    internal unsafe static void* GDataCreateProxy(char* szUserName, char* szPassword)
    {
        DocumentHolder holder;
        // The block is raw memory, so each string and vector below must be constructed before
        // anything reads it.
        GDataProxy.GoogleDocsInterface* proxy = (GDataProxy.GoogleDocsInterface*)@new((uint)sizeof(GDataProxy.GoogleDocsInterface));
        ConstructStdString((StdString*)proxy);
        ConstructStdString((StdString*)((byte*)proxy + 28));
        ConstructStdString((StdString*)((byte*)proxy + 56));
        ReserveDocuments((DocumentVector*)((byte*)proxy + 84), 0u);
        // Both vectors start with capacity 0, so the first AppendDocument to each allocates.
        ReserveDocuments(GetFileOpQueue(proxy), 0u);
        // The holder frees the proxy if taking the credentials fails.
        AssignProxyPointer(&holder, proxy);
        try
        {
            AssignStdString((StdString*)GetProxyFromHolder(&holder), szUserName);
            AssignStdString((StdString*)((byte*)GetProxyFromHolder(&holder) + 28), szPassword);
            // Taking the proxy out of the holder hands it to the caller before ReleaseProxyHolder
            // runs in the finally block.
            return TakeProxyFromHolder(&holder);
        }
        finally
        {
            ReleaseProxyHolder(&holder);
        }
    }

    internal unsafe static void DestroyProxy(GDataProxy.GoogleDocsInterface* proxy)
    {
        // The parts are torn down in the reverse of their construction order: queue, cache, then
        // the strings from +56 down to 0.
        ReleaseDocBuffer((DocumentBufferHolder*)GetFileOpQueue(proxy));
        ReleaseDocBuffer((DocumentBufferHolder*)((byte*)proxy + 84));
        DestroyStdString((StdString*)((byte*)proxy + 56));
        DestroyStdString((StdString*)((byte*)proxy + 28));
        DestroyStdString((StdString*)proxy);
    }

    internal unsafe static DocumentVector* GetFileOpQueue(GDataProxy.GoogleDocsInterface* proxy)
    {
        // The file operation queue follows the document cache at +84.
        return (DocumentVector*)((byte*)proxy + 84 + sizeof(DocumentVector));
    }

    internal unsafe static void DestroyDocumentBuffer(DocumentBuffer* buffer)
    {
        ClearDocumentVector((DocumentVector*)buffer);
    }

    internal unsafe static void AppendDocument(DocumentVector* vector, _GDataDocumentInfo* record)
    {
        // The vector's first, last and end pointers.
        _GDataDocumentInfo** slots = (_GDataDocumentInfo**)((byte*)vector + 3 * sizeof(void*));
        uint count = GetDocumentCountFromVector(vector);
        // When the vector is full, a count of 4 grows to 4 + 2 + 1 = 7, and an empty vector grows
        // to 1.
        if (count == GetDocumentVectorCapacity(vector))
        {
            DocumentVector larger;
            _GDataDocumentInfo** largerSlots = (_GDataDocumentInfo**)((byte*)&larger + 3 * sizeof(void*));
            ReserveDocuments(&larger, count + count / 2 + 1);
            // The records are copied into the larger storage, its last pointer is set past the
            // copies, and only then is the old vector cleared and its three pointers replaced.
            largerSlots[1] = ConstructDocumentsCopy(&larger, slots[0], slots[1], largerSlots[0]);
            ClearDocumentVector(vector);
            slots[0] = largerSlots[0];
            slots[1] = largerSlots[1];
            slots[2] = largerSlots[2];
        }
        // The record is inserted at the current last position, and the returned position becomes
        // the new last.
        slots[1] = InsertDocumentsAt(vector, slots[1], 1u, record);
    }

    internal unsafe static void EraseDocuments(DocumentVector* vector)
    {
        // The records are destroyed and the vector emptied; its storage is kept.
        _GDataDocumentInfo** slots = (_GDataDocumentInfo**)((byte*)vector + 3 * sizeof(void*));
        DestroyDocumentRange(vector, slots[0], slots[1]);
        slots[1] = slots[0];
    }

    internal unsafe static void FillDocuments(_GDataDocumentInfo* _First, uint _Count, _GDataDocumentInfo* _Val, ValueCopier* _Al)
    {
        for (; _Count != 0; _Count--)
        {
            ConstructDocument(_Al, _First, _Val);
            // Each step is one record, 2096 bytes, the size Types.cs gives _GDataDocumentInfo.
            _First = (_GDataDocumentInfo*)((byte*)_First + 2096);
        }
    }

    internal unsafe static _GDataDocumentInfo* UninitializedCopyDocuments(_GDataDocumentInfo* _First, _GDataDocumentInfo* _Last, _GDataDocumentInfo* _Dest, ValueCopier* _Al)
    {
        for (; _First != _Last; _First = (_GDataDocumentInfo*)((byte*)_First + 2096))
        {
            ConstructDocument(_Al, _Dest, _First);
            _Dest = (_GDataDocumentInfo*)((byte*)_Dest + 2096);
        }
        return _Dest;
    }

    internal unsafe static _GDataDocumentInfo* MoveDocumentsUnchecked(_GDataDocumentInfo* _First, _GDataDocumentInfo* _Last, _GDataDocumentInfo* _Dest, ValueCopier* _Al)
    {
        // The records are plain data, so a move is a copy.
        return UninitializedCopyDocuments(_First, _Last, _Dest, _Al);
    }

    internal unsafe static void ConstructDocumentAt(_GDataDocumentInfo* _Ptr, _GDataDocumentInfo* _Val)
    {
        // Placement new at _Ptr yields that address, and the 2096 bytes of the value are copied
        // over it.
        memcpy(@new(2096u, _Ptr), _Val, 2096u);
    }

    internal unsafe static void DestroyDocumentsRange(_GDataDocumentInfo* _First, _GDataDocumentInfo* _Last, ValueCopier* _Al)
    {
        DestroyDocumentsRange(_First, _Last, _Al, SelectPtrTag(&_First, &_Last));
    }

    internal unsafe static _GDataDocumentInfo* AllocateDocumentArray(uint _Count, _GDataDocumentInfo* hint)
    {
        // The hint is ignored; the array is a plain allocation of _Count × 2096 bytes.
        return (_GDataDocumentInfo*)@new(_Count * 2096u);
    }

    internal unsafe static std._Aux_cont* AllocateAuxContArray(uint _Count, std._Aux_cont* hint)
    {
        // Each element takes one pointer's size.
        return (std._Aux_cont*)@new(_Count * (uint)sizeof(void*));
    }

    internal unsafe static std._Container_base_aux* GetIteratorContainer(std._Iterator_base_aux* iterator)
    {
        // The iterator's first pointer-sized field is read as its container.
        return *(std._Container_base_aux**)iterator;
    }

    internal static void ThrowLengthError()
    {
        throw new InvalidOperationException("vector<T> too long");
    }
}
