using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using MongoDB.Bson;
using MongoDB.Driver;
using minermoleGUIcs.Data;
using minermoleGUIcs.Indexers;
using minermoleVW;

namespace minermoleGUIcs
{
    /// <summary>
    /// The business layer: the database connection and every operation on the index, on the
    /// indexed files and on their copies in GridFS.
    /// </summary>
    class minermoleBL : IDisposable
    {
        public MongoCollection<BsonDocument> keys;
        public MongoCollection<BsonDocument> things;
        /// <summary>
        /// Queries kept under a label by SetLabel4Q: {name: label, query: query document}.
        /// </summary>
        public MongoCollection<BsonDocument> queries;
        public UndoBuffer undo = new UndoBuffer();

        public int DefaultDepth { get; set; }
        public QueryDocument LastQuery { get; set; }
        public SortByDocument LastSort { get; set; }
        public int Limit { get; set; }
        public int LastPage { get; set; }
        public object LastTag { get; set; }
        public long Count { get; private set; }
        public bool Connected { get; private set; }
        public bool SelfDB { get; private set; }

        private static readonly object _logLock = new object();
        private string _exePath;
        private MongoServer _server;
        private MongoDatabase _db;
        private Process _dbProcess;
        private StringBuilder _dbLog = new StringBuilder();
        private Dictionary<string, FileSystemWatcher> _watchers = new Dictionary<string, FileSystemWatcher>();
        private readonly object _watchLock = new object();

        /// <summary>
        /// Connects with the settings; when that fails and a database server lies beside the
        /// program, starts it and tries again for a while.
        /// </summary>
        public minermoleBL(string exePath)
        {
            _exePath = exePath;
            Limit = Program.DefaultLimit;
            DefaultDepth = ConfigEditor.ReadSettingInt("maxdepth");
            if (!Connect() && StartDB())
                for (int i = 0; i < 15 && !Connect(); i++)
                    Thread.Sleep(1000);
        }

        public static void WriteLog(string source, string msg)
        {
            try
            {
                string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "MinerMole");
                Directory.CreateDirectory(dir);
                lock (_logLock)
                    File.AppendAllText(Path.Combine(dir, "minermole.log"),
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\t" + source + "\t" + msg + Environment.NewLine);
            }
            catch { }
        }

        public bool Connect()
        {
            try
            {
                if (_server != null)
                    _server.Disconnect();
                _server = MongoServer.Create(ConfigEditor.ReadSetting("server"));
                _server.Connect();
                _db = _server.GetDatabase(ConfigEditor.ReadSetting("database"));
                keys = _db.GetCollection("keys");
                things = _db.GetCollection("things");
                queries = _db.GetCollection("queries");
                Connected = true;
            }
            catch (Exception e)
            {
                WriteLog("minermoleBL", "Connect: " + e.Message);
                Connected = false;
            }
            return Connected;
        }

        public void Dispose()
        {
            foreach (FileSystemWatcher w in _watchers.Values)
                w.Dispose();
            _watchers.Clear();
            try
            {
                if (_server != null)
                    _server.Disconnect();
                if (_dbProcess != null && !_dbProcess.HasExited)
                    _dbProcess.Kill();
            }
            catch (Exception e)
            {
                WriteLog("minermoleBL", "Dispose: " + e.Message);
            }
            Connected = false;
        }

        #region Queries
        /// <summary>
        /// One page of the matching entries from skip on, at most Limit of them; Count becomes the
        /// number of all matching entries.
        /// </summary>
        public ArrayList DBFind(QueryDocument q, SortByDocument s, int skip)
        {
            MongoCursor<BsonDocument> cur = things.Find(q ?? new QueryDocument());
            if (s != null && s.ElementCount > 0)
                cur.SetSortOrder(s);
            Count = cur.Count();
            cur.SetSkip(skip).SetLimit(Limit);
            ArrayList al = new ArrayList();
            foreach (BsonDocument d in cur)
                al.Add(new MMobj(d, MMobjType.Find));
            return al;
        }

        public FileInfo[] DBFind4ShellCtx(QueryDocument q)
        {
            List<FileInfo> fis = new List<FileInfo>();
            foreach (BsonDocument d in things.Find(q ?? new QueryDocument()))
                if (d.Contains("fullname") && d.Contains("objtype") && (string)d["objtype"] == "file")
                    fis.Add(new FileInfo((string)d["fullname"]));
            return fis.Count > 0 ? fis.ToArray() : null;
        }

        public ArrayList MapReduce(string map, string reduce, QueryDocument q)
        {
            ArrayList al = new ArrayList();
            foreach (BsonDocument d in things.MapReduce(q ?? new QueryDocument(), new BsonJavaScript(map), new BsonJavaScript(reduce)).GetResults())
                al.Add(new MMobj(d, MMobjType.MapReduce));
            Count = al.Count;
            return al;
        }

        /// <summary>
        /// Groups the entries that q finds by the value at the dotted path key (each element of
        /// an array value is a group of its own) into {_id: value, value: {count, size}}, and
        /// keeps the groups that filter finds. With onlyWithKey the entries that lack the key are
        /// left out, otherwise they make a group of their own under null.
        /// </summary>
        public ArrayList DistinctMapReduce(string key, QueryDocument q, bool onlyWithKey, QueryDocument filter)
        {
            string map = @"function(){
                var v = this, p = '" + key.Replace("\\", "\\\\").Replace("'", "\\'") + @"'.split('.');
                for (var i = 0; i < p.length && v != null; i++) v = v[p[i]];
                if (v == null) { if (" + (onlyWithKey ? "true" : "false") + @") return; v = null; }
                var s = this.size ? this.size : 0;
                if (Array.isArray(v)) v.forEach(function(e){ emit(e, {count:1, size:s}); });
                else emit(v, {count:1, size:s});
            }";
            string reduce = @"function(k, v){
                var c = 0, s = 0;
                v.forEach(function(d){ c += d.count; s += d.size; });
                return {count:c, size:s};
            }";
            // The groups go through a collection of their own, so that filter is matched there
            // as any query is.
            MongoCollection<BsonDocument> groups = _db.GetCollection("distinct");
            groups.RemoveAll();
            foreach (BsonDocument d in things.MapReduce(q ?? new QueryDocument(), new BsonJavaScript(map), new BsonJavaScript(reduce)).GetResults())
            {
                BsonDocument v = d["value"].AsBsonDocument;
                v["count"] = (long)v["count"].ToDouble();
                v["size"] = (long)v["size"].ToDouble();
                groups.Insert(d);
            }
            ArrayList al = new ArrayList();
            foreach (BsonDocument d in groups.Find(filter ?? new QueryDocument()))
                al.Add(new MMobj(d, MMobjType.Distinct));
            Count = al.Count;
            return al;
        }

        /// <summary>
        /// The field catalogue in its "order".
        /// </summary>
        public ArrayList GetKeys()
        {
            ArrayList al = new ArrayList();
            foreach (BsonDocument d in keys.FindAll().SetSortOrder(new SortByDocument("order", 1)))
            {
                KeyType t;
                switch (d.Contains("type") ? d["type"].ToString() : "")
                {
                    case "number": t = KeyType.Int; break;
                    case "datetime": t = KeyType.Datetime; break;
                    case "bool": t = KeyType.Bool; break;
                    default: t = KeyType.String; break;
                }
                al.Add(new Key(t, d["name"].ToString(), d.Contains("description") ? d["description"].ToString() : ""));
            }
            return al;
        }

        public bool DBEmpty()
        {
            return things.Count() == 0;
        }
        #endregion

        #region Deleting
        public void DeleteThings()
        {
            things.RemoveAll();
        }

        public long DeleteByQueryIdx(QueryDocument q)
        {
            if (q == null)
                return 0;
            long n = things.Count(q);
            things.Remove(q);
            return n;
        }

        /// <summary>
        /// Deletes from disk the files and folders that q finds; the index is left as it is. An
        /// item that can't be deleted is logged and skipped.
        /// </summary>
        public void DeleteByQuery(QueryDocument q)
        {
            if (q == null)
                return;
            foreach (BsonDocument d in things.Find(q).ToList())
                try
                {
                    DeleteFromDisk(d);
                }
                catch (Exception e)
                {
                    WriteLog("DeleteByQuery", d["fullname"] + ": " + e.Message);
                }
        }

        public bool RemoveFile(BsonDocument doc)
        {
            try
            {
                DeleteFromDisk(doc);
            }
            catch (Exception e)
            {
                WriteLog("RemoveFile", doc["fullname"] + ": " + e.Message);
                return false;
            }
            return RemoveDB(doc);
        }

        /// <summary>
        /// Removes the item's entry and every entry below it (a folder's content, an archive's
        /// members); the disk is left as it is.
        /// </summary>
        public bool RemoveDB(BsonDocument doc)
        {
            try
            {
                things.Remove(new QueryDocument("_id", doc["_id"]));
                if (doc.Contains("fullname"))
                    things.Remove(new QueryDocument("fullname", Below((string)doc["fullname"])));
            }
            catch (Exception e)
            {
                WriteLog("RemoveDB", e.Message);
                return false;
            }
            return true;
        }

        private static void DeleteFromDisk(BsonDocument d)
        {
            string fn = (string)d["fullname"];
            if (Directory.Exists(fn))
                Directory.Delete(fn, true);
            else if (File.Exists(fn))
                File.Delete(fn);
        }
        #endregion

        #region Labels
        public void SetLabel(BsonDocument doc, string label)
        {
            Set(doc, new BsonDocument("label", label));
        }

        /// <summary>
        /// Keeps the query itself under the label; saving again under the same label replaces it.
        /// </summary>
        public void SetLabel4Q(string label, QueryDocument q)
        {
            queries.Remove(new QueryDocument("name", label));
            queries.Insert(new BsonDocument { { "name", label }, { "query", q == null ? new BsonDocument() : q.DeepClone() } });
        }
        #endregion

        #region GridFS
        /// <summary>
        /// Stores the file's bytes in GridFS under its full name, replacing an earlier copy.
        /// </summary>
        public bool SavetoGrid(BsonDocument doc)
        {
            try
            {
                if ((string)doc["objtype"] != "file")
                    return false;
                string fn = (string)doc["fullname"];
                using (FileStream fs = File.OpenRead(fn))
                {
                    if (_db.GridFS.Exists(fn))
                        _db.GridFS.Delete(fn);
                    _db.GridFS.Upload(fs, fn);
                }
                Set(doc, new BsonDocument { { "InGrid", true }, { "InGridTime", Now() } });
                return true;
            }
            catch (Exception e)
            {
                WriteLog("SavetoGrid", e.Message);
                return false;
            }
        }

        public void SavetoGrid4Q(QueryDocument q)
        {
            if (q == null)
                return;
            foreach (BsonDocument d in things.Find(q).ToList())
                SavetoGrid(d);
        }

        /// <summary>
        /// Writes the stored bytes to target, or back to the item's own place when target is
        /// null.
        /// </summary>
        public bool SavefromGrid(BsonDocument doc, string target)
        {
            try
            {
                string fn = (string)doc["fullname"];
                if (!_db.GridFS.Exists(fn))
                    return false;
                target = target ?? fn;
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                using (FileStream fs = File.Create(target))
                    _db.GridFS.Download(fs, fn);
                return true;
            }
            catch (Exception e)
            {
                WriteLog("SavefromGrid", e.Message);
                return false;
            }
        }

        public bool DeletefromGrid(BsonDocument doc)
        {
            try
            {
                string fn = (string)doc["fullname"];
                if (_db.GridFS.Exists(fn))
                    _db.GridFS.Delete(fn);
                Set(doc, new BsonDocument("InGrid", false));
                return true;
            }
            catch (Exception e)
            {
                WriteLog("DeletefromGrid", e.Message);
                return false;
            }
        }

        public void DeletefromGrid4Q(QueryDocument q)
        {
            if (q == null)
                return;
            foreach (BsonDocument d in things.Find(q).ToList())
                if (d.Contains("InGrid") && d["InGrid"].ToBoolean())
                    DeletefromGrid(d);
        }

        /// <summary>
        /// Opens a temporary copy of the stored bytes with the program the shell gives it.
        /// </summary>
        public bool OpenfromGrid(BsonDocument doc)
        {
            string tmp = Path.Combine(Path.GetTempPath(), "MinerMole", (string)doc["name"]);
            return SavefromGrid(doc, tmp) && Start(tmp);
        }
        #endregion

        #region Files
        public bool Rename(BsonDocument doc, string newName)
        {
            try
            {
                string from = (string)doc["fullname"];
                string to = Path.Combine(Path.GetDirectoryName(from), newName);
                if (Directory.Exists(from))
                    Directory.Move(from, to);
                else
                    File.Move(from, to);
                Relocate(doc, to);
                return true;
            }
            catch (Exception e)
            {
                WriteLog("Rename", e.Message);
                return false;
            }
        }

        /// <summary>
        /// Copies the item beside itself as "Copy of name" and indexes the copy.
        /// </summary>
        public void Clone(BsonDocument doc)
        {
            try
            {
                string from = (string)doc["fullname"];
                string dir = Path.GetDirectoryName(from), name = Path.GetFileName(from);
                string to = Path.Combine(dir, "Copy of " + name);
                for (int i = 2; File.Exists(to) || Directory.Exists(to); i++)
                    to = Path.Combine(dir, "Copy (" + i + ") of " + name);
                if (Directory.Exists(from))
                    CopyDir(from, to);
                else
                    File.Copy(from, to);
                IndexPath(to);
            }
            catch (Exception e)
            {
                WriteLog("Clone", e.Message);
                MessageBox.Show(e.Message, "Clone", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Copies or moves the files and folders into folder. A moved item keeps its entries,
        /// which follow it; a copy is indexed. Throws at the first item that fails.
        /// </summary>
        public void FileOp(List<string> fullnames, string folder, bool move)
        {
            foreach (string from in fullnames)
            {
                string to = Path.Combine(folder, Path.GetFileName(from));
                if (Directory.Exists(from))
                {
                    if (Below(from).IsMatch(to))
                        throw new IOException("Can not copy " + from + " into itself.");
                    if (!move)
                        CopyDir(from, to);
                    else if (Directory.Exists(to))
                        throw new IOException(to + " already exists.");
                    else
                        try
                        {
                            Directory.Move(from, to);
                        }
                        catch (IOException)
                        {
                            // Another volume: copied, then deleted.
                            CopyDir(from, to);
                            Directory.Delete(from, true);
                        }
                }
                else if (move)
                    File.Move(from, to);
                else
                    File.Copy(from, to, true);

                BsonDocument doc = move ? things.FindOne(new QueryDocument("fullname", from)) : null;
                if (doc != null)
                    Relocate(doc, to);
                else
                    IndexPath(to);
            }
        }

        /// <summary>
        /// FileOp on what q finds; an item whose folder is found too goes with its folder.
        /// </summary>
        public void FileOp4Q(QueryDocument q, string folder, bool move)
        {
            if (q == null)
                return;
            List<string> names = new List<string>();
            foreach (BsonDocument d in things.Find(q))
                if (d.Contains("objtype") && ((string)d["objtype"] == "file" || (string)d["objtype"] == "folder")
                    && !(d.Contains("zipped") && d["zipped"].ToBoolean()) && !names.Contains((string)d["fullname"]))
                    names.Add((string)d["fullname"]);
            List<string> top = new List<string>(names);
            foreach (string n in names)
                foreach (string p in names)
                    if (Below(p).IsMatch(n))
                        top.Remove(n);
            FileOp(top, folder, move);
        }

        /// <summary>
        /// Keeps the index in step with changes below path: created and changed files are
        /// indexed through FileIndexer, deleted ones lose their entries, renamed ones have their
        /// entries follow them.
        /// </summary>
        public void WatchFolder(string path)
        {
            lock (_watchers)
            {
                if (_watchers.ContainsKey(path))
                    return;
                FileSystemWatcher w = new FileSystemWatcher(path);
                w.IncludeSubdirectories = true;
                w.Created += Watched;
                w.Changed += Watched;
                w.Deleted += Watched;
                w.Renamed += Watched;
                w.EnableRaisingEvents = true;
                _watchers[path] = w;
            }
        }

        /// <summary>
        /// The watcher's events come on pool threads; they are handled one at a time, so that the
        /// Created and Changed events of a new file do not both insert an entry for it.
        /// </summary>
        private void Watched(object sender, FileSystemEventArgs e)
        {
            lock (_watchLock)
                try
                {
                    RenamedEventArgs r = e as RenamedEventArgs;
                    BsonDocument d = things.FindOne(new QueryDocument("fullname", r != null ? r.OldFullPath : e.FullPath));
                    if (e.ChangeType == WatcherChangeTypes.Deleted)
                    {
                        if (d != null)
                            RemoveDB(d);
                    }
                    else if (r != null && d != null)
                        Relocate(d, e.FullPath);
                    else if (e.ChangeType != WatcherChangeTypes.Changed || File.Exists(e.FullPath))
                        IndexPath(e.FullPath);
                }
                catch (Exception ex)
                {
                    WriteLog("WatchFolder", ex.Message);
                }
        }

        public void ShellExecute(string cmd)
        {
            Start(cmd);
        }

        private static bool Start(string target)
        {
            try
            {
                Process.Start(new ProcessStartInfo(target) { UseShellExecute = true });
                return true;
            }
            catch (Exception e)
            {
                WriteLog("ShellExecute", target + ": " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Indexes a file, or a folder down to DefaultDepth, updating the entries it has.
        /// </summary>
        private void IndexPath(string path)
        {
            FileIndexer fi = new FileIndexer();
            fi.SetColl(keys, things);
            if (Directory.Exists(path))
                fi.Index(path, true, DefaultDepth);
            else if (File.Exists(path))
                fi.IndexFile(path, true);
        }

        /// <summary>
        /// Gives the entry of an item that now lies at "to" its new name, fullname, parent and
        /// fullpath (as FileIndexer makes them), and moves the entries below it along.
        /// </summary>
        private void Relocate(BsonDocument doc, string to)
        {
            string from = (string)doc["fullname"], oldName = (string)doc["name"];
            if ((string)doc["objtype"] == "folder")
            {
                DirectoryInfo di = new DirectoryInfo(to);
                doc["name"] = di.Name;
                doc["fullname"] = di.FullName;
                if (di.Parent != null)
                {
                    doc["parent"] = (di.Parent.ToString() == "" ? di.Parent.FullName : di.Parent.ToString());
                    doc["fullpath"] = di.Parent.FullName;
                }
            }
            else
            {
                FileInfo fi = new FileInfo(to);
                doc["name"] = fi.Name;
                doc["fullname"] = fi.FullName;
                doc["type"] = fi.Extension.ToLower();
                doc["parent"] = fi.Directory.Name;
                doc["fullpath"] = fi.Directory.ToString();
            }
            things.Save(doc);
            to = (string)doc["fullname"];
            Regex below = Below(from);
            foreach (BsonDocument d in things.Find(new QueryDocument("fullname", below)).ToList())
            {
                string fp = d.GetValue("fullpath", "").ToString(), par = d.GetValue("parent", "").ToString();
                d["fullname"] = to + ((string)d["fullname"]).Substring(from.Length);
                if (fp == from || below.IsMatch(fp))
                    d["fullpath"] = to + fp.Substring(from.Length);
                if (par == from || below.IsMatch(par))
                    d["parent"] = to + par.Substring(from.Length);
                else if (fp == from && par == oldName)
                    d["parent"] = doc["name"];
                things.Save(d);
            }
        }

        internal static void CopyDir(string from, string to)
        {
            if (Regex.IsMatch(Path.GetFullPath(to), AtOrBelow(Path.GetFullPath(from))))
                throw new IOException("Can not copy " + from + " into itself.");
            Directory.CreateDirectory(to);
            foreach (string f in Directory.GetFiles(from))
                File.Copy(f, Path.Combine(to, Path.GetFileName(f)), true);
            foreach (string d in Directory.GetDirectories(from))
                CopyDir(d, Path.Combine(to, Path.GetFileName(d)));
        }

        /// <summary>
        /// Matches the paths below path, whichever separator they use.
        /// </summary>
        private static Regex Below(string path)
        {
            return new Regex("^" + Regex.Escape(path.TrimEnd('\\', '/')) + @"[\\/]");
        }

        /// <summary>
        /// The pattern of path itself and the paths below it, whichever separator they use, but
        /// not of a sibling whose name begins with path's.
        /// </summary>
        internal static string AtOrBelow(string path)
        {
            return "^" + Regex.Escape(path.TrimEnd('\\', '/')) + @"($|[\\/])";
        }
        #endregion

        #region Hashes
        /// <summary>
        /// For a file its own hash; for a folder (or an archive) the hashes of the files below
        /// it. Throws when one fails.
        /// </summary>
        public void StoreHash(BsonDocument doc)
        {
            int failed = ForFiles(doc, StoreHashFile);
            if (failed > 0)
                throw new Exception("Hash failed for " + failed + " files");
        }

        public void CheckHash(BsonDocument doc)
        {
            int modified = ForFiles(doc, CheckHashFile);
            if (modified > 0)
                throw new Exception(modified + " files modified or not hashed");
        }

        public void StoreHashFile(BsonDocument doc)
        {
            Set(doc, new BsonDocument { { "Hash", MD5Of((string)doc["fullname"]) }, { "modified", false } });
        }

        /// <summary>
        /// Compares the file with its stored hash and keeps the outcome in "modified"; throws
        /// when the file changed or has no hash.
        /// </summary>
        public void CheckHashFile(BsonDocument doc)
        {
            if (!doc.Contains("Hash"))
                throw new Exception("No hash stored");
            bool modified = MD5Of((string)doc["fullname"]) != doc["Hash"].ToString();
            Set(doc, new BsonDocument("modified", modified));
            if (modified)
                throw new Exception("File modified");
        }

        private int ForFiles(BsonDocument doc, Action<BsonDocument> a)
        {
            List<BsonDocument> files = new List<BsonDocument>();
            if ((string)doc["objtype"] == "file")
                files.Add(doc);
            else
                foreach (BsonDocument d in things.Find(new QueryDocument { { "objtype", "file" }, { "fullname", Below((string)doc["fullname"]) } }).ToList())
                    if (!(d.Contains("zipped") && d["zipped"].ToBoolean()))
                        files.Add(d);
            int failed = 0;
            foreach (BsonDocument f in files)
                try
                {
                    a(f);
                }
                catch (Exception e)
                {
                    if (f == doc)
                        throw;
                    failed++;
                    WriteLog("Hash", f["fullname"] + ": " + e.Message);
                }
            return failed;
        }

        private static string MD5Of(string fn)
        {
            using (MD5 md5 = MD5.Create())
            using (FileStream fs = File.OpenRead(fn))
                return BitConverter.ToString(md5.ComputeHash(fs)).Replace("-", "");
        }
        #endregion

        #region Database programs
        /// <summary>
        /// Starts the database shell that lies beside the program, or else the one on the PATH,
        /// for the configured server and database.
        /// </summary>
        public bool OpenMongoShell(string exePath)
        {
            string[] names = { "mongo.exe", "mongo" };
            string shell = Find(Path.GetDirectoryName(exePath), names);
            foreach (string dir in (Environment.GetEnvironmentVariable("PATH") ?? "").Split(Path.PathSeparator))
                if (shell == null && dir.Length > 0)
                    shell = Find(dir, names);
            if (shell == null)
                return false;
            try
            {
                string address = ConfigEditor.ReadSetting("server").TrimEnd('/') + "/" + ConfigEditor.ReadSetting("database");
                Process.Start(new ProcessStartInfo(shell, "\"" + address + "\"") { UseShellExecute = false });
                return true;
            }
            catch (Exception e)
            {
                WriteLog("OpenMongoShell", e.Message);
                return false;
            }
        }

        /// <summary>
        /// Shows what the database server that the program started has written so far.
        /// </summary>
        public void ShowDBWindow()
        {
            Form f = new Form();
            f.Text = "Database server";
            f.Size = new Size(640, 400);
            TextBox t = new TextBox();
            t.Multiline = true;
            t.ReadOnly = true;
            t.ScrollBars = ScrollBars.Both;
            t.Dock = DockStyle.Fill;
            t.Font = new Font(FontFamily.GenericMonospace, 9);
            lock (_dbLog)
                t.Text = _dbLog.ToString();
            f.Controls.Add(t);
            f.Show();
        }

        /// <summary>
        /// Starts the database server (mongod) that lies beside the program, on a data folder
        /// beside it, listening on the address of the BindTo setting when it is set.
        /// </summary>
        private bool StartDB()
        {
            string dir = Path.GetDirectoryName(_exePath);
            string exe = Find(dir, new[] { "mongod.exe", "mongod" });
            if (exe == null)
                return false;
            try
            {
                string data = Path.Combine(dir, "data");
                Directory.CreateDirectory(data);
                string bind = ConfigEditor.ReadSetting("BindTo");
                ProcessStartInfo psi = new ProcessStartInfo(exe, "--dbpath \"" + data + "\"" + (string.IsNullOrEmpty(bind) ? "" : " --bind_ip " + bind));
                psi.UseShellExecute = false;
                psi.CreateNoWindow = true;
                psi.RedirectStandardOutput = true;
                psi.RedirectStandardError = true;
                _dbProcess = new Process();
                _dbProcess.StartInfo = psi;
                _dbProcess.OutputDataReceived += DBOutput;
                _dbProcess.ErrorDataReceived += DBOutput;
                _dbProcess.Start();
                _dbProcess.BeginOutputReadLine();
                _dbProcess.BeginErrorReadLine();
                SelfDB = true;
                WriteLog("minermoleBL", "Started " + exe);
            }
            catch (Exception e)
            {
                WriteLog("minermoleBL", "StartDB: " + e.Message);
            }
            return SelfDB;
        }

        private void DBOutput(object sender, DataReceivedEventArgs e)
        {
            if (e.Data != null)
                lock (_dbLog)
                    _dbLog.AppendLine(e.Data);
        }

        private static string Find(string dir, string[] names)
        {
            foreach (string n in names)
                if (File.Exists(Path.Combine(dir, n)))
                    return Path.Combine(dir, n);
            return null;
        }
        #endregion

        /// <summary>
        /// A size for reading, e.g. 1536 gives "1.5 KB".
        /// </summary>
        public string FormatNumber(long n)
        {
            string[] units = { "B", "KB", "MB", "GB", "TB" };
            double v = n;
            int i = 0;
            while (Math.Abs(v) >= 1024 && i < units.Length - 1)
            {
                v /= 1024;
                i++;
            }
            return v.ToString(i == 0 ? "0" : "0.##") + " " + units[i];
        }

        /// <summary>
        /// Sets the fields in the item's entry and in the document the caller holds.
        /// </summary>
        private void Set(BsonDocument doc, BsonDocument fields)
        {
            foreach (BsonElement e in fields)
                doc[e.Name] = e.Value;
            things.Update(new QueryDocument("_id", doc["_id"]), new UpdateDocument { { "$set", fields } });
        }

        /// <summary>
        /// The time as FileIndexer stores it: local wall-clock time kept as UTC.
        /// </summary>
        private static DateTime Now()
        {
            return DateTime.Now.Add(TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now));
        }
    }
}
