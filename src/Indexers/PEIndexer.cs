/*
 * Adds executable details to file documents already stored in MongoDB. Indexer first saves three
 * key descriptors, then starts a worker thread that picks the documents to scan: the last query,
 * every unzipped .exe/.dll, or those at or below a path. For each document the worker reads the
 * file with PumasPEreader and saves a "PE" subdocument back into the same document. The caller
 * polls GetPosition, GetStatus and GetMessage, and may call Stop. Each run ends with a balloon tip
 * on the NotifyIcon, so SetNotify must be called before that point.
 */
using System;
using System.Collections.Generic;
using MongoDB.Driver;
using MongoDB.Driver.Builders;
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;
using System.Threading;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace minermoleGUIcs.Indexers
{
    class PEIndexer : Indexer_I
    {
        /// <summary>
        /// Key descriptors collection written by SaveKey, one document per PE field name.
        /// </summary>
        private MongoCollection<BsonDocument> keys;
        /// <summary>
        /// File documents that are read, given a "PE" subdocument and saved back.
        /// </summary>
        private MongoCollection<BsonDocument> things;
        private Thread _thread;
        /// <summary>
        /// The worker thread writes the message, done and progress fields, and the Get methods read
        /// them from the caller's thread; Stop writes the stop flag and the loops read it.
        /// </summary>
        private string _message;
        private bool _done;
        private bool _stop;
        private int _progr;
        private String _path;
        private NotifyIcon _noticon;

        public void SetNotify(NotifyIcon not) { _noticon = not; }
        public void Stop()
        {
            _stop = true;
        }
        /// <summary>
        /// The keys are saved on the calling thread before any worker starts. If that fails, no
        /// thread is started, and the status reads done with an error message.
        /// </summary>
        public void Indexer(MongoCollection<BsonDocument> key, MongoCollection<BsonDocument> what, string options, string path)
        {
            keys = key;
            things = what;
            _done = false;
            // A Stop of an earlier run on this instance must not end the new one.
            _stop = false;
            if (!IndexKeysPE())
            {
                _done = true;
                _message = "Indexing key save error!";
                return;
            }
            _path = path;
            // The literal "query" selects the last search instead of a folder with that name; null
            // selects all executables.
            if (path == "query")
            {
                _thread = new Thread(IndexQuery);
                _thread.Start();
            }
            else if (path == null)
            {
                _thread = new Thread(IndexPEs);
                _thread.Start();
            }
            else
            {
                _thread = new Thread(IndexPath);
                _thread.Start();
            }
        }
        public int GetPosition() { return _progr; }
        public string GetMessage() { return _message; }
        public bool GetStatus() { return _done; }

        /// <summary>
        /// Works as an upsert by name. An existing document's _id is copied so Save replaces it
        /// instead of inserting a second descriptor with the same name.
        /// </summary>
        private void SaveKey(BsonDocument d)
        {
            var q = Query.EQ("name", d["name"]);
            BsonDocument old = keys.FindOne(q);
            if (old != null)
            {
                d["_id"] = old["_id"];
                keys.Save(d);
            }
            else
                keys.Insert(d);
        }

        /// <summary>
        /// Orders 501 to 503 place these keys together in the key list. Any exception returns
        /// false, but descriptors saved before it stay stored.
        /// </summary>
        public bool IndexKeysPE()
        {
            try
            {
                BsonDocument doc;
                doc = new BsonDocument();
                doc["order"] = 501;
                doc["name"] = "PE.impdlls";
                doc["type"] = "string";
                doc["description"] = "PE: Imported modules";
                SaveKey(doc);
                doc = new BsonDocument();
                doc["order"] = 502;
                doc["name"] = "PE.Subsystem";
                doc["type"] = "string";
                doc["description"] = "PE: Subsystem";
                SaveKey(doc);
                doc = new BsonDocument();
                doc["order"] = 503;
                doc["name"] = "PE.Sections";
                doc["type"] = "string";
                doc["description"] = "PE: Sections";
                SaveKey(doc);
                doc = new BsonDocument();
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Maps the optional header Subsystem value to text; for example 2 gives "Windows GUI", and
        /// 10 or any other unlisted value gives "unknown".
        /// </summary>
        private String GetSubsystem(long s)
        {
            switch (s)
            {
                case 1: return "Native";
                case 2: return "Windows GUI";
                case 3: return "Windows Console";
                case 9: return "Windows CE";
                default: return "unknown";
            }
        }
        /// <summary>
        /// Each section name is an 8-byte field, and zero bytes are skipped rather than ending the
        /// name, so ".text" plus three zero bytes gives ".text". A name made only of zero bytes is
        /// left out.
        /// </summary>
        private List<String> GetSectionNames(PumasPEreader.IMAGE_SECTION_HEADER[] secs)
        {
            List<String> s = new List<string>();
            foreach (PumasPEreader.IMAGE_SECTION_HEADER sec in secs)
            {
                string n = "";
                for (int i = 0; i < 8; i++)
                    if (sec.Name[i] > 0)
                        n += (char)sec.Name[i];
                if (n.Length>0) s.Add(n);
            }
            return s;
        }
        /// <summary>
        /// Returns true only when the document was updated. Non-file objects, zipped entries, files
        /// without a 32-bit header and any exception while reading or saving all return false, and
        /// the document is left unchanged.
        /// </summary>
        public bool IndexFile(MongoDB.Bson.BsonDocument doc)
        {
            if ((String)doc["objtype"] != "file") return false;
            if ((bool)doc["zipped"]) return false;
            try
            {
                PumasPEreader r = new PumasPEreader((String)doc["fullname"]);
                if(r.Is32BitHeader)
                {
                        BsonDocument PE = new BsonDocument();
                        PE["impdlls"] = new BsonArray(r.ImportedModules);
                        PE["Subsystem"] = GetSubsystem(r.OptionalHeader32.Subsystem);
                        PE["Sections"] = new BsonArray(GetSectionNames(r.Sections));
                        doc["PE"] = PE;
                        things.Save(doc);
                        return true;
                    }
            }
            catch
            {
            }
            return false;
        }
        public void IndexPEs()
        {
            var query = new QueryDocument();
            BsonDocument tp = new BsonDocument();
            tp["$in"] = new BsonArray().Add(".exe").Add(".dll");
            query["type"] = tp;
            query["zipped"] = false;
            long total=things.Count(query);
            long indexed =0;
            long i = 0;
            var allDocumentsInQuery = things.Find(query);
            foreach (var doc in allDocumentsInQuery)
            {
                if (IndexFile(doc)) indexed++;
                i++;
                // Math.Max avoids dividing by zero when the count is 0; for example, 3 documents
                // done of 8 gives 300/8 = 37 percent.
                _progr = (int)((i * 100) / Math.Max(total, 1));
                // The loop ends at the count taken before Find, so documents added in between are
                // not visited. Stop is checked only after a whole file has been handled.
                if ((i >= total) || _stop) break;
            }

            // The message reports how many matched and how many were updated, not why the others
            // were skipped.
            _message = "From " + total + " indexed " + indexed;
            _done = true;
            _noticon.ShowBalloonTip(3000, "Miner Mole Indexer", "Executable indexing finished\n" + _message, ToolTipIcon.Info);
        }

        /// <summary>
        /// Follows the same steps as IndexPEs, with the set limited to full names under _path.
        /// </summary>
        private void IndexPath()
        {
            var query = new QueryDocument();
            QueryDocument tp=new QueryDocument();
            tp["$in"] = new BsonArray().Add(".exe").Add(".dll");
            query["type"] = tp;
            // The path is escaped and anchored, so only documents whose fullname starts with it
            // and then ends or goes on with a separator match, ignoring case.
            query["fullname"] = new Regex(minermoleBL.AtOrBelow(_path), RegexOptions.IgnoreCase);
            query["zipped"] = false;
            long total = things.Count(query);
            long indexed = 0;
            long i = 0;
            var allDocumentsInQuery = things.Find(query);
            foreach (var doc in allDocumentsInQuery)
            {
                if (IndexFile(doc)) indexed++;
                i++;
                _progr = (int)((i * 100) / Math.Max(total, 1));
                if ((i >= total) || _stop) break;
            }

            _message = "From " + total + " indexed " + indexed;
            _done = true;
            _noticon.ShowBalloonTip(3000, "Miner Mole Indexer", "Executable indexing finished\n" + _message, ToolTipIcon.Info);
        }
        /// <summary>
        /// The last query adds no type or zipped filter, so total can include documents that
        /// IndexFile rejects; these are counted as not indexed.
        /// </summary>
        public void IndexQuery()
        {
            var query = Program._bl.LastQuery;
            long total = things.Count(query);
            long indexed = 0;
            long i = 0;
            var allDocumentsInQuery = things.Find(query);
            foreach (var doc in allDocumentsInQuery)
            {
                if (IndexFile(doc)) indexed++;
                i++;
                _progr = (int)((i * 100) / Math.Max(total, 1));
                if ((i >= total)||_stop) break;
            }

            _message = "From " + total + " indexed " + indexed;
            _done = true;
            _noticon.ShowBalloonTip(3000, "Miner Mole Indexer", "Executable indexing finished\n" + _message, ToolTipIcon.Info);
        }
    }
}
