// Stand-in for Microsoft.Office.Interop.Outlook, the Outlook mail client's interop assembly,
// which no registry here serves and whose program can't be had. It behaves as a plain mail
// client: the profile's stores are the subfolders of a root folder (the environment variable
// OUTLOOK_STANDIN_ROOT, by default MinerMole/Mail in the user's application data), each a folder
// tree whose folders hold RFC 822 messages as .eml files. AddStore takes a folder, or a file
// (such as a .pst picked in a file dialog) standing for the folder that holds it.
// A message is read as UTF-8 text: its headers as they stand (no encoded words), its dates with
// DateTime.TryParse, its first text/plain part as its body (no transfer or charset decoding), and
// whether it has a text/html part. Display writes "Outlook: <file> <subject>" to standard output.
// A MailItem is handed out as a COM object, as Outlook's are, so that Marshal.ReleaseComObject
// accepts it: a small native object whose vtable calls back into the parsed message.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlBodyFormat
    {
        olFormatPlain = 1,
        olFormatHTML = 2
    }

    public class ApplicationClass
    {
        public NameSpace GetNamespace(string type)
        {
            if (type != "MAPI")
                throw new ArgumentException("Unknown namespace: " + type);
            return new NameSpace();
        }
    }

    public class NameSpace
    {
        private readonly Dictionary<string, string> _added = new Dictionary<string, string>();

        internal static string Root
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("OUTLOOK_STANDIN_ROOT");
                if (String.IsNullOrEmpty(root))
                    root = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "MinerMole"), "Mail");
                return root;
            }
        }

        /// <summary>The stores of the profile: the root's subfolders, then the added stores.</summary>
        public Folders Folders
        {
            get
            {
                List<MAPIFolder> stores = new List<MAPIFolder>();
                if (Directory.Exists(Root))
                    foreach (string d in Directory.GetDirectories(Root).OrderBy(d => d, StringComparer.OrdinalIgnoreCase))
                        stores.Add(new MAPIFolder(d, ""));
                foreach (string d in _added.Values)
                    if (!stores.Any(s => s.StoreDir == d))
                        stores.Add(new MAPIFolder(d, ""));
                return new Folders(stores);
            }
        }

        /// <summary>The message of an EntryID (its path in the profile) among the stores; an unknown one throws.</summary>
        public object GetItemFromID(string entryId)
        {
            foreach (MAPIFolder s in Folders)
            {
                string f = entryId.StartsWith(s.Name + "/") ? Path.Combine(s.StoreDir, entryId.Substring(s.Name.Length + 1)) : null;
                if (File.Exists(f))
                    return ComItem.Wrap(new Message(f, entryId));
            }
            throw new ArgumentException("No such item: " + entryId);
        }

        public Stores Stores { get { return new Stores(_added); } }

        public void AddStore(object store)
        {
            string path = Path.GetFullPath((string)store);
            string dir = Directory.Exists(path) ? path : Path.GetDirectoryName(path);
            if (!Directory.Exists(dir))
                throw new FileNotFoundException("No such store: " + store);
            _added[(string)store] = dir;
        }

        public void RemoveStore(MAPIFolder folder)
        {
            foreach (string k in _added.Where(a => a.Value == folder.StoreDir).Select(a => a.Key).ToList())
                _added.Remove(k);
        }

        public void Logoff()
        {
            _added.Clear();
        }
    }

    public class Stores
    {
        private readonly Dictionary<string, string> _added;

        internal Stores(Dictionary<string, string> added) { _added = added; }

        public Store this[object index]
        {
            get
            {
                string dir;
                if (!_added.TryGetValue((string)index, out dir))
                    throw new ArgumentException("Store not in the profile: " + index);
                return new Store(dir);
            }
        }
    }

    public class Store
    {
        private readonly string _dir;

        internal Store(string dir) { _dir = dir; }

        public MAPIFolder GetRootFolder() { return new MAPIFolder(_dir, ""); }
    }

    public class Folders : IEnumerable
    {
        private readonly List<MAPIFolder> _list;

        internal Folders(List<MAPIFolder> list) { _list = list; }

        public int Count { get { return _list.Count; } }

        /// <summary>A folder by its name; like Outlook, a missing name throws.</summary>
        public MAPIFolder this[object index]
        {
            get
            {
                MAPIFolder f = _list.FirstOrDefault(x => String.Equals(x.Name, index as string, StringComparison.OrdinalIgnoreCase));
                if (f == null)
                    throw new ArgumentException("No such folder: " + index);
                return f;
            }
        }

        public IEnumerator GetEnumerator() { return _list.GetEnumerator(); }
    }

    public class MAPIFolder
    {
        internal readonly string StoreDir;
        private readonly string _rel;

        internal MAPIFolder(string storeDir, string rel)
        {
            StoreDir = storeDir;
            _rel = rel;
        }

        private string StoreName { get { return Path.GetFileName(StoreDir.TrimEnd(Path.DirectorySeparatorChar)); } }
        private string Dir { get { return _rel.Length == 0 ? StoreDir : Path.Combine(StoreDir, _rel); } }

        public string Name { get { return _rel.Length == 0 ? StoreName : Path.GetFileName(_rel); } }

        /// <summary>As Outlook gives it: \\Store\Folder\Subfolder.</summary>
        public string FullFolderPath
        {
            get { return "\\\\" + StoreName + (_rel.Length == 0 ? "" : "\\" + _rel.Replace(Path.DirectorySeparatorChar, '\\')); }
        }

        public Folders Folders
        {
            get
            {
                return new Folders(Directory.GetDirectories(Dir).OrderBy(d => d, StringComparer.OrdinalIgnoreCase)
                    .Select(d => new MAPIFolder(StoreDir, _rel.Length == 0 ? Path.GetFileName(d) : Path.Combine(_rel, Path.GetFileName(d)))).ToList());
            }
        }

        public Items Items { get { return new Items(Dir, StoreName, _rel); } }
    }

    public class Items : IEnumerable
    {
        private readonly string _dir, _store, _rel;

        internal Items(string dir, string store, string rel)
        {
            _dir = dir;
            _store = store;
            _rel = rel;
        }

        public IEnumerator GetEnumerator()
        {
            foreach (string f in Directory.GetFiles(_dir, "*.eml").OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
            {
                // The entry ID is the message's path within the profile, which stays the same
                // from one run to the next.
                string id = (_store + "/" + (_rel.Length == 0 ? "" : _rel + "/") + Path.GetFileName(f)).Replace('\\', '/');
                yield return ComItem.Wrap(new Message(f, id));
            }
        }
    }

    [ComImport, Guid("00063034-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface MailItem
    {
        // The order is the vtable's order in ComItem.
        string EntryID { get; }
        bool UnRead { get; }
        string SenderName { get; }
        string SenderEmailAddress { get; }
        string ReceivedByName { get; }
        string Subject { get; }
        DateTime SentOn { get; }
        DateTime ReceivedTime { get; }
        int Size { get; }
        OlBodyFormat BodyFormat { get; }
        string Body { get; }
        void Display();
    }

    /// <summary>
    /// Native COM objects for messages: IUnknown, then one getter per MailItem property and
    /// Display, each answering from the Message the object stands for.
    /// </summary>
    internal static class ComItem
    {
        private delegate int QueryInterfaceFn(IntPtr self, ref Guid iid, out IntPtr obj);
        private delegate int RefFn(IntPtr self);
        private delegate int StrFn(IntPtr self, out IntPtr v);
        private delegate int BoolFn(IntPtr self, out short v);
        private delegate int DateFn(IntPtr self, out double v);
        private delegate int IntFn(IntPtr self, out int v);

        private static readonly Dictionary<IntPtr, Message> _objs = new Dictionary<IntPtr, Message>();
        private static readonly Dictionary<IntPtr, int> _refs = new Dictionary<IntPtr, int>();
        private static readonly List<Delegate> _keep = new List<Delegate>();
        private static readonly Guid IID_IUnknown = new Guid("00000000-0000-0000-C000-000000000046");
        private static readonly IntPtr _vtbl;

        static ComItem()
        {
            IntPtr[] f =
            {
                Fp(new QueryInterfaceFn(QueryInterface)), Fp(new RefFn(AddRef)), Fp(new RefFn(Release)),
                Str(m => m.EntryID), Fp(new BoolFn((IntPtr s, out short v) => { v = (short)(Get(s).UnRead ? -1 : 0); return 0; })),
                Str(m => m.SenderName), Str(m => m.SenderEmailAddress), Str(m => m.ReceivedByName), Str(m => m.Subject),
                Date(m => m.SentOn), Date(m => m.ReceivedTime), Int(m => m.Size), Int(m => (int)m.BodyFormat), Str(m => m.Body),
                Fp(new RefFn(s => { Console.WriteLine("Outlook: " + Get(s).FilePath + " " + Get(s).Subject); return 0; }))
            };
            _vtbl = Marshal.AllocHGlobal(IntPtr.Size * f.Length);
            Marshal.Copy(f, 0, _vtbl, f.Length);
        }

        private static IntPtr Fp(Delegate d)
        {
            _keep.Add(d);
            return Marshal.GetFunctionPointerForDelegate(d);
        }

        private static IntPtr Str(Func<Message, string> get)
        {
            return Fp(new StrFn((IntPtr s, out IntPtr v) => { v = Marshal.StringToBSTR(get(Get(s))); return 0; }));
        }

        private static IntPtr Date(Func<Message, DateTime> get)
        {
            return Fp(new DateFn((IntPtr s, out double v) => { v = get(Get(s)).ToOADate(); return 0; }));
        }

        private static IntPtr Int(Func<Message, int> get)
        {
            return Fp(new IntFn((IntPtr s, out int v) => { v = get(Get(s)); return 0; }));
        }

        private static Message Get(IntPtr self)
        {
            lock (_objs) return _objs[self];
        }

        private static int QueryInterface(IntPtr self, ref Guid iid, out IntPtr obj)
        {
            if (iid == IID_IUnknown || iid == typeof(MailItem).GUID)
            {
                obj = self;
                AddRef(self);
                return 0;
            }
            obj = IntPtr.Zero;
            return unchecked((int)0x80004002); // E_NOINTERFACE
        }

        private static int AddRef(IntPtr self)
        {
            lock (_objs) return ++_refs[self];
        }

        private static int Release(IntPtr self)
        {
            lock (_objs)
            {
                int n = --_refs[self];
                if (n == 0)
                {
                    _objs.Remove(self);
                    _refs.Remove(self);
                    Marshal.FreeHGlobal(self);
                }
                return n;
            }
        }

        /// <summary>A runtime callable wrapper, as Outlook gives, over a new native object.</summary>
        public static object Wrap(Message m)
        {
            IntPtr p = Marshal.AllocHGlobal(IntPtr.Size);
            Marshal.WriteIntPtr(p, _vtbl);
            lock (_objs)
            {
                _objs[p] = m;
                _refs[p] = 1;
            }
            object o = Marshal.GetObjectForIUnknown(p);
            Marshal.Release(p);
            return o;
        }
    }

    /// <summary>An RFC 822 message read from an .eml file.</summary>
    internal class Message
    {
        public string FilePath, EntryID, SenderName, SenderEmailAddress, ReceivedByName, Subject, Body;
        public bool UnRead;
        public DateTime SentOn, ReceivedTime;
        public int Size;
        public OlBodyFormat BodyFormat;

        public Message(string file, string entryId)
        {
            FileInfo fi = new FileInfo(file);
            FilePath = file;
            EntryID = entryId;
            Size = (int)fi.Length;
            Dictionary<string, string> h;
            string body;
            Split(File.ReadAllText(file), out h, out body);
            Mailbox(Header(h, "from"), out SenderName, out SenderEmailAddress);
            string addr;
            Mailbox(Header(h, "to"), out ReceivedByName, out addr);
            Subject = Header(h, "subject");
            SentOn = ParseDate(Header(h, "date")) ?? fi.LastWriteTime;
            string received = Header(h, "received") ?? "";
            ReceivedTime = ParseDate(received.Substring(received.LastIndexOf(';') + 1)) ?? SentOn;
            string unread = (Header(h, "x-unread") ?? "").ToLower();
            UnRead = unread == "yes" || unread == "true" || unread == "1";
            bool html = false;
            ReadPart(h, body, ref Body, ref html);
            BodyFormat = html ? OlBodyFormat.olFormatHTML : OlBodyFormat.olFormatPlain;
            Body = Body ?? "";
        }

        /// <summary>Headers (unfolded, first of each name kept, names lowercased) and body.</summary>
        private static void Split(string text, out Dictionary<string, string> headers, out string body)
        {
            headers = new Dictionary<string, string>();
            string[] p = new Regex(@"^\r?\n|\r?\n\r?\n").Split(text, 2);
            body = p.Length > 1 ? p[1] : "";
            foreach (string line in Regex.Replace(p[0], @"\r?\n[ \t]+", " ").Split('\n'))
            {
                int c = line.IndexOf(':');
                if (c > 0 && !headers.ContainsKey(line.Substring(0, c).Trim().ToLower()))
                    headers[line.Substring(0, c).Trim().ToLower()] = line.Substring(c + 1).Trim();
            }
        }

        private static string Header(Dictionary<string, string> h, string name)
        {
            string v;
            h.TryGetValue(name, out v);
            return v;
        }

        /// <summary>"Name" &lt;address&gt;, Name &lt;address&gt; or a bare address; the first of a list.</summary>
        private static void Mailbox(string v, out string name, out string address)
        {
            name = address = null;
            if (String.IsNullOrEmpty(v))
                return;
            Match m = Regex.Match(v, @"^\s*(?:""([^""]*)""|([^,<""]*?))\s*<([^>]*)>");
            if (m.Success)
            {
                address = m.Groups[3].Value.Trim();
                name = (m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).Trim();
            }
            else
                address = v.Split(',')[0].Trim();
            if (String.IsNullOrEmpty(name))
                name = address;
        }

        private static DateTime? ParseDate(string v)
        {
            DateTime d;
            return DateTime.TryParse(v, out d) ? d : (DateTime?)null;
        }

        /// <summary>The first text/plain part as it stands, and whether there is a text/html part, through nested multiparts.</summary>
        private static void ReadPart(Dictionary<string, string> h, string body, ref string plain, ref bool html)
        {
            string ct = Header(h, "content-type") ?? "text/plain";
            string type = ct.Split(';')[0].Trim().ToLower();
            if (type.StartsWith("multipart/"))
            {
                Match b = Regex.Match(ct, @"boundary=""?([^"";]+)", RegexOptions.IgnoreCase);
                if (!b.Success)
                    return;
                foreach (string part in body.Split(new[] { "--" + b.Groups[1].Value }, StringSplitOptions.None).Skip(1))
                {
                    if (part.StartsWith("--"))
                        break;
                    Dictionary<string, string> ph;
                    string pb;
                    Split(part.Substring(part.IndexOf('\n') + 1), out ph, out pb);
                    ReadPart(ph, pb, ref plain, ref html);
                }
            }
            else if (type == "text/plain" && plain == null)
                plain = body.TrimEnd();
            else
                html |= type == "text/html";
        }
    }
}
