/*
 * Walks a directory tree on a background thread and writes one MongoDB document per file and per
 * folder into the things collection, after upserting a set of field descriptions into the keys
 * collection. Indexer parses the options, saves those descriptions, then starts either
 * IndexThread, a recursive walk from the path through Index and IndexFile, or IndexQuery, which
 * re-indexes the records matched by the program's last query. Another thread polls GetStatus,
 * GetPosition and GetMessage and may call Stop. The worker reads the stop flag between files and
 * folders. In refresh mode CheckIfExists first removes records whose file or folder is gone.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using MongoDB.Bson;
using MongoDB.Driver;
using MongoDB.Driver.Builders;
using System.Text.RegularExpressions;
using System.Linq;

namespace minermoleGUIcs.Indexers
{
    /// <summary>
    /// Keeps all run state in instance fields that are written by the worker thread and read by the
    /// polling caller, so one instance runs one indexing job at a time.
    /// </summary>
    class FileIndexer: Indexer_I
    {

        
        /// <summary>
        /// Holds one descriptor per indexed field, written by IndexKeys; dotted names such as
        /// "timesfull.atime" address the nested sub-documents that IndexFile and Index build.
        /// </summary>
        private MongoCollection<BsonDocument> keys;
        /// <summary>
        /// Holds the file and folder records themselves, matched by "fullname" and, for children of
        /// a folder, by "fullpath".
        /// </summary>
        private MongoCollection<BsonDocument> things;
        private Thread _thread;
        /// <summary>
        /// These counters are only ever incremented here, so they add up over every run made on the
        /// same instance.
        /// </summary>
        private int _dircount;
        private int _filecount;
        private string _path;
        private string _label;
        /// <summary>
        /// When true, the next folder that Index records is marked with "indexedroot" and the flag
        /// is cleared, so only the top folder of a walk gets the mark.
        /// </summary>
        private bool _firstFolder;
        private string _message;
        private bool _done;
        /// <summary>
        /// Progress value in the range 0 to 99; IndexQuery writes a percentage into it, and
        /// GetPosition advances it.
        /// </summary>
        private int _progr;
        /// <summary>
        /// Polled by the file and folder loops and by CheckIfExists, which stop at their next check
        /// rather than at once.
        /// </summary>
        private bool _stop;
        
        private NotifyIcon _noticon;
        
        /// <summary>
        /// When true, an existing record with the same full name is loaded and updated in place
        /// instead of a new record being inserted.
        /// </summary>
        private bool _check;
        /// <summary>
        /// Refresh mode: it prunes records of deleted items before the walk and does not mark the
        /// root folder.
        /// </summary>
        private bool _refr;
        /// <summary>
        /// Number of folder levels to record; 0 records nothing, and a negative value never counts
        /// down to 0, so it puts no limit on the walk.
        /// </summary>
        private int _depth;
        private int _errors;
        

        /// <summary>
        /// Must be set before a run starts, because both worker methods show a balloon tip on this
        /// icon when they finish.
        /// </summary>
        public void SetNotify(NotifyIcon not) { _noticon = not; }
        public void Stop() { _stop = true; }

        /// <summary>
        /// Options have the form "path,label"; the path parameter is only compared with "query" to
        /// choose the worker, and the folder to walk always comes from the options.
        /// </summary>
        public void Indexer(MongoCollection<BsonDocument> key, MongoCollection<BsonDocument> what, string options, string path)
        {
            
            keys = key;
            things = what;
            string[] opt = options.Split(',');
            _path = opt[0].Trim();
            // Trailing backslashes are removed, but a drive root keeps its own form. For example
            // "C:\" trims to "C:", ends with a colon, and is restored to "C:\", which matches the
            // entries of Directory.GetLogicalDrives that Index compares against.
            _path = _path.TrimEnd('\\');
            if (_path.EndsWith(":")) { _path = opt[0].Trim(); }
            if (opt.Length > 1)
            {
                _label = opt[1].Trim();
            }
            // A refresh updates existing records, so no folder is newly marked as the indexed
            // root.
            if (_refr) { _firstFolder = false; } else { _firstFolder = true; }
            _done = false;
            // A Stop of an earlier run on this instance must not end the new one.
            _stop = false;
            // A failed key save starts no thread and reports done with an error message.
            if (!(IndexKeys()))
            { 
                _done = true;
                _message = "Indexing key save error!"; 
                return;
            }

            // Query mode re-indexes stored records rather than a single tree, so no record gets
            // the root mark.
            if (path == "query")
            {
                _firstFolder = false;
                _thread = new Thread(new ThreadStart(this.IndexQuery));
                _thread.Start();
                return;
            }
            _thread = new Thread(new ThreadStart(this.IndexThread));
            _thread.Start();
        }

        public void SetColl(MongoCollection<BsonDocument> key, MongoCollection<BsonDocument> what)
        {
            keys = key;
            things = what;
        }

        /// <summary>
        /// Each poll advances the value by one and wraps at 100. During a tree walk the returned
        /// value simply cycles 1, 2, …, 99, 0. In IndexQuery it is the current percentage plus one,
        /// so 25% reads as 26.
        /// </summary>
        public int GetPosition()
        {
            _progr += 1;
            _progr %= 100;
            return _progr;
        }

        public bool GetStatus()
        {
            return _done;
        }

        public string GetMessage()
        {
            // Built from the counters on every call; the summary that the worker stores in
            // _message is not returned here.
            return "Indexed " + _filecount + " files and " + _dircount + " folders.";
        }

        public bool SetRefresh { set { _refr = value; } }

        public bool SetCheck { set { _check = value; } }

        public bool FirstFolder { set { _firstFolder = value; } }

        public int Depth { get { return _depth; } set { _depth = value; } }

        /// <summary>
        /// Upserts by "name": an existing descriptor keeps its _id and is replaced whole by Save,
        /// otherwise a new one is inserted. If several descriptors share a name, only the one
        /// FindOne returns is replaced.
        /// </summary>
        private void SaveKey(BsonDocument d)
        {
            var q = Query.EQ("name", d["name"]);
            var b = keys.FindOne(q);
            if (b != null)
            {
                d["_id"] = b["_id"];
                keys.Save(d);
            }
            else
            {
                keys.Insert(d);
            }
        }

        /// <summary>
        /// Each descriptor gives a display order, a field name, a value type and a caption. Any
        /// exception from the database stops the remaining saves and returns false, and Indexer
        /// then starts no worker.
        /// </summary>
        public bool IndexKeys()
        {
            try
            {

                BsonDocument doc = new BsonDocument();
                doc["order"] = 1;doc["name"] = "objtype";doc["type"] = "string";doc["description"] = "Type (file, folder)";
                SaveKey(doc);
        
                doc = new BsonDocument();
                doc["order"] = 2;doc["name"] = "name";doc["type"] = "string";doc["description"] = "Name";
                SaveKey(doc);
        
                doc = new BsonDocument();
                doc["order"] = 3;doc["name"] = "type";doc["type"] = "string";doc["description"] = "File extension (ex.: .jpg)";
                SaveKey(doc);
        
                doc = new BsonDocument();
                doc["order"] = 4;doc["name"] = "size";doc["type"] = "number";doc["description"] = "Size";
                SaveKey(doc);
        
                doc = new BsonDocument();
                doc["order"] = 5;doc["name"] = "fullname";doc["type"] = "string";doc["description"] = "Full file name";
                SaveKey(doc);
        
                doc = new BsonDocument();
                doc["order"] = 6;doc["name"] = "parent";doc["type"] = "string";doc["description"] = "Folder";
                SaveKey(doc);
        
                doc = new BsonDocument();
                doc["order"] = 7;doc["name"] = "fullpath";doc["type"] = "string";doc["description"] = "Full path name";
                SaveKey(doc);

                doc = new BsonDocument();
                doc["order"] = 9;doc["name"] = "timesfull.atime";doc["type"] = "datetime";doc["description"] = "Last access time";
                SaveKey(doc);

                doc = new BsonDocument();
                doc["order"] = 10;doc["name"] = "timessplit.ayear";doc["type"] = "number";doc["description"] = "Last access year";
                SaveKey(doc);
        
                doc = new BsonDocument();
                doc["order"] = 11;doc["name"] = "timessplit.amonth";doc["type"] = "number";doc["description"] = "Last access month";
                SaveKey(doc);
        
                doc = new BsonDocument();
                doc["order"] = 12;doc["name"] = "timessplit.aday";doc["type"] = "number";doc["description"] = "Last access day";
                SaveKey(doc);
        
                doc = new BsonDocument();
                doc["order"] = 13;doc["name"] = "timesfull.ctime";doc["type"] = "datetime";doc["description"] = "Creation time";
                SaveKey(doc);
        
                doc = new BsonDocument();
                doc["order"] = 14;doc["name"] = "timessplit.cyear";doc["type"] = "number";doc["description"] = "Creation year";
                SaveKey(doc);
        
                doc = new BsonDocument();
                doc["order"] = 15;doc["name"] = "timessplit.cmonth";doc["type"] = "number";doc["description"] = "Creation month";
                SaveKey(doc);
        
                doc = new BsonDocument();
                doc["order"] = 16;doc["name"] = "timessplit.cday";doc["type"] = "number";doc["description"] = "Creation day";
                SaveKey(doc);
        
                doc = new BsonDocument();
                doc["order"] = 16;doc["name"] = "timessplit.chour";doc["type"] = "number";doc["description"] = "Creation hour";
                SaveKey(doc);
        
                doc = new BsonDocument();
                doc["order"] = 17;doc["name"] = "timesfull.mtime";doc["type"] = "datetime";doc["description"] = "Last modify time";
                SaveKey(doc);
        
                doc = new BsonDocument();
                doc["order"] = 18;doc["name"] = "timessplit.myear";doc["type"] = "number";doc["description"] = "Last modify year";
                SaveKey(doc);
        
                doc = new BsonDocument();
                doc["order"] = 19;doc["name"] = "timessplit.mmonth";doc["type"] = "number";doc["description"] = "Last modify month";
                SaveKey(doc);
        
                doc = new BsonDocument();
                doc["order"] = 20;doc["name"] = "timessplit.mday";doc["type"] = "number";doc["description"] = "Last modify day";
                SaveKey(doc);
        
                doc = new BsonDocument();
                doc["order"] = 21;doc["name"] = "attr";doc["type"] = "string";doc["description"] = "Attributes";
                SaveKey(doc);
        
                doc = new BsonDocument();
                doc["order"] = 22;doc["name"] = "label";doc["type"] = "string";doc["description"] = "Label";
                SaveKey(doc);
        
                doc = new BsonDocument();
                doc["order"] = 23;doc["name"] = "indexedtime";doc["type"] = "datetime";doc["description"] = "Indexed time";
                SaveKey(doc);
                
                doc = new BsonDocument();
                doc["order"] = 23;doc["name"] = "indexedroot";doc["type"] = "bool";doc["description"] = "Indexed root";
                SaveKey(doc);

                doc = new BsonDocument();
                doc["order"] = 50;doc["name"] = "InGrid";doc["type"] = "bool";doc["description"] = "Saved in DB";
                SaveKey(doc);

                doc = new BsonDocument();
                doc["order"] = 51; doc["name"] = "InGridTime"; doc["type"] = "datetime"; doc["description"] = "Saved in DB time";
                SaveKey(doc);

                doc = new BsonDocument();
                doc["order"] = 98; doc["name"] = "Hash"; doc["type"] = "string"; doc["description"] = "Hash";
                SaveKey(doc);

                doc = new BsonDocument();
                doc["order"] = 98; doc["name"] = "modified"; doc["type"] = "bool"; doc["description"] = "Modified";
                SaveKey(doc);

                doc = new BsonDocument();
                doc["order"] = 99;doc["name"] = "zipped";doc["type"] = "bool";doc["description"] = "In archive";
                SaveKey(doc);
        
                doc = new BsonDocument();
                doc["order"] = 999;doc["name"] = "version";doc["type"] = "number";doc["description"] = "Version";
                SaveKey(doc);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs on the worker thread started by Indexer and ends by setting _done, which the poller
        /// reads to detect completion.
        /// </summary>
        private void IndexThread()
        {
            _errors = 0;
            if (_refr)
            {
                // In refresh mode, records under the root are pruned first, so files and folders
                // deleted since the last run do not survive the re-index.
                var query = new QueryDocument("fullname", _path);
                var b = things.FindOne(query);
                if (b != null)
                {
                    CheckIfExists(b);
                }
            }
            Index(_path, _check, _depth);
            _done = true;
            // A fixed value near the top of the range for the poller to show once the walk is
            // over.
            _progr = 98;
            _message = "Indexed " + _filecount + " files and " + _dircount + " folders with " + _errors + " errors.";
            _noticon.ShowBalloonTip(3000, "Miner Mole Indexer", "Indexing finished\n" + _message, ToolTipIcon.Info);
        }

        /// <summary>
        /// Checks every record stored under this full name, not only the first one, and always
        /// returns true.
        /// </summary>
        public bool CheckIfExists(string fn)
        {
            var query = new QueryDocument();
            query["fullname"] = fn;
            var result = things.Find(query);
            foreach (BsonDocument doc in result)
            {
                CheckIfExists(doc);
              
            }
            return true;
        }

        /// <summary>
        /// A missing file removes only its own record. A missing folder removes its own record and
        /// every record at or below its path. A folder that still exists recurses into records
        /// whose "fullpath" equals its name, which are its direct children, so the whole stored
        /// subtree is visited one level at a time. The method always returns true.
        /// </summary>
        public bool CheckIfExists(BsonDocument doc)
        {
            
            var id = (ObjectId)doc["_id"];
            var fn = (string)doc["fullname"];
            QueryDocument query = null;
            if ((string)doc["objtype"] == "folder" )
            {
                if (!Directory.Exists(fn))
                {
                    query = new QueryDocument("_id", id);
                    things.Remove(query);
                    query = new QueryDocument();
                    // The folder itself or a separator must follow the name, so entries of sibling
                    // folders whose names start with this one, such as "C:\ab" for "C:\a", stay.
                    query["fullpath"] = new Regex(minermoleBL.AtOrBelow(fn));
                    things.Remove(query);
                }
                else
                {
                    var query1 = new QueryDocument();
                    query1["fullpath"] = fn;
                    var result = things.Find(query1);
                    foreach (BsonDocument doc1 in result)
                    {
                        if (_stop) { break; }
                        CheckIfExists(doc1);
                    }
                }
            }
            else if (!File.Exists(fn))
            {
                query = new QueryDocument("_id", id);
                things.Remove(query);
            }
            return true;
        }
        
        /// <summary>
        /// An empty or null name counts as zero bytes and records nothing.
        /// </summary>
        public long IndexFile(string fn, bool check)
        {
            if (fn == string.Empty || fn == null)
            {
                return 0;
            }
            FileInfo fi = new FileInfo(fn);
            return IndexFile(fi, check);
        }

        /// <summary>
        /// With check on, the stored record is reused, so its _id and any fields not set here stay
        /// on it. Without check, Save inserts a fresh record even if one for this file already
        /// exists. FileInfo.Length throws when the file no longer exists; that exception reaches
        /// the caller.
        /// </summary>
        public long IndexFile(FileInfo fi, bool check)
        {
            BsonDocument doc = null;
            if (check) {
                doc = things.FindOne(new QueryDocument("fullname", fi.FullName));
                if (doc == null) { doc = new BsonDocument(); }
            }
            else
            {
                doc = new BsonDocument();
            }
            DateTime at;
            DateTime mt;
            DateTime ct;
            // The current local UTC offset is added to local time; BSON stores UTC, so the stored
            // value reads like local wall-clock time. Example: 10:00 at UTC+2 is stored as 10:00
            // UTC. The split parts are taken from the local time itself, so they read the same.
            at = fi.LastAccessTime.Add(TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now));
            mt = fi.LastWriteTime.Add(TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now));
            ct = fi.CreationTime.Add(TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now));

            // The extension is lower-cased, so ".JPG" and ".jpg" are stored alike, matching the
            // "type" descriptor.
            doc["type"] = fi.Extension.ToLower();
            doc["objtype"] = "file";
            doc["name"] = fi.Name;
            doc["fullname"] = fi.FullName;
            // "parent" holds only the containing folder's own name, while "fullpath" holds its
            // full path, which is the value CheckIfExists uses to find a folder's children.
            doc["parent"] = fi.Directory.Name;
            doc["fullpath"] = fi.Directory.ToString();
            doc["timesfull"] = new BsonDocument().Add("atime", at).Add("ctime", ct).Add("mtime", mt);
            doc["timessplit"] = new BsonDocument().Add("ayear", fi.LastAccessTime.Year).Add("myear", fi.LastWriteTime.Year).Add("cyear", fi.CreationTime.Year)
                .Add("amonth", fi.LastAccessTime.Month).Add("mmonth", fi.LastWriteTime.Month).Add("cmonth", fi.CreationTime.Month)
                .Add("aday", fi.LastAccessTime.Day).Add("mday", fi.LastWriteTime.Day).Add("cday", fi.CreationTime.Day).Add("chour", fi.CreationTime.Hour);
            doc["size"] = fi.Length;
            // The enum's text form, for example "ReadOnly, Archive", is stored as a string.
            doc["attr"] = fi.Attributes.ToString();
            if (_label != null) { doc["label"] = _label; }
            doc["indexedtime"] = DateTime.Now.Add(TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now));
            doc["zipped"] = false;
            doc["version"] = 1;
            things.Save(doc);
            _filecount += 1;
            return fi.Length;
        }

        /// <summary>
        /// Reads one path per line. A file is indexed directly and a folder is walked with the
        /// current depth. "/r" turns on in-place updates, and "/l" marks each listed folder as an
        /// indexed root. A line shorter than two characters stops the list. At end of file ReadLine
        /// returns null, the length check throws, and the empty catch ends the loop; any other
        /// exception likewise drops the rest of the list.
        /// </summary>
        public void IndexList(string fn, string param)
        {
            TextReader file = null;
            try
            {
                file = new StreamReader(fn);
                bool check = param == "/r";
                while (true)
                {
                    var path = file.ReadLine();
                    if (path.Length < 2) { break; }
                    if (File.Exists(path))
                    {
                        IndexFile(path, check);
                    }
                    else
                    {
                        if (Directory.Exists(path))
                        {
                            if (param == "/l") { _firstFolder = true; }
                            Index(path, check, _depth);
                        }                        
                    }
                }
            }
            catch { }
            finally
            {
                if (file != null) { file.Close(); }
            }
        }

        

        /// <summary>
        /// Returns the total byte size of the files recorded under this folder. For example, files
        /// of 100 and 200 bytes plus a subfolder totalling 50 give 350. Files are indexed before
        /// subfolders, and each level passes depth minus one. With depth 1 the folder and its files
        /// are recorded, but every subfolder call gets 0 and records nothing. Any exception counts
        /// one error and returns 0 without saving this folder's record, while records already saved
        /// for its children remain.
        /// </summary>
        public long Index(string path, bool check, int depth)
        {
            
            long size = 0;
            if (path == string.Empty || path == null)
            {
                return 0;
            }
            if (depth == 0)
            {
                return 0;
            }
            try
            {
                DirectoryInfo di = new DirectoryInfo(path);
                // A missing folder takes the same path as any other failure: one error and a size
                // of 0.
                if (!di.Exists) { throw new Exception(); }

                BsonDocument doc = null;
                if (check)
                {
                    doc = things.FindOne(new QueryDocument("fullname", di.FullName));
                    if (doc == null) { doc = new BsonDocument(); }
                }
                else
                {
                    doc = new BsonDocument();
                }
                doc["objtype"] = "folder";
                doc["name"] = di.Name;
                doc["fullname"] = di.FullName;
                if (di.Parent != null)
                {
                    // Uses the parent's display text, falling back to its full name when that text
                    // is empty.
                    doc["parent"] = (di.Parent.ToString()==""?di.Parent.FullName:di.Parent.ToString());
                    doc["fullpath"] = di.Parent.FullName;
                }
                else
                {
                    // Only a folder with no parent, such as a drive or share root, gets here, and
                    // a parent already stored on a reused record is kept.
                    if (!doc.Contains("parent"))
                    {
                        string[] drives = Directory.GetLogicalDrives();
                        // A drive root such as "C:\" is shown as a child of the machine name.
                        if (drives.Contains(path.ToUpper()))
                        {
                            doc["parent"] = Environment.MachineName; doc["fullpath"] = Environment.MachineName;
                        }
                        else
                        {
                            // A share root is shown under its server name, taken between the
                            // leading "\\" and the next backslash. For example "\\srv\data" finds
                            // that backslash at index 5 and yields "srv".
                            if (path.Substring(0, 2) == @"\\")
                            {
                                var sndrive = path.Substring(2, path.IndexOf('\\', 2) - 2);
                                doc["parent"] = sndrive; doc["fullpath"] = sndrive;
                            }
                            else
                            {
                                doc["parent"] = ""; doc["fullpath"] = "";
                            }
                        }
                    }
                }
        
                DateTime at;
                DateTime mt;
                DateTime ct;
                at = di.LastAccessTime.Add(TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now));
                mt = di.LastWriteTime.Add(TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now));
                ct = di.CreationTime.Add(TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now));
                doc["timesfull"] = new BsonDocument().Add("atime", at).Add("ctime", ct).Add("mtime", mt);
                doc["timessplit"] = new BsonDocument().Add("ayear", di.LastAccessTime.Year).Add("myear", di.LastWriteTime.Year).Add("cyear", di.CreationTime.Year)
                    .Add("amonth", di.LastAccessTime.Month).Add("mmonth", di.LastWriteTime.Month).Add("cmonth", di.CreationTime.Month)
                    .Add("aday", di.LastAccessTime.Day).Add("mday", di.LastWriteTime.Day).Add("cday", di.CreationTime.Day).Add("chour", di.CreationTime.Hour);

                doc["size"] = 0;
                doc["attr"] = di.Attributes.ToString();
                doc["indexedtime"] = DateTime.Now.Add(TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now));
                doc["zipped"] = false;
                if (_label != null) { doc["label"] = _label; }

                // The mark is claimed before recursing, so subfolders visited next do not receive
                // it.
                if (_firstFolder) { _firstFolder = false; doc["indexedroot"] = true; }

                DirectoryInfo[] dis = di.GetDirectories();
                FileInfo[] fis = di.GetFiles();
            
                size = 0;
                foreach (FileInfo fi in fis)
                {
                    // An exception from IndexFile is not caught here, so it abandons this whole
                    // folder through the catch below.
                    size += IndexFile(fi, check);
                    if (_stop) { break; }
                }
                foreach (DirectoryInfo i in dis)
                {
                    if (_stop) { break; }
                    size += Index(i.FullName, check, depth - 1);
                }
                // The folder record is saved only after all its children, so its size includes
                // everything below it. If a stop cuts the loops short, the size covers only the
                // items done so far.
                doc["size"] = size;
                doc["version"] = 1;
                things.Save(doc);
                _dircount += 1;
            }
            catch
            {
                _errors += 1;
                return 0;
            }
            return size;
        }

        /// <summary>
        /// Re-indexes every record matched by the last query: folders are walked again with the
        /// current depth, and files are refreshed in place. "count" counts only records that have
        /// an "objtype", while "currcount" counts every record read and drives the percentage.
        /// </summary>
        public void IndexQuery()
        {
            // Works on a copy, so the query the program holds is left as it was.
            var query = new QueryDocument(Program._bl.LastQuery.Clone().AsBsonDocument);
            // The total is taken before the loop, and the cursor runs while Index and IndexFile
            // write to the same collection.
            var totalcount = things.Count(query);
            long count = 0;
            long currcount = 0;
            _errors = 0;
            var result = things.Find(query);
            foreach (BsonDocument doc in result)
            {
                if (doc.Names.Contains("objtype"))
                {
                    if ((string)doc["objtype"] == "folder")
                    {
                        // Folder records are always updated in place here, whatever the check
                        // setting of the instance.
                        Index((string)doc["fullname"], true, _depth);
                    }
                    else
                    {
                        if ((string)doc["objtype"] == "file")
                        {
                            // A file deleted since it was recorded counts as one error.
                            try { IndexFile((string)doc["fullname"], true); }
                            catch { _errors += 1; }
                        }
                    }
                    count += 1;
                }
                currcount += 1;
                // Documents added after a count of 0 still reach the loop, so the divisor is at
                // least 1.
                _progr = (int)((currcount * 100) / Math.Max(totalcount, 1));
                // Caps the loop at the number counted at the start, so records written by this
                // loop are not visited as well. For example, with a total of 200, the progress
                // after 50 records is 25.
                if (currcount >= totalcount) { break; }
                if (_stop) { break; }
            }
            // Stored in _message; GetMessage builds its own text from the counters instead.
            _message = "From " + totalcount + " refreshed " + count + " with " + _errors + " errors.";
            _done = true;
            _noticon.ShowBalloonTip(3000, "Miner Mole Indexer", "Refreshing finished\n" + _message, ToolTipIcon.Info);
        }
    }
}
