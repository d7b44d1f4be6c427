/*
 * Reads tag and audio properties from media files listed in a MongoDB collection and writes them
 * back onto each record under a "Media" subdocument. Indexer first upserts the key descriptions
 * into the keys collection, then starts one background worker chosen by the path argument. Each
 * worker counts its matches, walks a cursor calling IndexMedia per record, and updates the shared
 * progress, message and done fields. Callers poll GetPosition, GetMessage and GetStatus from
 * another thread. The worker shows a balloon tip at the end, so SetNotify has to be called before
 * a run finishes.
 */
using System;
using System.Linq;
using System.Threading;
using MongoDB.Bson;
using MongoDB.Driver;
using MongoDB.Driver.Builders;
using System.Windows.Forms;

namespace minermoleGUIcs.Indexers
{
    class MediaIndexer : Indexer_I
    {
        /// <summary>
        /// Key description documents, matched by their "name" field in SaveKey.
        /// </summary>
        MongoCollection<BsonDocument> keys;
        /// <summary>
        /// Records to index; the code reads "fullname", "type", "zipped" and "_id" from them and
        /// writes "Media" and "indexedtime" back.
        /// </summary>
        MongoCollection<BsonDocument> things;
        /// <summary>
        /// Worker started by Indexer; nothing here joins it.
        /// </summary>
        Thread _thread;
        /// <summary>
        /// Holds the key save error, or the totals from the last finished run.
        /// </summary>
        string _message;
        /// <summary>
        /// Cleared when Indexer starts and set when key saving fails or a worker ends, including
        /// after Stop.
        /// </summary>
        bool _done;
        /// <summary>
        /// Set from another thread by Stop and cleared when a run starts. The loops check it only
        /// between records.
        /// </summary>
        bool _stop = false;
        /// <summary>
        /// Percentage from 0 to 100, written by the worker. Indexer does not reset it, so it keeps
        /// the previous run's value until the first record of a new run.
        /// </summary>
        int _progr = 0;
        string _path;
        NotifyIcon _noticon;

        public void SetNotify(NotifyIcon not)
        {
            _noticon = not;
        }

        public void Stop()
        {
            _stop = true;
        }
        /// <summary>
        /// Returns as soon as the worker is started. If key saving fails, no thread starts and the
        /// run is already marked done with the error message. The options argument is not read.
        /// </summary>
        public void Indexer(MongoCollection<BsonDocument> key, MongoCollection<BsonDocument> what, string options, string path)
        {
            keys = key;
            things = what;
            _done = false;
            _stop = false;
            if (!IndexKeysMedia())
            {
                _done = true;
                _message = "Indexing key save error!";
                return;
            }
            _path = path;
            // The "query" check comes before the null check, so a path equal to that word selects
            // the last-query mode.
            if (path == "query")
            {
                _thread = new Thread(IndexQuery);
                _thread.Start();
            }
            else if (path == null)
            {
                _thread = new Thread(IndexMedias);
                _thread.Start();
            }
            else
            {
                _thread = new Thread(IndexPath);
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

        /// <summary>
        /// Upserts by name. When a document with that name exists, its _id is copied into d, so
        /// Save replaces the stored document whole and any fields missing from d are dropped.
        /// Otherwise d is inserted as new.
        /// </summary>
        private void SaveKey(BsonDocument d)
        {
            var query = Query.EQ("name", d["name"]);
            var doc = keys.FindOne(query);
            if (doc != null)
            {
                d["_id"] = doc["_id"];
                keys.Save(d);
            }
            else
                keys.Insert(d);
        }
        /// <summary>
        /// Registers 13 key descriptions, one for each field IndexMedia writes under "Media". Any
        /// exception returns false, but the keys saved before it stay saved.
        /// </summary>
        public bool IndexKeysMedia()
        {
            try
            {
                var doc = new BsonDocument();
                doc["order"] = 301;
                doc["name"] = "Media.Title";
                doc["type"] = "string";
                doc["description"] = "Media: Title";
                SaveKey(doc);
                doc = new BsonDocument();
                doc["order"] = 302;
                doc["name"] = "Media.Album";
                doc["type"] = "string";
                doc["description"] = "Media: Album";
                SaveKey(doc);
                doc = new BsonDocument();
                doc["order"] = 302;
                doc["name"] = "Media.Year";
                doc["type"] = "number";
                doc["description"] = "Media: Year";
                SaveKey(doc);
                doc = new BsonDocument();
                doc["order"] = 303;
                doc["name"] = "Media.Performers";
                doc["type"] = "string";
                doc["description"] = "Media: Performers";
                SaveKey(doc);
                doc = new BsonDocument();
                doc["order"] = 303;
                doc["name"] = "Media.Genres";
                doc["type"] = "string";
                doc["description"] = "Media: Genres";
                SaveKey(doc);
                doc = new BsonDocument();
                doc["order"] = 304;
                doc["name"] = "Media.AudioBitrate";
                doc["type"] = "number";
                doc["description"] = "Media: Audio Bitrate";
                SaveKey(doc);
                doc = new BsonDocument();
                doc["order"] = 305;
                doc["name"] = "Media.AudioChannels";
                doc["type"] = "number";
                doc["description"] = "Media: Audio Channels";
                SaveKey(doc);
                doc = new BsonDocument();
                doc["order"] = 306;
                doc["name"] = "Media.AudioSampleRate";
                doc["type"] = "number";
                doc["description"] = "Media: Audio Sample Rate";
                SaveKey(doc);
                doc = new BsonDocument();
                doc["order"] = 307;
                doc["name"] = "Media.BitsPerSample";
                doc["type"] = "number";
                doc["description"] = "Media: Bits Per Sample";
                SaveKey(doc);
                doc = new BsonDocument();
                doc["order"] = 308;
                doc["name"] = "Media.Description";
                doc["type"] = "string";
                doc["description"] = "Media: Description";
                SaveKey(doc);
                doc = new BsonDocument();
                doc["order"] = 309;
                doc["name"] = "Media.Duration";
                doc["type"] = "string";
                doc["description"] = "Media: Duration";
                SaveKey(doc);
                doc = new BsonDocument();
                doc["order"] = 310;
                doc["name"] = "Media.DurationSeconds";
                doc["type"] = "number";
                doc["description"] = "Media: Duration in seconds";
                SaveKey(doc);
                doc = new BsonDocument();
                doc["order"] = 311;
                doc["name"] = "Media.DurationMinutes";
                doc["type"] = "number";
                doc["description"] = "Media: Duration in minutes";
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
        /// Opens the file named by "fullname" with TagLib. Any exception, such as a missing file,
        /// an unsupported format or a failed update, returns false, and the caller counts the
        /// record as not indexed.
        /// </summary>
        public bool IndexMedia(BsonDocument doc)
        {
            try
            {
                var metar = new BsonDocument();
                TagLib.File t = TagLib.File.Create(doc["fullname"].ToString());
                metar["Title"] = t.Tag.Title ?? String.Empty;
                metar["Album"] = t.Tag.Album ?? String.Empty;
                // The tag's year is unsigned and is cast to int for storage.
                metar["Year"] = (int)t.Tag.Year;
                // The names are joined with "; " between them.
                metar["Performers"] = String.Join("; ", t.Tag.Performers);
                metar["Genres"] = String.Join("; ", t.Tag.Genres);
                metar["AudioBitrate"] = t.Properties.AudioBitrate;
                metar["AudioChannels"] = t.Properties.AudioChannels;
                metar["AudioSampleRate"] = t.Properties.AudioSampleRate;
                metar["BitsPerSample"] = t.Properties.BitsPerSample;
                metar["Description"] = t.Properties.Description;
                // Duration is stored as TimeSpan text, and its second and minute forms are
                // truncated. For example, 205.5 seconds gives "00:03:25.5000000", 205 and 3.
                metar["Duration"] = t.Properties.Duration.ToString();
                metar["DurationSeconds"] = (int)t.Properties.Duration.TotalSeconds;
                metar["DurationMinutes"] = (int)t.Properties.Duration.TotalMinutes;
                // Closes the file before the database write.
                t.Dispose();
                 var query = new QueryDocument("_id", doc["_id"]);
                var docu = new BsonDocument();
                docu["Media"] = metar;
                // Adds the current UTC offset to local time. For example, at UTC+2, a local time
                // of 10:00 is stored as 12:00.
                docu["indexedtime"] = DateTime.Now.Add(TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now));
                // $set replaces the whole "Media" subdocument and "indexedtime" but leaves the
                // record's other fields as they are.
                var update = new UpdateDocument { { "$set", docu } };
                things.Update(query, update);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

       
        /// <summary>
        /// Indexes unzipped records with a listed extension whose fullname starts with _path.
        /// </summary>
        private void IndexPath()
        {
            var query = new QueryDocument();
            var zipq = new BsonDocument();
            zipq["$in"] = new BsonArray
            { 
                ".mp3", ".avi", ".mpg", ".wav", ".flac"
            };

            query["type"] = zipq;
            query["zipped"] = false;
            // Regex.Escape makes characters such as "\" and "." in the path match literally. This
            // is a case-insensitive prefix match, so C:\Music also matches C:\Music2\b.mp3.
            query["fullname"] = new System.Text.RegularExpressions.Regex("^" + System.Text.RegularExpressions.Regex.Escape(_path), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            
            // The total is counted before the cursor opens. The break below stops after that many
            // records, even if the cursor yields more.
            long total = things.Count(query);
            long processed = 0, progress = 0;
            MongoCursor<BsonDocument> d = things.Find(query);
            foreach (var x in d)
            {
                if (IndexMedia(x))
                    processed = processed + 1;
                progress++;
                // The percentage uses integer division and truncates. For example, 3 of 7 records
                // gives 300 / 7 = 42. A record added after a count of 0 counts as 1 of 1.
                _progr = (int)((progress * 100) / Math.Max(total, 1));
                if ((progress >= total) || _stop)
                    break;

            }

            // For example, 10 matches with 2 unreadable files gives "From 10 indexed 8".
            _message = "From " + total + " indexed " + processed;
            _done = true;
            // Runs on the worker thread and shows a tip with a 3000 ms timeout.
            _noticon.ShowBalloonTip(3000, "Miner Mole Indexer", "Media indexing finished\n" + _message, ToolTipIcon.Info);

        }
        /// <summary>
        /// Same loop as IndexPath without the fullname prefix filter, so every unzipped record with
        /// a listed extension is tried.
        /// </summary>
        public void IndexMedias()
        {
            var query = new QueryDocument();
            var zipq = new BsonDocument();
            zipq["$in"] = new BsonArray
            { 
                ".mp3", ".avi", ".mpg", ".wav", ".flac"
            };

            query["type"] = zipq;
            query["zipped"] = false;
            
            long total = things.Count(query);
            long processed = 0, progress = 0;
            MongoCursor<BsonDocument> d = things.Find(query);
            foreach (var x in d)
            {
                if (IndexMedia(x))
                    processed = processed + 1;
                progress++;
                // Same truncating percentage as in IndexPath.
                _progr = (int)((progress * 100) / Math.Max(total, 1));
                if ((progress >= total) || _stop)
                    break;

            }

            _message = "From " + total + " indexed " + processed;
            _done = true;
            _noticon.ShowBalloonTip(3000, "Miner Mole Indexer", "Media indexing finished\n" + _message, ToolTipIcon.Info);

        }
        /// <summary>
        /// Runs against a clone of the last query kept by Program._bl. There is no type filter, so
        /// any matched record is tried, and files TagLib cannot open count as not indexed.
        /// </summary>
        public void IndexQuery()
        {
            var query = new QueryDocument((BsonDocument)Program._bl.LastQuery.Clone());
            
            long total = things.Count(query);
            long processed = 0, progress = 0;
            MongoCursor<BsonDocument> d = things.Find(query);
            foreach (var x in d)
            {
                if (IndexMedia(x))
                    processed = processed + 1;
                progress++;
                _progr = (int)((progress * 100) / Math.Max(total, 1));
                // Stops after the counted total or once Stop has been called. In both cases the
                // message and done flag below are still set.
                if ((progress >= total) || _stop)
                    break;

            }
            _message = "From " + total + " indexed " + processed;
            _done = true;
            _noticon.ShowBalloonTip(3000, "Miner Mole Indexer", "Media indexing finished\n" + _message, ToolTipIcon.Info);
        }
    }
}
