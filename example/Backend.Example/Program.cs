// The front end's part: signs in, uploads a few local files, lists, renames, moves, downloads and
// deletes them, and shows a refused request. Progress messages go to an owner window that prints
// them as SendMessageW lines.
using System;
using System.IO;
using System.Runtime.InteropServices;

internal static unsafe class Program
{
    private const uint ProgressMessage = 0x8001;
    private static readonly WindowHandle* Owner = (WindowHandle*)0x1234;
    private static void* proxy;

    /// <summary>
    /// Each call copies the text into unmanaged memory as a null-terminated UTF-16 string, the form
    /// the native entry points read.
    /// </summary>
    private static char* W(string text) => (char*)Marshal.StringToHGlobalUni(text);

    private static void Show(string what, uint code)
    {
        Console.WriteLine(what + ": " + code);
    }

    private static void PrintRecord(string how, _GDataDocumentInfo* record)
    {
        // Reads the record as AddDocumentInfo lays it out: the path at byte 0, the resource id at
        // byte 1040, and the folder flag in bit 0 of the int at byte 2088.
        Console.WriteLine("  {0,-30} {1,-12} {2}", how + " " + new string((char*)record), new string((char*)((byte*)record + 1040)),
            (*(int*)((byte*)record + 2088) & 1) != 0 ? "folder" : "file");
    }

    private static void ListDocuments()
    {
        _GDataDocumentInfo record;
        Show("GDataGetDocumentList", Module1.GDataGetDocumentList(proxy));
        Console.WriteLine("  count: " + Module1.GDataDocumentCount(proxy));
        for (uint i = 0; i < Module1.GDataDocumentCount(proxy); i++)
        {
            Module1.GDataGetDocument(proxy, i, &record);
            PrintRecord("[" + i + "]", &record);
        }
    }

    private static void Main()
    {
        string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "backend-example-" + Guid.NewGuid().ToString("N"))).FullName;
        foreach (string name in new[] { "notes.txt", "budget.txt", "draft.txt", "plan.txt", "old.txt" })
        {
            File.WriteAllText(Path.Combine(folder, name), "This is " + name + ".");
        }
        proxy = Module1.GDataCreateProxy(W("reader@example.com"), W("secret"));

        // An empty parent makes Projects at the top. It must exist before Projects\2026 can be
        // made below it.
        Show("GDataCreateFolder Projects", Module1.GDataCreateFolder(proxy, W(""), W("Projects")));
        // The parent goes in the record's path field and the new name in its target field.
        Module1.GDataQueueFolderForCreation(proxy, W("Projects"), W("2026"));
        Show("GDataCreateFolders Projects\\2026", Module1.GDataCreateFolders(proxy));
        // The queue still holds its records after a run. It is cleared before each new batch so
        // that the next run does not repeat them.
        Module1.GDataClearFileOpQueue(proxy);
        Show("GDataCreateFolder Archive", Module1.GDataCreateFolder(proxy, W(""), W("Archive")));
        // Projects\2027 is never made, so it shows the answer for a missing folder.
        foreach (string name in new[] { "Projects", "Projects\\2026", "Projects\\2027" })
        {
            Console.WriteLine("GDataFolderExists " + name + ": " + Module1.GDataFolderExists(proxy, W(name)));
        }

        // An empty target folder uploads at the top. An empty resource id adds a new document
        // instead of replacing one.
        Module1.GDataQueueFileForUpload(proxy, W(Path.Combine(folder, "notes.txt")), W(""), W(""));
        Module1.GDataQueueFileForUpload(proxy, W(Path.Combine(folder, "old.txt")), W(""), W(""));
        Module1.GDataQueueFileForUpload(proxy, W(Path.Combine(folder, "budget.txt")), W("Projects\\2026"), W(""));
        Module1.GDataQueueFileForUpload(proxy, W(Path.Combine(folder, "draft.txt")), W("Projects"), W(""));
        Module1.GDataQueueFileForUpload(proxy, W(Path.Combine(folder, "plan.txt")), W("Projects"), W(""));
        Show("GDataUploadFiles", Module1.GDataUploadFiles(proxy, Owner, ProgressMessage));
        Module1.GDataClearFileOpQueue(proxy);
        ListDocuments();
        _GDataDocumentInfo found;
        // The name differs only in case from the uploaded Projects\2026\budget.txt.
        Show("GDataGetDocumentByName projects\\2026\\BUDGET.TXT", Module1.GDataGetDocumentByName(proxy, W("projects\\2026\\BUDGET.TXT"), &found));
        PrintRecord("", &found);
        Show("GDataGetDocumentByName missing.txt", Module1.GDataGetDocumentByName(proxy, W("missing.txt"), &found));

        Show("GDataRenameDocument notes.txt -> read me.txt", Module1.GDataRenameDocument(proxy, W("notes.txt"), W("read me.txt")));
        Module1.GDataQueueFileForMove(proxy, W("Projects\\draft.txt"), W("Archive\\draft.txt"));
        // A cut leaves draft.txt only in Archive.
        Show("GDataMoveFiles (cut) Projects\\draft.txt -> Archive", Module1.GDataMoveFiles(proxy, Owner, ProgressMessage, true));
        Module1.GDataClearFileOpQueue(proxy);
        Module1.GDataQueueFileForMove(proxy, W("Projects\\plan.txt"), W("Archive\\plan.txt"));
        // A copy leaves plan.txt listed under both Projects and Archive.
        Show("GDataMoveFiles (copy) Projects\\plan.txt -> Archive", Module1.GDataMoveFiles(proxy, Owner, ProgressMessage, false));
        Module1.GDataClearFileOpQueue(proxy);
        ListDocuments();

        string copy = Path.Combine(folder, "budget copy.txt"), cut = Path.Combine(folder, "old cut.txt");
        Module1.GDataQueueFileForDownload(proxy, W("Projects\\2026\\budget.txt"), W(copy));
        Show("GDataDownloadFiles (copy) Projects\\2026\\budget.txt", Module1.GDataDownloadFiles(proxy, Owner, ProgressMessage, false));
        Console.WriteLine("  " + copy + ": " + File.ReadAllText(copy));
        Module1.GDataClearFileOpQueue(proxy);
        Module1.GDataQueueFileForDownload(proxy, W("old.txt"), W(cut));
        // A cut deletes old.txt from the documents once its bytes are saved locally.
        Show("GDataDownloadFiles (cut) old.txt", Module1.GDataDownloadFiles(proxy, Owner, ProgressMessage, true));
        Console.WriteLine("  " + cut + ": " + File.ReadAllText(cut));
        Module1.GDataClearFileOpQueue(proxy);

        // This deletion is queued only to show that clearing the queue drops it unrun.
        Module1.GDataQueueFileForDeletion(proxy, W("Archive\\plan.txt"));
        Module1.GDataClearFileOpQueue(proxy);
        Console.WriteLine("GDataClearFileOpQueue: the deletion of Archive\\plan.txt is dropped");
        Module1.GDataQueueFileForDeletion(proxy, W("read me.txt"));
        Show("GDataDeleteDocuments read me.txt", Module1.GDataDeleteDocuments(proxy));
        Module1.GDataClearFileOpQueue(proxy);
        ListDocuments();
        Module1.GDataReleaseProxy(proxy);

        // The empty password is refused when a request is made. The next call reports a failure,
        // and its message is read back.
        void* refused = Module1.GDataCreateProxy(W("reader@example.com"), W(""));
        // Holds 256 characters, the same size that is passed to GetLastErrorMsg.
        char* message = stackalloc char[256];
        Show("GDataGetDocumentList with an empty password", Module1.GDataGetDocumentList(refused));
        Module1.GetLastErrorMsg(refused, message, 256u);
        Console.WriteLine("  GetLastErrorMsg: " + new string(message));
        Module1.GDataReleaseProxy(refused);
        Directory.Delete(folder, true);
    }
}
