/*
 * Runs hashing or hash checking over file documents on a background thread and reports progress to
 * a caller that polls it. Indexer stores the collections, writes the Hash and modified key
 * descriptions, then starts one of four workers chosen by the options string. Each worker counts
 * its matching documents, walks them with a cursor, hands each to the shared business-logic object
 * and updates a percentage. The caller reads GetPosition, GetMessage and GetStatus while the
 * worker writes those fields, and Stop sets a flag that the worker checks after each document.
 * SetNotify must supply an icon before a worker finishes, since every worker ends with a balloon
 * tip on it.
 */
using System;
using MongoDB.Bson;
using MongoDB.Driver;
using MongoDB.Driver.Builders;
using System.Threading;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace minermoleGUIcs.Indexers{
    class Hasher: Indexer_I {
        /// <summary>
        /// Collection that receives the key descriptions written by IndexKeysHash.
        /// </summary>
        private MongoCollection<BsonDocument> keys;
        /// <summary>
        /// Collection whose documents are counted, hashed or checked.
        /// </summary>
        private MongoCollection<BsonDocument> things;

        private Thread _thread;
        private string _message;
        private bool _done;
        private bool _stop;
        /// <summary>
        /// Percent done, from 0 to 100; the worker writes it and GetPosition reads it.
        /// </summary>
        private int _progr;
        private string _path;
        private NotifyIcon _noticon;

        public void Indexer(MongoCollection<BsonDocument> key, MongoCollection<BsonDocument> what, string options,string path) {
            keys = key;
            things = what;


            _done = false;
            // A Stop of an earlier run on this instance must not end the new one.
            _stop = false;

            // If the key descriptions cannot be saved, the run is marked done with an error
            // message and no thread is started.
            if (!IndexKeysHash()) {
                _done = true;
                _message = "Hashing key save error!";
                return;
            }
            _path = path;


            // Each option string picks one worker: the path workers select files under _path, and
            // the query workers reuse the business layer's last query.
            if(options=="Calculate")
                _thread = new Thread(CalcHashPath);
            if (options == "Calculate query")
                _thread = new Thread(CalcHashQuery);
            if (options == "Check")
                _thread = new Thread(CheckHashPath);
            if (options == "Check query")
                _thread = new Thread(CheckHashQuery);

            _thread.Start();
        }

        public int GetPosition() {
            return _progr;
        }

        public string GetMessage() {
            return _message;
        }
        
        public bool GetStatus() {
            return _done;
        }


        public void SetNotify(NotifyIcon not) {
            _noticon = not;
        }

        public void Stop() {
            _stop = true;
        }

        /// <summary>
        /// Upsert by name: an existing entry lends its _id, so Save replaces it. Repeated runs
        /// therefore leave one "Hash" entry and one "modified" entry rather than duplicates.
        /// </summary>
        private void SaveKey(BsonDocument d) {
            IMongoQuery q = Query.EQ("name", d["name"]);
            BsonDocument exist = keys.FindOne(q);
            if (exist != null) {
                d["_id"] = exist["_id"];
                keys.Save(d);
            }
            else keys.Insert(d);
        }

        /// <summary>
        /// Writes two key descriptions, both with order 98; an exception from either save makes it
        /// return false.
        /// </summary>
        public bool IndexKeysHash() {
            try {
                BsonDocument meta = new BsonDocument();

                //hash
                meta["order"] = 98;
                meta["name"] = "Hash";
                meta["type"] = "string";
                meta["description"] = "Hash";
                SaveKey(meta);
                meta = new BsonDocument();


                //modified
                meta["order"] = 98;
                meta["name"] = "modified";
                meta["type"] = "bool";
                meta["description"] = "Modified";
                SaveKey(meta);
                meta = new BsonDocument();
            }
            catch {
                return false;
            }
            return true;
        }

        private void CalcHashPath() {

            QueryDocument q = new QueryDocument();
            q["objtype"] = "file";
            // Prefix match on the full name, case-insensitive; escaping keeps characters such as
            // '.' or '\' in the path literal. A separator or the end must follow the path, so a
            // sibling such as "C:\ab" of "C:\a" is left out.
            q["fullname"] = new Regex(minermoleBL.AtOrBelow(_path), RegexOptions.IgnoreCase);

           
            // The total is counted before the walk and fixes where the loop ends, so documents
            // beyond that count, such as ones added during the run, are not processed.
            long total = things.Count(q);
            long hashed = 0;
            long ctr = 0;
            MongoCursor<BsonDocument> scr = things.Find(q);
            foreach (BsonDocument r in scr) {
                // A file whose hashing throws is skipped and not counted in hashed, but it still
                // advances progress.
                try {
                    Program._bl.StoreHashFile(r);
                    hashed++;
                    
                }
                catch {
                }

                ctr++;
                // Percent from 0 to 100, e.g. 37 of 200 gives 18. Files added after a total of
                // zero still reach the loop, so the divisor is at least 1.
                _progr =(int) (ctr * 100 / Math.Max(total, 1));

                // Stop is seen only between documents, so the current file finishes first; the
                // summary and the balloon tip still follow.
                if (ctr >= total || _stop)
                    break;
            }

           
            _message = "From " + total + " hashed " + hashed;
            _done = true;
            _noticon.ShowBalloonTip(3000, "Miner Mole Hasher", "Hashing finished\n" + _message, ToolTipIcon.Info);
        }

        private void CalcHashQuery() {

            // Works on a clone of the last query, made when this worker starts rather than when
            // Indexer was called.
            IMongoQuery q = new QueryDocument((BsonDocument)Program._bl.LastQuery.Clone());


            long total = things.Count(q);
            long hashed = 0;
            long ctr = 0;
            MongoCursor<BsonDocument> scr = things.Find(q);
            foreach (BsonDocument r in scr) {
                try {
                    Program._bl.StoreHashFile(r);
                    hashed++;

                }
                catch {
                }

                ctr++;
                _progr = (int)(ctr * 100 / Math.Max(total, 1));

                if (ctr >= total || _stop)
                    break;
            }

            _message = "From " + total + " hashed " + hashed;
            
            _done = true;
            _noticon.ShowBalloonTip(3000, "Miner Mole Hasher", "Hashing finished\n" + _message, ToolTipIcon.Info);
        }


        private void CheckHashPath() {
            QueryDocument q = new QueryDocument();
           
            q["objtype"] = "file";
            q["fullname"] = new Regex(minermoleBL.AtOrBelow(_path), RegexOptions.IgnoreCase);

            long total = things.Count(q);
            long modified = 0;
            long ctr = 0;
            MongoCursor<BsonDocument> scr = things.Find(q);
            foreach (BsonDocument r in scr) {
                // A throw from CheckHashFile is what counts a file as modified; a normal return
                // counts as unchanged.
                try {
                    Program._bl.CheckHashFile(r);
                }
                catch {
                    modified++;
                }

                ctr++;
                _progr =(int) (ctr * 100 / Math.Max(total, 1));

                if (ctr >= total || _stop)
                    break;
            }

            // The message reads, for example, "From 200 modified 3"; it is shown in the balloon
            // tip and returned by GetMessage.
            _message = "From " + total + " modified " + modified;
            _done = true;
            _noticon.ShowBalloonTip(3000, "Miner Mole Hasher", "Hashing finished\n" + _message, ToolTipIcon.Info);
            
        }

        private void CheckHashQuery() {

            // As in CalcHashQuery, the filter is the last query as it stood when this worker
            // began, and each document is checked as in CheckHashPath.
            IMongoQuery q = new QueryDocument((BsonDocument)Program._bl.LastQuery.Clone());

            long total = things.Count(q);
            long modified = 0;
            long ctr = 0;
            MongoCursor<BsonDocument> scr = things.Find(q);
            foreach (BsonDocument r in scr) {
                try {
                    Program._bl.CheckHashFile(r);
                }
                catch {
                    modified++;
                }

                ctr++;
                _progr = (int)(ctr * 100 / Math.Max(total, 1));

                if (ctr >= total || _stop)
                    break;
            }

            _message = "From " + total + " modified " + modified;
            _done = true;
            _noticon.ShowBalloonTip(3000, "Miner Mole Hasher", "Hashing finished\n" + _message, ToolTipIcon.Info);
            
        }

    }
}
