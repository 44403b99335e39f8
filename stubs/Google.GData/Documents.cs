// Stand-in for the Documents List part of the Google Data .NET client library, over the
// in-memory DocumentStore (see Client.cs).
using System.IO;
using System.Linq;
using Google.GData.Client;

namespace Google.GData.Documents
{
    public class DocumentEntry : AtomEntry
    {
    }

    public class DocumentsService
    {
        private string userName, password;

        public DocumentsService(string applicationName)
        {
        }

        public GDataRequestFactory RequestFactory { get; } = new GDataRequestFactory();

        public void setUserCredentials(string username, string password)
        {
            userName = username;
            this.password = password;
        }

        /// <summary>Uploads a local file at the top, titled documentName.</summary>
        public DocumentEntry UploadDocument(string fileName, string documentName)
        {
            DocumentStore store = DocumentStore.SignIn(userName, password);
            return store.Add(new DocumentEntry { Title = documentName }, File.ReadAllBytes(fileName));
        }
    }
}

namespace Google.Documents
{
    public class Document : Entry
    {
        public enum DocumentType { Unknown, Folder }

        public DocumentType Type
        {
            get { return AtomEntry.IsFolder ? DocumentType.Folder : DocumentType.Unknown; }
            set { AtomEntry.IsFolder = value == DocumentType.Folder; }
        }

        public string ResourceId => AtomEntry.ResourceId;

        /// <summary>The Self links of the folders that hold the document.</summary>
        public System.Collections.Generic.List<string> ParentFolders => AtomEntry.ParentFolders;
    }

    public class DocumentsRequest
    {
        private readonly RequestSettings settings;

        public DocumentsRequest(RequestSettings settings)
        {
            this.settings = settings;
        }

        private DocumentStore Store => DocumentStore.SignIn(settings.UserName, settings.Password);

        public Feed<Document> GetEverything()
        {
            return new Feed<Document>(Store.Entries.Select(e => new Document { AtomEntry = e }));
        }

        /// <summary>Creates the document, a folder for one, in the folders it names.</summary>
        public Document CreateDocument(Document document)
        {
            return new Document { AtomEntry = Store.Add(document.AtomEntry.Copy(), new byte[0]) };
        }

        /// <summary>Saves the document's title and folders.</summary>
        public Document Update(Document document)
        {
            Store.Update(document.AtomEntry);
            return document;
        }

        public void Delete(Document document)
        {
            Store.Delete(document.AtomEntry);
        }

        public Stream Download(Document document)
        {
            return new MemoryStream(Store.Content(document.AtomEntry), false);
        }
    }
}
