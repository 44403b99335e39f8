/*
 * Carries out document operations for a proxy against the documents service and reports each
 * outcome as 0 for success, 2 when a path, folder or resource id is not found, and 1627 when an
 * exception was caught and its message stored in the proxy. Most operations build a
 * DocumentsRequest from the credentials kept in the proxy, fetch the live documents, and look
 * their targets up by path. The queue functions append records to the proxy's file operation
 * queue: path at byte 0, second text at 520, resource id at 1040. DeleteDocuments, DownloadFiles,
 * UploadFiles and MoveFiles hand RunFileOperations a per-record function, while CreateFolders
 * walks the queue itself. Nothing here empties the queue, so a caller clears it between batches.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Google.Documents;

internal partial class Module1
{
    /// <summary>
    /// The user name comes from the proxy's first string and the password from the string at +28,
    /// where GDataCreateProxy stores them.
    /// </summary>
    internal unsafe static DocumentsRequest CreateDocumentsRequest(GDataProxy.GoogleDocsInterface* proxy)
    {
        Google.GData.Client.RequestSettings settings = new Google.GData.Client.RequestSettings("Zaldazo-GDataProxy-1",
            new string(GetStdStringData((StdString*)proxy)), new string(GetStdStringData((StdString*)((byte*)proxy + 28))));
        return new DocumentsRequest(settings);
    }

    /// <summary>
    /// The message goes into the proxy's last-error string, replacing any earlier one, and the same
    /// code 1627 is returned for every kind of exception.
    /// </summary>
    internal unsafe static uint ReportFailure(GDataProxy.GoogleDocsInterface* proxy, Exception error)
    {
        fixed (char* message = error.Message)
        {
            AssignStdString(GetErrorMessageBuffer(proxy), message);
        }
        return 1627u;
    }

    /// <summary>
    /// Both the fetch and the processing run inside the try, so a failure in either gives 1627 and
    /// keeps the message.
    /// </summary>
    internal unsafe static uint GetDocumentList(GDataProxy.GoogleDocsInterface* proxy)
    {
        List<Document> lstDocs = new List<Document>();
        try
        {
            FetchAllDocuments(proxy, lstDocs);
            ProcessRootDocuments(proxy, lstDocs);
        }
        catch (Exception error)
        {
            return ReportFailure(proxy, error);
        }
        return 0u;
    }

    /// <summary>
    /// Each field is 260 × 2 = 520 bytes, so the fields at 0, 520 and 1040 meet without overlap. A
    /// null text leaves its field all zeros, as the callers pass a default record.
    /// </summary>
    internal unsafe static void CopyRecordText(_GDataDocumentInfo* record, int offset, char* text)
    {
        // Each text field of a record holds at most 260 characters with the terminator.
        if (text != null)
        {
            wcscpy_s((char*)((byte*)record + offset), 260u, text);
        }
    }

    /// <summary>
    /// The cached path joins the parent path and the title, so "Projects\" and "2026" give
    /// "Projects\2026". A null parent path, as for a top-level folder, leaves just the title. Only
    /// the path, resource id and folder flag are set; the record is appended to the document cache
    /// at +84.
    /// </summary>
    internal unsafe static void AddDocumentInfo(GDataProxy.GoogleDocsInterface* proxy, Document document, string parentPath, bool isFolder)
    {
        _GDataDocumentInfo record = default(_GDataDocumentInfo);
        fixed (char* path = parentPath + document.Title, resourceId = document.ResourceId)
        {
            CopyRecordText(&record, 0, path);
            CopyRecordText(&record, 1040, resourceId);
        }
        *(int*)((byte*)&record + 2088) = isFolder ? 1 : 0;
        AppendDocument((DocumentVector*)((byte*)proxy + 84), &record);
    }

    internal unsafe static void QueueFileOperation(GDataProxy.GoogleDocsInterface* proxy, char* szPath, char* szTarget, char* szResourceId)
    {
        _GDataDocumentInfo record = default(_GDataDocumentInfo);
        CopyRecordText(&record, 0, szPath);
        CopyRecordText(&record, 520, szTarget);
        CopyRecordText(&record, 1040, szResourceId);
        AppendDocument(GetFileOpQueue(proxy), &record);
    }

    internal unsafe static void QueueFileForDeletion(GDataProxy.GoogleDocsInterface* proxy, char* szDocument)
    {
        QueueFileOperation(proxy, szDocument, null, null);
    }

    /// <summary>
    /// The parent path goes in the path field and the new name in the target field, where
    /// CreateFolders reads them back.
    /// </summary>
    internal unsafe static void QueueFolderForCreation(GDataProxy.GoogleDocsInterface* proxy, char* szParentFolder, char* szNewFolder)
    {
        QueueFileOperation(proxy, szParentFolder, szNewFolder, null);
    }

    internal unsafe static void QueueFileForDownload(GDataProxy.GoogleDocsInterface* proxy, char* szSourceFile, char* szTargetFile)
    {
        QueueFileOperation(proxy, szSourceFile, szTargetFile, null);
    }

    /// <summary>
    /// A non-empty resource id at 1040 names the document that UploadFile deletes before uploading.
    /// </summary>
    internal unsafe static void QueueFileForUpload(GDataProxy.GoogleDocsInterface* proxy, char* szSourceFile, char* szTargetFolder, char* szTargetFileResourceID)
    {
        QueueFileOperation(proxy, szSourceFile, szTargetFolder, szTargetFileResourceID);
    }

    internal unsafe static void QueueFileForMove(GDataProxy.GoogleDocsInterface* proxy, char* szSourceFile, char* szTargetFile)
    {
        QueueFileOperation(proxy, szSourceFile, szTargetFile, null);
    }

    /// <summary>
    /// Runs operation on each queued record in turn, against one fetch of the live documents, and
    /// stops at the first record that fails. After each record, nMessage goes to hOwner, if there
    /// is one, with the records done so far and the queue's count.
    /// </summary>
    internal unsafe static uint RunFileOperations(GDataProxy.GoogleDocsInterface* proxy, WindowHandle* hOwner, uint nMessage, bool bCutOperation,
        delegate*<GDataProxy.GoogleDocsInterface*, _GDataDocumentInfo*, List<Document>, DocumentsRequest, bool, uint> operation)
    {
        List<Document> lstDocs = new List<Document>();
        DocumentVector* queue = GetFileOpQueue(proxy);
        uint num = 0;
        uint result = 0;
        try
        {
            DocumentsRequest request = CreateDocumentsRequest(proxy);
            // The list is fetched once for the whole batch and never refreshed, so a document made
            // by an earlier record in the same batch cannot be found by a later one.
            FetchAllDocuments(proxy, lstDocs);
            // The queue count is re-read on every pass, and the loop ends at the first nonzero
            // result.
            while (result == 0 && num < GetDocumentCountFromVector(queue))
            {
                result = operation(proxy, GetDocumentInfoAt(queue, num), lstDocs, request, bCutOperation);
                num++;
                if (result == 0 && hOwner != null)
                {
                    // The third argument counts the records done and the fourth the queue size, so
                    // after the second of five records they are 2 and 5. No message is sent for a
                    // failing record.
                    SendMessage(hOwner, nMessage, num, (int)GetDocumentCountFromVector(queue));
                }
            }
        }
        catch (Exception error)
        {
            // An exception in any record ends the batch with 1627, and the records already done
            // stay done.
            result = ReportFailure(proxy, error);
        }
        return result;
    }

    internal unsafe static uint CreateFolder(GDataProxy.GoogleDocsInterface* proxy, char* szParentFolder, char* szNewFolder)
    {
        List<Document> lstDocs = new List<Document>();
        uint nDocIdx = 0;
        string parentPath = null;
        try
        {
            DocumentsRequest request = CreateDocumentsRequest(proxy);
            Document folder = new Document();
            folder.Type = Document.DocumentType.Folder;
            folder.Title = new string(szNewFolder);
            // An empty parent makes the folder at the top.
            if (*szParentFolder != '\0')
            {
                // The document list is fetched only when there is a parent to find; a top-level
                // folder needs no lookup.
                FetchAllDocuments(proxy, lstDocs);
                Document parent = FindDocumentByName(proxy, lstDocs, szParentFolder, &nDocIdx);
                if (parent == null)
                {
                    return 2u;
                }
                folder.ParentFolders.Add(parent.Self);
                // The index that FindDocumentByName gives is read as a position in the cache at
                // +84, and the parent's cached path there is taken. For the parent "Projects" this
                // gives "Projects\".
                parentPath = new string((char*)GetDocumentInfoAt((DocumentVector*)((byte*)proxy + 84), nDocIdx)) + "\\";
            }
            // The new folder joins the cache at once, so a later folder can be made in it.
            AddDocumentInfo(proxy, request.CreateDocument(folder), parentPath, true);
        }
        catch (Exception error)
        {
            return ReportFailure(proxy, error);
        }
        return 0u;
    }

    internal unsafe static uint CreateFolders(GDataProxy.GoogleDocsInterface* proxy)
    {
        // Each folder fetches what it needs in CreateFolder, so no list is fetched here.
        DocumentVector* queue = GetFileOpQueue(proxy);
        uint result = 0;
        for (uint num = 0; result == 0 && num < GetDocumentCountFromVector(queue); num++)
        {
            _GDataDocumentInfo* record = GetDocumentInfoAt(queue, num);
            // The parent path comes from the record's path field and the new name from its target
            // field at 520. A missing parent stops the loop with 2.
            result = CreateFolder(proxy, (char*)record, (char*)((byte*)record + 520));
        }
        return result;
    }

    /// <summary>
    /// bCutOperation is unused here; the parameter only matches the pointer type that
    /// RunFileOperations takes.
    /// </summary>
    internal unsafe static uint DeleteDocument(GDataProxy.GoogleDocsInterface* proxy, _GDataDocumentInfo* record, List<Document> lstDocs, DocumentsRequest request, bool bCutOperation)
    {
        uint nDocIdx = 0;
        Document document = FindDocumentByName(proxy, lstDocs, (char*)record, &nDocIdx);
        if (document == null)
        {
            return 2u;
        }
        request.Delete(document);
        return 0u;
    }

    internal unsafe static uint DeleteDocuments(GDataProxy.GoogleDocsInterface* proxy)
    {
        // With no owner window, a deletion batch sends no progress messages.
        return RunFileOperations(proxy, null, 0u, false, &DeleteDocument);
    }

    internal unsafe static uint RenameDocument(GDataProxy.GoogleDocsInterface* proxy, char* szOldDocName, char* szNewDocName)
    {
        List<Document> lstDocs = new List<Document>();
        uint nDocIdx = 0;
        try
        {
            DocumentsRequest request = CreateDocumentsRequest(proxy);
            FetchAllDocuments(proxy, lstDocs);
            Document document = FindDocumentByName(proxy, lstDocs, szOldDocName, &nDocIdx);
            if (document == null)
            {
                return 2u;
            }
            // Only the title changes, so a renamed document stays in the same folders.
            document.Title = new string(szNewDocName);
            request.Update(document);
        }
        catch (Exception error)
        {
            return ReportFailure(proxy, error);
        }
        return 0u;
    }

    internal unsafe static uint DownloadFile(GDataProxy.GoogleDocsInterface* proxy, _GDataDocumentInfo* record, List<Document> lstDocs, DocumentsRequest request, bool bCutOperation)
    {
        uint nDocIdx = 0;
        Document document = FindDocumentByName(proxy, lstDocs, (char*)record, &nDocIdx);
        if (document == null)
        {
            return 2u;
        }
        // The local target path is the record's field at 520, and File.Create replaces any file
        // already there.
        using (Stream content = request.Download(document))
        using (FileStream file = File.Create(new string((char*)((byte*)record + 520))))
        {
            content.CopyTo(file);
        }
        // The delete runs only after the local file is written and closed. If the write throws,
        // the exception reaches RunFileOperations and the online document is kept.
        if (bCutOperation)
        {
            request.Delete(document);
        }
        return 0u;
    }

    internal unsafe static uint DownloadFiles(GDataProxy.GoogleDocsInterface* proxy, WindowHandle* hOwner, uint nMessage, bool bCutOperation)
    {
        return RunFileOperations(proxy, hOwner, nMessage, bCutOperation, &DownloadFile);
    }

    internal unsafe static uint UploadFile(GDataProxy.GoogleDocsInterface* proxy, _GDataDocumentInfo* record, List<Document> lstDocs, DocumentsRequest request, bool bCutOperation)
    {
        uint nDocIdx = 0;
        Document folder = null;
        string localFile = new string((char*)record);
        string resourceId = new string((char*)((byte*)record + 1040));
        // An empty target folder uploads at the top.
        if (*(char*)((byte*)record + 520) != '\0')
        {
            folder = FindDocumentByName(proxy, lstDocs, (char*)((byte*)record + 520), &nDocIdx);
            if (folder == null)
            {
                return 2u;
            }
        }
        // A resource id names the document that the upload replaces.
        if (resourceId.Length != 0)
        {
            // The document to replace is looked up by resource id in the list fetched for the
            // batch, not by path.
            Document replaced = lstDocs.Find(d => d.ResourceId == resourceId);
            if (replaced == null)
            {
                return 2u;
            }
            request.Delete(replaced);
        }
        Document document = new Document();
        // The upload is titled with the local file name, so a path ending in "notes.txt" gives
        // "notes.txt". A top-level upload needs no further request.
        document.AtomEntry = CreateDocumentsService(proxy).UploadDocument(localFile, Path.GetFileName(localFile));
        if (folder != null)
        {
            document.ParentFolders.Add(folder.Self);
            // The folder link is added to the uploaded document and then sent in a separate
            // update.
            request.Update(document);
        }
        return 0u;
    }

    internal unsafe static uint UploadFiles(GDataProxy.GoogleDocsInterface* proxy, WindowHandle* hOwner, uint nMessage)
    {
        return RunFileOperations(proxy, hOwner, nMessage, false, &UploadFile);
    }

    /// <summary>
    /// Finds the folder above a path (A\B above A\B\Report) and gives its Self link, or no link for a
    /// path at the top. Returns 2 when that folder is not in the cache.
    /// </summary>
    internal unsafe static uint FindParentFolder(GDataProxy.GoogleDocsInterface* proxy, List<Document> lstDocs, string path, ref string folderLink)
    {
        uint nDocIdx = 0;
        // The last backslash splits the folder from the name, so in "A\B\Report" it sits at index
        // 3 and gives "A\B". With no backslash, folderLink is left as it was passed.
        int separator = path.LastIndexOf('\\');
        if (separator < 0)
        {
            return 0u;
        }
        fixed (char* folderPath = path.Substring(0, separator))
        {
            Document folder = FindDocumentByName(proxy, lstDocs, folderPath, &nDocIdx);
            if (folder == null)
            {
                return 2u;
            }
            folderLink = folder.Self;
        }
        return 0u;
    }

    internal unsafe static uint MoveFile(GDataProxy.GoogleDocsInterface* proxy, _GDataDocumentInfo* record, List<Document> lstDocs, DocumentsRequest request, bool bCutOperation)
    {
        uint nDocIdx = 0;
        string targetLink = null;
        string sourceLink = null;
        Document document = FindDocumentByName(proxy, lstDocs, (char*)record, &nDocIdx);
        if (document == null)
        {
            return 2u;
        }
        // Only the folder part of the target path is used; the name after its last backslash is
        // ignored and the title stays. So "Archive\draft.txt" means only "into Archive".
        uint result = FindParentFolder(proxy, lstDocs, new string((char*)((byte*)record + 520)), ref targetLink);
        if (result == 0 && bCutOperation)
        {
            // A cut takes the document out of its source folder; a copy leaves it in both.
            result = FindParentFolder(proxy, lstDocs, new string((char*)record), ref sourceLink);
        }
        if (result != 0)
        {
            return result;
        }
        // A target at the top has no link, so nothing is added; a cut to the top then only removes
        // the source folder.
        if (targetLink != null)
        {
            document.ParentFolders.Add(targetLink);
        }
        // For a copy, and for a cut from the top level, sourceLink stays null, so no source folder
        // link is taken away.
        document.ParentFolders.Remove(sourceLink);
        request.Update(document);
        return 0u;
    }

    internal unsafe static uint MoveFiles(GDataProxy.GoogleDocsInterface* proxy, WindowHandle* hOwner, uint nMessage, bool bCutOperation)
    {
        return RunFileOperations(proxy, hOwner, nMessage, bCutOperation, &MoveFile);
    }
}
