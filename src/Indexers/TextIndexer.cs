using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using MongoDB.Bson;
using MongoDB.Driver;
using MongoDB.Driver.Builders;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Content;

namespace minermoleGUIcs.Indexers
{
    /// <summary>
    /// Indexes the words of text documents already in the catalogue as "Keywords", an array of
    /// {word, count}, counted as the e-mail indexer counts them. Plain text (.txt) is read
    /// directly; any other document goes through the program that the TextMinerApplication
    /// setting names, which prints the document's text on its standard output. With the
    /// PdfOnlyMeta setting on, a PDF gives its document information as "PDF" in place of its words.
    /// </summary>
    class TextIndexer : Indexer_I
    {
        private MongoCollection<BsonDocument> keys;
        private MongoCollection<BsonDocument> things;
        private Thread _thread;
        private string _message;
        private bool _done;
        private bool _stop;
        private int _progr;
        private string _path;
        private string[] _types;
        private string _miner;
        private bool _pdfMeta;
        private static readonly string[] PdfKeys = { "Title", "Author", "Subject", "Keywords", "Creator", "Created", "Modified" };
        private EMailIndexer _counter;
        private NotifyIcon _noticon;

        public void SetNotify(NotifyIcon not) { _noticon = not; }
        public void Stop()
        {
            // The word count checks its own stop flag, so a long document is cut short too.
            _stop = true;
            if (_counter != null) _counter.Stop();
        }
        public int GetPosition() { return _progr; }
        public string GetMessage() { return _message; }
        public bool GetStatus() { return _done; }

        /// <summary>
        /// options lists the extensions to index (".txt,.pdf,.doc"; null means that list). The
        /// literal path "query" indexes the last search, null every document of those types, and
        /// any other value is a path prefix.
        /// </summary>
        public void Indexer(MongoCollection<BsonDocument> key, MongoCollection<BsonDocument> what, string options, string path)
        {
            keys = key;
            things = what;
            _done = false;
            _pdfMeta = ConfigEditor.ReadSetting("PdfOnlyMeta").ToUpper() == "YES";
            if (!IndexKeysText())
            {
                _done = true;
                _message = "Indexing key save error!";
                return;
            }
            List<string> types = new List<string>();
            foreach (string t in (String.IsNullOrEmpty(options) ? ".txt,.pdf,.doc" : options).Split(','))
            {
                string ext = t.Trim().ToLower();
                if (ext.Length > 0)
                    types.Add(ext.StartsWith(".") ? ext : "." + ext);
            }
            _types = types.ToArray();
            _miner = ConfigEditor.ReadSetting("TextMinerApplication");
            _counter = new EMailIndexer();
            _path = path;
            _thread = new Thread(IndexTexts);
            _thread.Start();
        }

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

        public bool IndexKeysText()
        {
            try
            {
                BsonDocument doc = new BsonDocument();
                doc["order"] = 400;
                doc["name"] = "Keywords.word";
                doc["type"] = "string";
                doc["description"] = "Keyword";
                SaveKey(doc);
                for (int i = 0; _pdfMeta && i < PdfKeys.Length; i++)
                {
                    doc = new BsonDocument();
                    doc["order"] = 401 + i;
                    doc["name"] = "PDF." + PdfKeys[i];
                    doc["type"] = i < 5 ? "string" : "datetime";
                    doc["description"] = "PDF: " + PdfKeys[i];
                    SaveKey(doc);
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        public bool IndexFile(BsonDocument doc)
        {
            if ((string)doc["objtype"] != "file") return false;
            if (doc.Contains("zipped") && (bool)doc["zipped"]) return false;
            string type = doc.Contains("type") ? (string)doc["type"] : "";
            if (Array.IndexOf(_types, type) < 0) return false;
            // A document that can't be read, or a type with no text miner set, counts as not
            // indexed and leaves the entry unchanged.
            try
            {
                if (type == ".pdf" && _pdfMeta)
                    doc["PDF"] = PdfMeta((string)doc["fullname"]);
                else
                {
                    string text = type == ".txt" ? File.ReadAllText((string)doc["fullname"]) : MineText((string)doc["fullname"]);
                    if (text == null) return false;
                    Hashtable words = _counter.GetKeywords(text);
                    BsonArray k = new BsonArray();
                    foreach (string s in words.Keys)
                        k.Add(new BsonDocument().Add("word", s).Add("count", BsonValue.Create(words[s])));
                    doc["Keywords"] = k;
                }
                doc["indexedtime"] = DateTime.Now.Add(TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now));
                things.Save(doc);
                return true;
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// A PDF's document information, read with PdfPig: the fields it has of PdfKeys.
        /// </summary>
        private static BsonDocument PdfMeta(string fileName)
        {
            BsonDocument meta = new BsonDocument();
            using (PdfDocument pdf = PdfDocument.Open(fileName))
            {
                DocumentInformation info = pdf.Information;
                object[] values = { info.Title, info.Author, info.Subject, info.Keywords, info.Creator, info.GetCreatedDateTimeOffset(), info.GetModifiedDateTimeOffset() };
                for (int i = 0; i < values.Length; i++)
                    if (values[i] is DateTimeOffset)
                        meta[PdfKeys[i]] = ((DateTimeOffset)values[i]).UtcDateTime;
                    else if (!String.IsNullOrEmpty(values[i] as string))
                        meta[PdfKeys[i]] = (string)values[i];
            }
            return meta;
        }

        /// <summary>
        /// Runs the TextMinerApplication command line: its first word (or quoted part) is the
        /// program, and "%1" in the rest stands for the document, which is otherwise appended.
        /// Returns what the program prints, or null when no program is set.
        /// </summary>
        private string MineText(string fileName)
        {
            if (String.IsNullOrEmpty(_miner)) return null;
            string cmd = _miner.Trim(), prog, args;
            int end = cmd.StartsWith("\"") ? cmd.IndexOf('"', 1) : cmd.IndexOf(' ');
            if (end < 0) { prog = cmd.Trim('"'); args = ""; }
            else { prog = cmd.Substring(0, end).Trim('"'); args = cmd.Substring(end + 1).Trim(); }
            string quoted = "\"" + fileName + "\"";
            args = args.Contains("%1") ? args.Replace("%1", quoted) : (args + " " + quoted).Trim();
            Process proc = new Process();
            proc.StartInfo.FileName = prog;
            proc.StartInfo.Arguments = args;
            proc.StartInfo.UseShellExecute = false;
            proc.StartInfo.CreateNoWindow = true;
            proc.StartInfo.RedirectStandardOutput = true;
            proc.StartInfo.StandardOutputEncoding = Encoding.UTF8;
            proc.Start();
            string text = proc.StandardOutput.ReadToEnd();
            proc.WaitForExit();
            proc.Close();
            return text;
        }

        private void IndexTexts()
        {
            QueryDocument query;
            if (_path == "query")
                query = new QueryDocument((BsonDocument)Program._bl.LastQuery.Clone());
            else
            {
                query = new QueryDocument();
                query["type"] = new BsonDocument("$in", new BsonArray(_types));
                query["zipped"] = false;
                if (_path != null)
                    query["fullname"] = new Regex("^" + Regex.Escape(_path), RegexOptions.IgnoreCase);
            }
            long total = things.Count(query);
            long indexed = 0;
            long i = 0;
            foreach (BsonDocument doc in things.Find(query))
            {
                if (IndexFile(doc)) indexed++;
                i++;
                _progr = (int)((i * 100) / total);
                if ((i >= total) || _stop) break;
            }
            _message = "From " + total + " indexed " + indexed;
            _done = true;
            _noticon.ShowBalloonTip(3000, "Miner Mole Indexer", "Text indexing finished\n" + _message, ToolTipIcon.Info);
        }
    }
}
