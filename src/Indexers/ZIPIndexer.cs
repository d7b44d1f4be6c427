/*
 * Indexes the contents of ZIP archives that already have documents in a MongoDB collection, saving
 * one document per archive entry so that the files and folders inside can be found like any
 * others. Indexer registers the "zipped" key and then starts one background worker, which picks
 * every archive, those at or below a path, or the documents of the last query, and hands each to
 * IndexZIP. Callers poll GetPosition, GetStatus and GetMessage from another thread. Stop sets a
 * flag that the worker reads after each archive. Progress, counts and the result message are
 * fields shared between the worker and those callers.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

using MongoDB.Bson;
using MongoDB.Driver;
using MongoDB.Driver.Builders;
using ICSharpCode.SharpZipLib.Zip;

namespace minermoleGUIcs.Indexers
{
    /// <summary>
    /// Each run starts in Indexer and ends with _done set to true. SetNotify must have been called
    /// before a run ends, because every worker finishes by showing a balloon tip through that icon.
    /// </summary>
    class ZIPIndexer : Indexer_I
    {
        /// <summary>
        /// Totals of file and folder entries saved by IndexZIP, reported in the final message.
        /// Indexer does not reset them, so a second run on the same instance adds to the first
        /// run's counts.
        /// </summary>
        private int _dircount = 0;
        private int _filecount = 0;

        /// <summary>
        /// keys holds the key descriptions written by SaveKey; things holds the file and folder
        /// documents, including the archives, and receives the entry documents.
        /// </summary>
        private MongoCollection<BsonDocument> keys;
        private MongoCollection<BsonDocument> things;

        private Thread _thread;
        private string _message;

        private bool _done;
        private bool _stop;

        /// <summary>
        /// Percentage from 0 to 100 of the archives handled so far. The worker writes it and
        /// GetPosition reads it.
        /// </summary>
        private int _progr;
        private string _path;

        private NotifyIcon _noticon;

        public void Indexer(MongoCollection<BsonDocument> key, MongoCollection<BsonDocument> what, string options, string path)
        {
            keys = key;
            things = what;

            _done = false;
            // A Stop of an earlier run on this instance must not end the new one.
            _stop = false;

            // The key is saved on the calling thread before any worker starts. If that fails, no
            // thread starts and GetStatus reports done at once, with the error as the message.
            if(!IndexKeysZIP())
            {
                _done = true;
                _message = "Indexing key save error!";
                return;
            }

            _path = path;

            // "query" is a marker here, not a path. null means all archives, and any other value
            // is a folder to search at or below.
            if (path == "query")
            {
                _thread = new Thread(this.IndexQuery);
                _thread.Start();
            }
            else if (path == null)
            {
                _thread = new Thread(this.IndexZIPs);
                _thread.Start();
            }
            else
            {
                _thread = new Thread(this.IndexPath);
                _thread.Start();
            }
        }

        public int GetPosition()
        {
            return _progr;
        }

        public string GetMessage()
        {
            return _message;
        }

        public bool GetStatus()
        {
            return _done;
        }

        public void SetNotify(NotifyIcon not)
        {
            _noticon = not;
        }

        /// <summary>
        /// The flag is read only between archives, so the archive being read is always finished
        /// before the worker stops.
        /// </summary>
        public void Stop()
        {
            _stop = true;
        }
        
        /// <summary>
        /// Upserts by name. When a key of the same name exists, its _id is copied into d, so Save
        /// replaces that key instead of adding a second one; otherwise d is inserted as new.
        /// </summary>
        private void SaveKey(BsonDocument d)
        {
            QueryComplete q = Query.EQ("name", d["name"]);
            BsonDocument f = keys.FindOne(q);
            if (f != null)
            {
                d["_id"] = f["_id"];
                keys.Save(d);
            }
            else
            {
                keys.Insert(d);
            }
        }

        /// <summary>
        /// Any exception from the database becomes false, which Indexer reports as a key save
        /// error.
        /// </summary>
        public bool IndexKeysZIP()
        {
            try
            {
                BsonDocument d = new BsonDocument();
                d["order"] = 99;
                d["name"] = "zipped";
                d["type"] = "bool";
                d["description"] = "In archive";
                SaveKey(d);
            }
            catch
            {
                return false;
            }
            return true;
        }

        public bool IndexZIP(BsonDocument doc)
        {
            FileStream file = null;
            try
            {
                file = File.OpenRead((string)doc["fullname"]);
                var zipFile = new ZipInputStream(file);
                ZipEntry entry = null;
                while (true)
                {
                    entry = zipFile.GetNextEntry();
                    if (entry == null) break;
                    BsonDocument z = new BsonDocument();
                    string[] f = entry.Name.Split('/');
                    if (entry.IsFile)
                    {
                        z["objtype"] = "file";
                        z["type"] = Path.GetExtension(f[f.Length - 1]).ToLower();
                        z["name"] = f[f.Length - 1];
                        // The archive's full name and the entry's path, its own name included.
                        z["fullname"] = (string)doc["fullname"] + "\\" + String.Join("\\", f);
                        // A top-level entry such as "a.txt" has one segment, so the archive itself
                        // is its parent. For "docs/a.txt" in C:\x.zip the parent is docs and the
                        // fullpath is C:\x.zip\docs.
                        if (f.Length < 2)
                        {
                            z["parent"] = (string)doc["name"];
                            z["fullpath"] = doc["fullname"];
                        }
                        else
                        {
                            z["parent"] = f[f.Length - 2];
                            // The full name of its folder's entry, so the folder lists it.
                            z["fullpath"] = (string)doc["fullname"] + "\\" + String.Join("\\", f, 0, f.Length - 1);
                        }
                        _filecount += 1;
                    }
                    else if (entry.IsDirectory)
                    {
                        z["objtype"] = "folder";
                        // A folder entry ends with '/', so its last segment is empty and its name
                        // is the one before it. For example, "docs/sub/" splits into docs, sub and
                        // an empty string, giving the name sub, the fullname C:\x.zip\docs\sub,
                        // the parent docs and the fullpath C:\x.zip\docs.
                        z["name"] = f[f.Length - 2];
                        z["fullname"] = (string)doc["fullname"] + "\\" + String.Join("\\", f, 0, f.Length - 1);
                        if (f.Length <= 2)
                        {
                            z["parent"] = (string)doc["name"];
                            z["fullpath"] = doc["fullname"];
                        }
                        else
                        {
                            z["parent"] = f[f.Length - 3];
                            z["fullpath"] = (string)doc["fullname"] + "\\" + String.Join("\\", f, 0, f.Length - 2);
                        }
                        _dircount += 1;
                    }
                    // The entry's DateTime fills the creation-time fields and is also split into
                    // year, month, day and hour parts.
                    z["timesfull"] = new BsonDocument().Add("ctime", entry.DateTime);
                    z["timessplit"] = new BsonDocument().Add("cyear", entry.DateTime.Year).
                                                            Add("cmonth", entry.DateTime.Month).
                                                            Add("cday", entry.DateTime.Day).
                                                            Add("chour", entry.DateTime.Hour);
                    z["size"] = entry.Size;
                    z["zipped"] = true;
                    z["indexedtime"] = DateTime.Now.Add(TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now));
                    // Indexing the same archive again updates the entry of the same full name,
                    // keeping its other fields, rather than adding a second one.
                    BsonDocument old = things.FindOne(new QueryDocument("fullname", z.GetValue("fullname", "")));
                    if (old != null) { z = old.Merge(z, true); }
                    things.Save(z);
                }
                zipFile.Close();
                return true;
            }
            catch (Exception)
            {
                // The archive file is closed on failure too.
                if (file != null) { file.Close(); }
                // Entries saved before the failure stay in the collection. The caller only counts
                // this archive as not indexed and moves on to the next one.
                return false;
            }
        }

        private void IndexPath()
        {
            QueryDocument q = new QueryDocument();
            q["type"] = ".zip";
            // The path is escaped so that backslashes and dots match literally. It is anchored as
            // a case-insensitive prefix of the archive's full name, followed by its end or a
            // separator.
            q["fullname"] = new Regex(minermoleBL.AtOrBelow(_path), RegexOptions.IgnoreCase);
            long total = things.Count(q);
            long ind = 0;
            long pos = 0;

            MongoCursor<BsonDocument> docs = things.Find(q);
            foreach (BsonDocument adoc in docs)
            {
                if(IndexZIP(adoc))
                {
                    ind += 1;
                }
                pos += 1;
                // total is counted before the cursor is read and is raised to at least 1 so the
                // division works. With a total of 3, progress reads 33, 66 and then 100.
                _progr = (int)((pos * 100) / Math.Max(total, 1));
                // Stopping once total is reached keeps progress at or below 100 even if documents
                // added during the run appear in the cursor. A Stop request ends the loop after
                // the current archive.
                if (pos >= total || _stop)
                {
                    break;
                }
            }
            // The message is written before _done, so a caller that sees the run as done also
            // finds its result text.
            _message = "From " + total + " indexed " + ind + " as " + _filecount + " files and " + _dircount + " folders.";
            _done = true;
            _noticon.ShowBalloonTip(3000, "Miner Mole Indexer", "ZIP indexing finished\n" + _message, ToolTipIcon.Info);
        }

        public void IndexZIPs()
        {
            // Runs the same loop as IndexPath, over every document of type .zip.
            QueryDocument q = new QueryDocument();
            q["type"] = ".zip";
            long total = things.Count(q);
            long ind = 0;
            long pos = 0;

            MongoCursor<BsonDocument> docs = things.Find(q);
            foreach (BsonDocument adoc in docs)
            {
                if (IndexZIP(adoc))
                {
                    ind += 1;
                }
                pos += 1;
                _progr = (int)((pos * 100) / Math.Max(total, 1));
                if (pos >= total || _stop)
                {
                    break;
                }
            }
            _message = "From " + total + " indexed " + ind + " as " + _filecount + " files and " + _dircount + " folders.";
            _done = true;
            _noticon.ShowBalloonTip(3000, "Miner Mole Indexer", "ZIP indexing finished\n" + _message, ToolTipIcon.Info);
        }

        public void IndexQuery()
        {
            // The last query is cloned so this run works on its own copy. No .zip type filter is
            // added, so every matching document is passed to IndexZIP.
            QueryDocument q = new QueryDocument((BsonDocument)Program._bl.LastQuery.Clone());
            long total = things.Count(q);
            long ind = 0;
            long pos = 0;

            MongoCursor<BsonDocument> docs = things.Find(q);
            foreach (BsonDocument doc in docs)
            {
                if (IndexZIP(doc))
                {
                    ind += 1;
                }
                pos += 1;
                _progr = (int)((pos * 100) / Math.Max(total, 1));
                if (pos >= total || _stop)
                {
                    break;
                }
            }
            _message = "From " + total + " indexed " + ind + " as " + _filecount + " files and " + _dircount + " folders.";
            _done = true;
            _noticon.ShowBalloonTip(3000, "Miner Mole Indexer", "Indexing finished\n" + _message, ToolTipIcon.Info);
        }
    }
}
