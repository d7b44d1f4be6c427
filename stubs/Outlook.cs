// Stand-in for Microsoft.Office.Interop.Outlook, the Outlook mail client's interop assembly,
// which no registry here serves and whose program can't be had. It behaves as a plain mail
// client: the profile's stores are the subfolders of a root folder (the environment variable
// OUTLOOK_STANDIN_ROOT, by default MinerMole/Mail in the user's application data), each a folder
// tree whose folders hold RFC 822 messages as .eml files. AddStore takes a folder, or a file
// (such as a .pst picked in a file dialog) standing for the folder that holds it.
// A MailItem is handed out as a COM object, as Outlook's are, so that Marshal.ReleaseComObject
// accepts it: a small native object whose vtable calls back into the parsed message.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlBodyFormat
    {
        olFormatUnspecified = 0,
        olFormatPlain = 1,
        olFormatHTML = 2,
        olFormatRichText = 3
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
    }

    /// <summary>
    /// Native COM objects for messages: IUnknown, then one getter a MailItem property, each
    /// answering from the Message the object stands for.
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
                Date(m => m.SentOn), Date(m => m.ReceivedTime), Int(m => m.Size), Int(m => (int)m.BodyFormat), Str(m => m.Body)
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
        private static readonly Encoding Latin1 = Encoding.GetEncoding("ISO-8859-1");

        public string EntryID, SenderName, SenderEmailAddress, ReceivedByName, Subject, Body;
        public bool UnRead;
        public DateTime SentOn, ReceivedTime;
        public int Size;
        public OlBodyFormat BodyFormat;

        public Message(string file, string entryId)
        {
            FileInfo fi = new FileInfo(file);
            EntryID = entryId;
            Size = (int)fi.Length;
            Dictionary<string, string> h;
            string body;
            // Read byte for byte; the headers are taken as UTF-8 and each text part by its
            // charset.
            Split(File.ReadAllText(file, Latin1), out h, out body);
            Mailbox(Header(h, "from"), out SenderName, out SenderEmailAddress);
            string addr;
            Mailbox(Header(h, "to"), out ReceivedByName, out addr);
            Subject = Header(h, "subject");
            SentOn = ParseDate(Header(h, "date")) ?? fi.LastWriteTime;
            string received = Header(h, "received");
            ReceivedTime = (received != null && received.Contains(";") ? ParseDate(received.Substring(received.LastIndexOf(';') + 1)) : null) ?? SentOn;
            string unread = (Header(h, "x-unread") ?? "").Trim().ToLower();
            UnRead = unread == "yes" || unread == "true" || unread == "1";
            string plain = null, html = null;
            ReadPart(h, body, ref plain, ref html);
            BodyFormat = html != null ? OlBodyFormat.olFormatHTML : OlBodyFormat.olFormatPlain;
            Body = plain ?? (html == null ? "" : WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(html,
                @"<(style|script)[^>]*>.*?</\1>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase), "<[^>]*>", "")).Trim());
        }

        /// <summary>Headers (unfolded, first of each name kept, names lowercased) and body.</summary>
        private static void Split(string text, out Dictionary<string, string> headers, out string body)
        {
            headers = new Dictionary<string, string>();
            Match m = Regex.Match(text, @"\r?\n\r?\n");
            string head = text.StartsWith("\n") || text.StartsWith("\r\n") ? "" : (m.Success ? text.Substring(0, m.Index) : text);
            body = head.Length == 0 ? Regex.Replace(text, @"^\r?\n", "") : (m.Success ? text.Substring(m.Index + m.Length) : "");
            head = Encoding.UTF8.GetString(Latin1.GetBytes(Regex.Replace(head, @"\r?\n[ \t]+", " ")));
            foreach (string line in head.Split('\n'))
            {
                int c = line.IndexOf(':');
                if (c > 0 && !headers.ContainsKey(line.Substring(0, c).Trim().ToLower()))
                    headers[line.Substring(0, c).Trim().ToLower()] = line.Substring(c + 1).Trim();
            }
        }

        private static string Header(Dictionary<string, string> h, string name)
        {
            string v;
            return h.TryGetValue(name, out v) ? DecodeWords(v) : null;
        }

        /// <summary>RFC 2047 encoded words, such as =?utf-8?Q?caf=C3=A9?=.</summary>
        private static string DecodeWords(string v)
        {
            v = Regex.Replace(v, @"(\?=)\s+(=\?)", "$1$2");
            return Regex.Replace(v, @"=\?([^?]+)\?([BbQq])\?([^?]*)\?=", m =>
            {
                try
                {
                    byte[] b = m.Groups[2].Value.ToUpper() == "B" ? Convert.FromBase64String(m.Groups[3].Value)
                        : Latin1.GetBytes(QuotedPrintable(m.Groups[3].Value.Replace('_', ' ')));
                    return Charset(m.Groups[1].Value).GetString(b);
                }
                catch
                {
                    return m.Value;
                }
            });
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
            if (v == null)
                return null;
            Match m = Regex.Match(v, @"(\d{1,2})\s+([A-Za-z]{3})\w*\s+(\d{2,4})\s+(\d{1,2}):(\d{2})(?::(\d{2}))?\s*([+-]\d{4}|[A-Za-z]+)?");
            int month = Array.IndexOf(new[] { "jan", "feb", "mar", "apr", "may", "jun", "jul", "aug", "sep", "oct", "nov", "dec" }, m.Groups[2].Value.ToLower()) + 1;
            if (!m.Success || month == 0)
                return null;
            int year = int.Parse(m.Groups[3].Value);
            year += year < 50 ? 2000 : year < 100 ? 1900 : 0;
            string zone = m.Groups[7].Value.ToUpper();
            int minutes = 0;
            if (zone.StartsWith("+") || zone.StartsWith("-"))
                minutes = (zone[0] == '-' ? -1 : 1) * (int.Parse(zone.Substring(1, 2)) * 60 + int.Parse(zone.Substring(3, 2)));
            else
            {
                int i = Array.IndexOf(new[] { "EDT", "EST", "CDT", "CST", "MDT", "MST", "PDT", "PST" }, zone);
                if (i >= 0)
                    minutes = -(4 + (i + 1) / 2) * 60;
            }
            try
            {
                return new DateTimeOffset(year, month, int.Parse(m.Groups[1].Value), int.Parse(m.Groups[4].Value), int.Parse(m.Groups[5].Value),
                    m.Groups[6].Success ? int.Parse(m.Groups[6].Value) : 0, TimeSpan.FromMinutes(minutes)).LocalDateTime;
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        /// <summary>The first text/plain and text/html parts, through nested multiparts.</summary>
        private static void ReadPart(Dictionary<string, string> h, string body, ref string plain, ref string html)
        {
            string ct;
            if (!h.TryGetValue("content-type", out ct))
                ct = "text/plain";
            string type = ct.Split(';')[0].Trim().ToLower();
            string disposition;
            if (h.TryGetValue("content-disposition", out disposition) && disposition.Trim().ToLower().StartsWith("attachment"))
                return;
            if (type.StartsWith("multipart/"))
            {
                string boundary = Param(ct, "boundary");
                if (boundary == null)
                    return;
                foreach (string part in body.Split(new[] { "--" + boundary }, StringSplitOptions.None).Skip(1))
                {
                    if (part.StartsWith("--"))
                        break;
                    Dictionary<string, string> ph;
                    string pb;
                    Split(Regex.Replace(part, @"^[ \t]*\r?\n", ""), out ph, out pb);
                    ReadPart(ph, pb, ref plain, ref html);
                }
            }
            else if (type == "text/plain" && plain == null)
                plain = Decode(h, ct, body);
            else if (type == "text/html" && html == null)
                html = Decode(h, ct, body);
        }

        private static string Decode(Dictionary<string, string> h, string ct, string body)
        {
            string cte;
            h.TryGetValue("content-transfer-encoding", out cte);
            cte = (cte ?? "").Trim().ToLower();
            byte[] b;
            if (cte == "base64")
                b = Convert.FromBase64String(Regex.Replace(body, @"\s", ""));
            else if (cte == "quoted-printable")
                b = Latin1.GetBytes(QuotedPrintable(Regex.Replace(body, @"=\r?\n", "")));
            else
                b = Latin1.GetBytes(body);
            return Charset(Param(ct, "charset")).GetString(b).TrimEnd();
        }

        private static string QuotedPrintable(string s)
        {
            return Regex.Replace(s, "=([0-9A-Fa-f]{2})", m => ((char)Convert.ToByte(m.Groups[1].Value, 16)).ToString());
        }

        private static Encoding Charset(string name)
        {
            try
            {
                return name == null ? Encoding.UTF8 : Encoding.GetEncoding(name);
            }
            catch (ArgumentException)
            {
                return Encoding.UTF8;
            }
        }

        private static string Param(string header, string name)
        {
            Match m = Regex.Match(header, ";\\s*" + name + "\\s*=\\s*(?:\"([^\"]*)\"|([^;\\s]+))", RegexOptions.IgnoreCase);
            return m.Success ? (m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value) : null;
        }
    }
}
