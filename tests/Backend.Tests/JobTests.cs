/*
 * Exercises a native document-proxy API through unsafe calls on Module1, with a fresh proxy and a
 * fresh temporary folder for each test. Helpers upload local files, reload and read the record
 * list, and find a record's resource id by path. Tests then create folders or queue file
 * operations, run one batch and compare the reloaded listing. Queued operations stay on the proxy
 * until GDataClearFileOpQueue is called, so tests clear the queue between batches.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;

public unsafe class JobTests : IDisposable
{
    /// <summary>
    /// The folder is named by a new GUID, so each test instance writes its local files into a
    /// directory of its own.
    /// </summary>
    private readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
    /// <summary>
    /// Every Module1 call takes this pointer; it is released once, in Dispose.
    /// </summary>
    private readonly void* proxy;

    public JobTests()
    {
        // Each test signs in as a user of its own, so it starts with no documents.
        proxy = Module1.GDataCreateProxy(W(Guid.NewGuid().ToString()), W("secret"));
    }

    public void Dispose()
    {
        Module1.GDataReleaseProxy(proxy);
        // The recursive delete removes every local file the test wrote, downloads included.
        Directory.Delete(folder, true);
    }

    /// <summary>
    /// Copies the text into unmanaged UTF-16 memory so it can be passed as a char pointer; an empty
    /// string gives a pointer to just the terminator.
    /// </summary>
    private static char* W(string text) => (char*)Marshal.StringToHGlobalUni(text);

    private string LastError()
    {
        // The 256 passed to GetLastErrorMsg matches this buffer's size, and new string reads up to
        // the first NUL.
        char* message = stackalloc char[256];
        Module1.GetLastErrorMsg(proxy, message, 256u);
        return new string(message);
    }

    private string Local(string name, string content = null)
    {
        string path = Path.Combine(folder, name);
        // Without content nothing is written, so the helper also names destination files such as
        // download targets.
        if (content != null)
        {
            File.WriteAllText(path, content);
        }
        return path;
    }

    private void Upload(string targetFolder, params string[] names)
    {
        foreach (string name in names)
        {
            // The third argument is left empty here; UploadGoesIntoAFolderAndReplacesADocument
            // passes a resource id instead, to replace an existing document.
            Module1.GDataQueueFileForUpload(proxy, W(Local(name, "content of " + name)), W(targetFolder), W(""));
        }
        Assert.Equal(0u, Module1.GDataUploadFiles(proxy, null, 0u));
        // Clearing the queue keeps these uploads out of the caller's next batch.
        Module1.GDataClearFileOpQueue(proxy);
    }

    /// <summary>Reloads the cache and gives each record's path, a folder's ending in \.</summary>
    private List<string> List()
    {
        // Reloading first makes the count and indexes below match the current set of documents.
        Assert.Equal(0u, Module1.GDataGetDocumentList(proxy));
        List<string> paths = new List<string>();
        _GDataDocumentInfo record;
        for (uint i = 0; i < Module1.GDataDocumentCount(proxy); i++)
        {
            Assert.Equal(0u, Module1.GDataGetDocument(proxy, i, &record));
            // A record begins with its path as NUL-terminated UTF-16, and bit 0 of the int at byte
            // 2088 marks a folder, so a folder A gives "A\".
            paths.Add(new string((char*)&record) + ((*(int*)((byte*)&record + 2088) & 1) != 0 ? "\\" : ""));
        }
        return paths;
    }

    private string ResourceId(string path)
    {
        _GDataDocumentInfo record;
        Assert.Equal(0u, Module1.GDataGetDocumentByName(proxy, W(path), &record));
        // The resource id is read as a UTF-16 string starting at byte 1040 of the record.
        return new string((char*)((byte*)&record + 1040));
    }

    [Fact]
    public void NewProxyIsEmpty()
    {
        _GDataDocumentInfo record;
        Assert.Equal(0u, Module1.GDataDocumentCount(proxy));
        // On an empty proxy, index 0 is already out of range and gives 1413 while leaving the
        // error message empty.
        Assert.Equal(1413u, Module1.GDataGetDocument(proxy, 0u, &record));
        Assert.Equal("", LastError());
    }

    [Fact]
    public void ListingReadsNestedRecordsByIndexAndByName()
    {
        Assert.Equal(0u, Module1.GDataCreateFolder(proxy, W(""), W("A")));
        Assert.Equal(0u, Module1.GDataCreateFolder(proxy, W("A"), W("B")));
        Upload("", "top1.txt", "top2.txt", "top3.txt");
        Upload("A\\B", "deep1.txt", "deep2.txt");
        // Nested records carry their full path from the top, and folders are listed alongside
        // files.
        Assert.Equal(new[] { "A\\", "A\\B\\", "A\\B\\deep1.txt", "A\\B\\deep2.txt", "top1.txt", "top2.txt", "top3.txt" }, List());

        _GDataDocumentInfo record;
        // Lookup by name ignores case, yet the record returns the stored casing.
        Assert.Equal(0u, Module1.GDataGetDocumentByName(proxy, W("a\\b\\DEEP2.TXT"), &record));
        Assert.Equal("A\\B\\deep2.txt", new string((char*)&record));
        Assert.StartsWith("document:", new string((char*)((byte*)&record + 1040)));
        // An all-zero flags int marks a plain document.
        Assert.Equal(0, *(int*)((byte*)&record + 2088));
        Assert.Equal(2u, Module1.GDataGetDocumentByName(proxy, W("A\\missing.txt"), &record));
        // Index 7 equals the count of seven records, so it fails the same way as the empty case.
        Assert.Equal(1413u, Module1.GDataGetDocument(proxy, 7u, &record));
    }

    [Fact]
    public void RefusedSignInGivesItsMessage()
    {
        // The empty password is refused only when the list is first fetched, which returns 1627.
        void* refused = Module1.GDataCreateProxy(W("someone"), W(""));
        char* message = stackalloc char[256];
        Assert.Equal(1627u, Module1.GDataGetDocumentList(refused));
        Module1.GetLastErrorMsg(refused, message, 256u);
        Assert.Contains("password must not be empty", new string(message));
        // This second proxy is released here because Dispose releases only the field.
        Module1.GDataReleaseProxy(refused);
    }

    [Fact]
    public void FoldersAreMadeAtTheTopAndInFoldersOfTheSameQueue()
    {
        Assert.Equal(0u, Module1.GDataCreateFolder(proxy, W(""), W("Top")));
        Assert.Equal(1, Module1.GDataFolderExists(proxy, W("top")));
        Module1.GDataQueueFolderForCreation(proxy, W("Top"), W("Middle"));
        Module1.GDataQueueFolderForCreation(proxy, W("Top\\Middle"), W("Bottom"));
        // The queue runs in order, so Middle exists by the time Bottom is created inside it.
        Assert.Equal(0u, Module1.GDataCreateFolders(proxy));
        Assert.Equal(1, Module1.GDataFolderExists(proxy, W("Top\\Middle\\Bottom")));
        // Existence is checked by full path, so Bottom is not found at the top level.
        Assert.Equal(0, Module1.GDataFolderExists(proxy, W("Bottom")));
        Assert.Equal(new[] { "Top\\", "Top\\Middle\\", "Top\\Middle\\Bottom\\" }, List());
        // A parent folder that does not exist gives 2.
        Assert.Equal(2u, Module1.GDataCreateFolder(proxy, W("Nowhere"), W("Lost")));
    }

    [Fact]
    public void UploadGoesIntoAFolderAndReplacesADocument()
    {
        Assert.Equal(0u, Module1.GDataCreateFolder(proxy, W(""), W("Reports")));
        Upload("Reports", "report.txt");
        Assert.Equal(new[] { "Reports\\", "Reports\\report.txt" }, List());

        // With a resource id and an empty target folder, the upload replaces the document's
        // content and the record moves to the top.
        Module1.GDataQueueFileForUpload(proxy, W(Local("report.txt", "second draft")), W(""), W(ResourceId("Reports\\report.txt")));
        Assert.Equal(0u, Module1.GDataUploadFiles(proxy, null, 0u));
        Assert.Equal(new[] { "Reports\\", "report.txt" }, List());
        Module1.GDataClearFileOpQueue(proxy);

        Module1.GDataQueueFileForDownload(proxy, W("report.txt"), W(Local("back.txt")));
        // Passing false leaves the document in place after the download.
        Assert.Equal(0u, Module1.GDataDownloadFiles(proxy, null, 0u, false));
        Assert.Equal("second draft", File.ReadAllText(Local("back.txt")));
    }

    [Fact]
    public void DownloadCopiesOrCutsDocuments()
    {
        Upload("", "one.txt", "two.txt");
        List();
        Module1.GDataQueueFileForDownload(proxy, W("one.txt"), W(Local("one copy.txt")));
        Assert.Equal(0u, Module1.GDataDownloadFiles(proxy, null, 0u, false));
        Assert.Equal("content of one.txt", File.ReadAllText(Local("one copy.txt")));
        Assert.Equal(new[] { "one.txt", "two.txt" }, List());

        Module1.GDataClearFileOpQueue(proxy);
        Module1.GDataQueueFileForDownload(proxy, W("two.txt"), W(Local("two cut.txt")));
        // Passing true removes the document once its content has been written locally.
        Assert.Equal(0u, Module1.GDataDownloadFiles(proxy, null, 0u, true));
        Assert.Equal("content of two.txt", File.ReadAllText(Local("two cut.txt")));
        Assert.Equal(new[] { "one.txt" }, List());
    }

    [Fact]
    public void DeleteRemovesQueuedDocuments()
    {
        Upload("", "keep.txt", "drop.txt");
        List();
        Module1.GDataQueueFileForDeletion(proxy, W("drop.txt"));
        Assert.Equal(0u, Module1.GDataDeleteDocuments(proxy));
        Assert.Equal(new[] { "keep.txt" }, List());
    }

    [Fact]
    public void RenameSetsTheTitle()
    {
        Upload("", "old.txt");
        List();
        Assert.Equal(0u, Module1.GDataRenameDocument(proxy, W("old.txt"), W("new.txt")));
        Assert.Equal(new[] { "new.txt" }, List());
        // After the rename the old path no longer resolves, so the call gives 2.
        Assert.Equal(2u, Module1.GDataRenameDocument(proxy, W("old.txt"), W("newer.txt")));
    }

    [Fact]
    public void MoveCutsOrCopiesIntoTheTargetFolder()
    {
        Assert.Equal(0u, Module1.GDataCreateFolder(proxy, W(""), W("A")));
        Assert.Equal(0u, Module1.GDataCreateFolder(proxy, W(""), W("C")));
        Upload("A", "cut.txt", "copy.txt");
        List();
        Module1.GDataQueueFileForMove(proxy, W("A\\cut.txt"), W("C\\cut.txt"));
        // A cut moves the document out of A, while the copy below leaves the original in A.
        Assert.Equal(0u, Module1.GDataMoveFiles(proxy, null, 0u, true));
        Module1.GDataClearFileOpQueue(proxy);
        Module1.GDataQueueFileForMove(proxy, W("A\\copy.txt"), W("C\\copy.txt"));
        Assert.Equal(0u, Module1.GDataMoveFiles(proxy, null, 0u, false));
        Assert.Equal(new[] { "A\\", "A\\copy.txt", "C\\", "C\\cut.txt", "C\\copy.txt" }, List());
    }

    [Fact]
    public void ClearedQueueLeavesALaterBatchItsOwnRecords()
    {
        Upload("", "first.txt", "second.txt");
        List();
        Module1.GDataQueueFileForDeletion(proxy, W("first.txt"));
        // Clearing drops the queued deletion of first.txt, so it survives the later batch.
        Module1.GDataClearFileOpQueue(proxy);
        Module1.GDataQueueFileForDeletion(proxy, W("second.txt"));
        Assert.Equal(0u, Module1.GDataDeleteDocuments(proxy));
        Assert.Equal(new[] { "first.txt" }, List());
    }

    [Fact]
    public void BatchStopsAtItsFirstUnknownName()
    {
        Upload("", "a.txt", "b.txt");
        List();
        Module1.GDataQueueFileForDeletion(proxy, W("a.txt"));
        Module1.GDataQueueFileForDeletion(proxy, W("unknown.txt"));
        Module1.GDataQueueFileForDeletion(proxy, W("b.txt"));
        // The batch runs in queue order: a.txt is deleted, unknown.txt stops it with 2, and b.txt
        // is never reached.
        Assert.Equal(2u, Module1.GDataDeleteDocuments(proxy));
        Assert.Equal(new[] { "b.txt" }, List());
    }
}
