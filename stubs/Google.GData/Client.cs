// Stand-in for the Google Data .NET client library and the Documents List service behind it,
// which can no longer be had: each user's documents and their bytes are kept in memory for the
// process. Sign-in is a plain stand-in that refuses only an empty user name or password.
using System.Collections.Generic;
using System.Linq;
using System.Security.Authentication;

namespace Google.GData.Client
{
    public class GDataRequestFactory
    {
        public bool UseSSL { get; set; }
    }

    public class RequestSettings
    {
        /// <summary>
        /// The application name is ignored in this stub, unlike the library's RequestSettings,
        /// which keeps it for the requests it configures.
        /// </summary>
        public RequestSettings(string applicationName, string userName, string passWord)
        {
            UserName = userName;
            Password = passWord;
        }

        internal string UserName { get; }

        internal string Password { get; }
    }

    public class Feed<T> where T : Entry
    {
        internal Feed(IEnumerable<T> entries)
        {
            Entries = entries;
        }

        public IEnumerable<T> Entries { get; }
    }

    /// <summary>An entry as the service stores it: its title, links, folders and kind.</summary>
    public class AtomEntry
    {
        internal string Title, Self, ResourceId;
        internal bool IsFolder;
        internal List<string> ParentFolders = new List<string>();

        internal AtomEntry Copy()
        {
            AtomEntry copy = (AtomEntry)MemberwiseClone();
            copy.ParentFolders = new List<string>(ParentFolders);
            return copy;
        }
    }

    public class Entry
    {
        public AtomEntry AtomEntry { get; set; } = new AtomEntry();

        public string Title
        {
            get { return AtomEntry.Title; }
            set { AtomEntry.Title = value; }
        }

        public string Self => AtomEntry.Self;
    }

    /// <summary>One user's documents, shared by every service and request of that user.</summary>
    internal class DocumentStore
    {
        private static readonly Dictionary<string, DocumentStore> Users = new Dictionary<string, DocumentStore>();
        private readonly List<AtomEntry> entries = new List<AtomEntry>();
        private readonly Dictionary<string, byte[]> contents = new Dictionary<string, byte[]>();
        private int lastId;

        internal static DocumentStore SignIn(string userName, string password)
        {
            if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password))
            {
                throw new AuthenticationException("Sign-in refused: the user name and the password must not be empty.");
            }
            lock (Users)
            {
                if (!Users.TryGetValue(userName, out DocumentStore store))
                {
                    Users[userName] = store = new DocumentStore();
                }
                return store;
            }
        }

        internal IEnumerable<AtomEntry> Entries => entries.Select(e => e.Copy()).ToList();

        internal T Add<T>(T entry, byte[] content) where T : AtomEntry
        {
            entry.ResourceId = (entry.IsFolder ? "folder:" : "document:") + ++lastId;
            entry.Self = "feeds/default/private/full/" + entry.ResourceId;
            entries.Add(entry.Copy());
            contents[entry.ResourceId] = content;
            return entry;
        }

        internal void Update(AtomEntry entry)
        {
            entries[IndexOf(entry)] = entry.Copy();
        }

        internal void Delete(AtomEntry entry)
        {
            entries.RemoveAt(IndexOf(entry));
            contents.Remove(entry.ResourceId);
            foreach (AtomEntry other in entries)
            {
                other.ParentFolders.Remove(entry.Self);
            }
        }

        internal byte[] Content(AtomEntry entry)
        {
            return contents[entries[IndexOf(entry)].ResourceId];
        }

        private int IndexOf(AtomEntry entry)
        {
            int index = entries.FindIndex(e => e.ResourceId == entry.ResourceId);
            if (index < 0)
            {
                throw new KeyNotFoundException("No document has the resource id " + entry.ResourceId + ".");
            }
            return index;
        }
    }
}
