/*
 * Fills file records in a MongoDB collection with picture metadata on a worker thread. Indexer
 * first upserts fixed key descriptions into the keys collection. It then starts one loop that
 * takes records from the things collection: those matching the last user query, all unzipped .jpg,
 * .gif and .bmp records, or those under a path. Each record goes to IndexImage, which opens the
 * file named in fullname, sets an EXIF section when the picture has enough properties, then an
 * Image section with format, size, thumbnail and index time. Callers poll GetPosition, GetStatus
 * and GetMessage, and Stop ends the loop after the current record.
 */
using System;
using System.Drawing;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using MongoDB.Driver;
using MongoDB.Driver.Builders;
using MongoDB.Bson;
using minermoleGUIcs.Unmanaged;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;

namespace minermoleGUIcs.Indexers
{
    class JpegIndexer : Indexer_I
    {
        /// <summary>
        /// Collection that receives one description document per metadata key, matched by its name
        /// field.
        /// </summary>
        private MongoCollection<BsonDocument> keys;
        /// <summary>
        /// Collection of file records; each record read here needs _id and fullname, and gets EXIF,
        /// Image and indexedtime fields set on it.
        /// </summary>
        private MongoCollection<BsonDocument> things;
        /// <summary>
        /// Decodes the byte values of EXIF text properties.
        /// </summary>
        System.Text.ASCIIEncoding ae = new System.Text.ASCIIEncoding();
        private System.Threading.Thread _thread;
        /// <summary>
        /// Result text read by GetMessage: an error when the key save fails, otherwise the totals
        /// of the finished loop.
        /// </summary>
        private string _message;
        /// <summary>
        /// Set true when the worker loop ends, or at once when the key save fails, so GetStatus
        /// turns true in both cases.
        /// </summary>
        private bool _done;
        /// <summary>
        /// Read by IndexImage before each file and by the loops after each file; once set, no
        /// further file is opened.
        /// </summary>
        private bool _stop;
        /// <summary>
        /// Whole percent of counted records handled, from 0 up to 100.
        /// </summary>
        private int _progr;
        private NotifyIcon _noticon;
        /// <summary>
        /// Path prefix used by IndexPath; in the other two modes it holds "query" or null.
        /// </summary>
        private string _path;
        public void SetNotify(NotifyIcon not)
        {
            _noticon = not;
        }
        public void Stop()
        {
            _stop = true;
        }
        /// <summary>
        /// Runs the key save on the calling thread and only then starts the worker, so a failed
        /// save ends the job without touching any file record. The path argument picks the loop:
        /// the text "query" reruns the last query, null takes every image record, and any other
        /// text is treated as a path prefix.
        /// </summary>
        public void Indexer(MongoCollection<BsonDocument> key, MongoCollection<BsonDocument> what, string options, string path)
        {
            keys = key;
            things = what;
            _done = false;
            // A Stop of an earlier run on this instance must not end the new one.
            _stop = false;
            if (!IndexKeysJpgs())
            {
                _done = true;
                _message = "Indexing key save error!";
                return;
            }
            // Set before the thread starts so IndexPath reads the new value.
            _path = path;
            if (path == "query")
            {
                this._thread = new Thread(IndexQuery);
                this._thread.Start();
            } else if (path == null)
            {
                this._thread = new Thread(IndexJpgs);
                this._thread.Start();
            }
            else
            {
                this._thread = new Thread(IndexPath);
                this._thread.Start();
            }
        }

        /// <summary>
        /// Percent done of the current run, as last written by the worker loop.
        /// </summary>
        public int GetPosition()
        {
            return _progr;
        }
        /// <summary>
        /// True once the run has ended, whether by finishing, by Stop or by a failed key save.
        /// </summary>
        public bool GetStatus()
        {
            return _done;
        }
        public string GetMessage()
        {
            return _message;
        }
        /// <summary>
        /// Upserts by name: when a key of the same name exists, its _id is copied into the new
        /// document so Save replaces that stored document; otherwise the document is inserted with
        /// a new _id. Saving the same definitions again thus keeps one document per name.
        /// </summary>
        private void SaveKey(BsonDocument d)
        {
            var query = Query.EQ("name", d["name"]);
            BsonDocument kname = keys.FindOne(query);
            if (kname != null)
            {
                d["_id"] = kname["_id"];
                keys.Save(d);
            }
            else
            {
                keys.Insert(d);
            }
        }
        /// <summary>
        /// Writes a description for each field IndexImage can set: its dotted path under the file
        /// record, a type label and an order value. Any exception from the collection ends the list
        /// at that point and returns false; keys saved before it stay saved.
        /// </summary>
        public bool IndexKeysJpgs()
        {
            try
            {
                BsonDocument keydoc = new BsonDocument();
                keydoc["order"] = 206;
                keydoc["name"] = "Image.PixelFormat";
                keydoc["type"] = "string";
                keydoc["description"] = "Image: Pixel format";
                SaveKey(keydoc);
                keydoc = new BsonDocument();
                keydoc["order"] = 207;
                keydoc["name"] = "Image.Width";
                keydoc["type"] = "number";
                keydoc["description"] = "Image: Width";
                SaveKey(keydoc);
                keydoc = new BsonDocument();
                keydoc["order"] = 208;
                keydoc["name"] = "Image.Height";
                keydoc["type"] = "number";
                keydoc["description"] = "Image: Height";
                SaveKey(keydoc);
                keydoc = new BsonDocument();
                keydoc["order"] = 200;
                keydoc["name"] = "EXIF.DateTime";
                keydoc["type"] = "datetime";
                keydoc["description"] = "EXIF: DateTime original";
                SaveKey(keydoc);
                keydoc = new BsonDocument();
                keydoc["order"] = 201;
                keydoc["name"] = "EXIF.Model";
                keydoc["type"] = "string";
                keydoc["description"] = "EXIF: Device model";
                SaveKey(keydoc);
                keydoc = new BsonDocument();
                keydoc["order"] = 201;
                keydoc["name"] = "EXIF.Make";
                keydoc["type"] = "string";
                keydoc["description"] = "EXIF: Device manufacturer";
                SaveKey(keydoc);
                keydoc = new BsonDocument();
                keydoc["order"] = 202;
                keydoc["name"] = "EXIF.Orientation";
                keydoc["type"] = "string";
                keydoc["description"] = "EXIF: Photo orientation";
                SaveKey(keydoc);
                keydoc = new BsonDocument();
                keydoc["order"] = 203;
                keydoc["name"] = "EXIF.Width";
                keydoc["type"] = "number";
                keydoc["description"] = "EXIF: Width";
                SaveKey(keydoc);
                keydoc = new BsonDocument();
                keydoc["order"] = 204;
                keydoc["name"] = "EXIF.Height";
                keydoc["type"] = "number";
                keydoc["description"] = "EXIF: Height";
                SaveKey(keydoc);
                keydoc = new BsonDocument();
                keydoc["order"] = 205;
                keydoc["name"] = "EXIF.Flash";
                keydoc["type"] = "string";
                keydoc["description"] = "EXIF: Flash";
                SaveKey(keydoc);
                keydoc = new BsonDocument();
                keydoc["order"] = 209;
                keydoc["name"] = "EXIF.FocalLength";
                keydoc["type"] = "float";
                keydoc["description"] = "EXIF: Focal length";
                SaveKey(keydoc);
                keydoc = new BsonDocument();
                keydoc["order"] = 210;
                keydoc["name"] = "EXIF.ExposureTime";
                keydoc["type"] = "float";
                keydoc["description"] = "EXIF: Exposure time";
                SaveKey(keydoc);
                keydoc = new BsonDocument();
                keydoc["order"] = 211;
                keydoc["name"] = "EXIF.FNumber";
                keydoc["type"] = "float";
                keydoc["description"] = "EXIF: FNumber";
                SaveKey(keydoc);
                keydoc = new BsonDocument();
                keydoc["order"] = 212;
                keydoc["name"] = "EXIF.ShutterSpeed";
                keydoc["type"] = "float";
                keydoc["description"] = "EXIF: Shutter Speed";
                SaveKey(keydoc);
                keydoc = new BsonDocument();
                keydoc["order"] = 213;
                keydoc["name"] = "EXIF.Aperture";
                keydoc["type"] = "string";
                keydoc["description"] = "EXIF: Aperture";
                SaveKey(keydoc);
                keydoc = new BsonDocument();
                keydoc["order"] = 214;
                keydoc["name"] = "EXIF.MaxAperture";
                keydoc["type"] = "string";
                keydoc["description"] = "EXIF: Aperture Maximum";
                SaveKey(keydoc);
                keydoc = new BsonDocument();
                keydoc["order"] = 215;
                keydoc["name"] = "EXIF.ISO";
                keydoc["type"] = "number";
                keydoc["description"] = "EXIF: ISO";
                SaveKey(keydoc);
                keydoc = new BsonDocument();
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true only when the file opened, decoded as an image and the final Image update
        /// succeeded; EXIF failures alone never make it false.
        /// </summary>
        private bool IndexImage(BsonDocument doc)
        {
            if (_stop)
                return false;
            Image img=null;
            FileStream fs=null;
            try
            {
                // The stream stays open until the finally block below, because an Image made from
                // a stream reads from it for the image's whole life.
                fs = File.OpenRead(doc["fullname"].ToString());
                img = Image.FromStream(fs, false, false);
            }
            catch
            {
                if (fs != null)
                    fs.Close();
                return false;
            }
            // Both updates target the record by its _id and use $set, so the record's other fields
            // are kept.
            QueryDocument qd = new QueryDocument("_id", doc["_id"]);
            BsonDocument indoc = new BsonDocument();
            UpdateDocument update = new UpdateDocument();
            bool bthumb = false;
            // Pictures with two or fewer properties skip the EXIF pass and get only the Image
            // section.
            if (img.PropertyIdList.Length > 2)
            {
                BsonDocument exif = new BsonDocument();
                try
                {
                    // The next seven reads share this try block: if any of those properties is
                    // missing or too short, the outer catch drops the whole EXIF section, the
                    // embedded thumbnail included.
                    PropertyItem p = img.GetPropertyItem(271);
                    // Text is decoded as ASCII and trailing NUL bytes are cut, so a value of
                    // "ABC\0" is stored as "ABC".
                    exif["Make"] = ae.GetString(p.Value).TrimEnd(new char[] { '\0' });
                    p = img.GetPropertyItem(272);
                    exif["Model"] = ae.GetString(p.Value).TrimEnd(new char[] { '\0' });
                    p = img.GetPropertyItem(36867);
                    exif["DateTime"] = ae.GetString(p.Value).TrimEnd(new char[] { '\0' });
                    p = img.GetPropertyItem(274);
                    // Only the first two bytes are read; values 1 to 8 map to a label, and any
                    // other value leaves Orientation unset.
                    int koko = BitConverter.ToInt16(p.Value, 0);
                    switch (koko)
                    {
                        case 1:
                            exif["Orientation"] = "Horizontal (normal)";
                            break;
                        case 2:
                            exif["Orientation"] = "Mirror horizontal";
                            break;
                        case 3:
                            exif["Orientation"] = "Rotate 180";
                            break;
                        case 4:
                            exif["Orientation"] = "Mirror vertical";
                            break;
                        case 5:
                            exif["Orientation"] = "Mirror horizontal and rotate 270 CW";
                            break;
                        case 6:
                            exif["Orientation"] = "Rotate 90 CW";
                            break;
                        case 7:
                            exif["Orientation"] = "Mirror horizontal and rotate 90 CW";
                            break;
                        case 8:
                            exif["Orientation"] = "Rotate 270 CW";
                            break;
                    }
                    // Width, Height and Flash also read just the first two bytes of their values,
                    // as a signed 16-bit number.
                    p = img.GetPropertyItem(40962);
                    koko = BitConverter.ToInt16(p.Value, 0);
                    exif["Width"] = koko;
                    p = img.GetPropertyItem(40963);
                    koko = BitConverter.ToInt16(p.Value, 0);
                    exif["Height"] = koko;
                    p = img.GetPropertyItem(37385);
                    koko = BitConverter.ToInt16(p.Value, 0);
                    // Flash turns the code into a label, or into its digits when the code is not
                    // listed.
                    exif["Flash"] = Flash(koko);
                    // From here each property has its own try, so a missing one only leaves its
                    // key out.
                    try
                    {
                        p = img.GetPropertyItem(37386);
                        // Rational values hold a 32-bit numerator then a 32-bit denominator; for
                        // bytes giving 35 and 10 the stored value is 3.5. The division is done in
                        // double, so a zero denominator yields infinity or NaN rather than an
                        // exception.
                        int teluku = BitConverter.ToInt32(p.Value, 0);
                        int nimittaja = BitConverter.ToInt32(p.Value, 4);
                        double luku = ((double)teluku) / ((double)nimittaja);
                        exif["FocalLength"] = luku;
                    }
                    catch { }
                    try
                    {
                        p = img.GetPropertyItem(33437);
                        int teluku = BitConverter.ToInt32(p.Value, 0);
                        int nimittaja = BitConverter.ToInt32(p.Value, 4);
                        double luku = ((double)teluku) / ((double)nimittaja);
                        exif["FNumber"] = luku;
                    }
                    catch { }
                    try
                    {
                        p = img.GetPropertyItem(33434);
                        int teluku = BitConverter.ToInt32(p.Value, 0);
                        int nimittaja = BitConverter.ToInt32(p.Value, 4);
                        double luku = ((double)teluku) / ((double)nimittaja);
                        exif["ExposureTime"] = luku;
                    }
                    catch { }
                    try
                    {
                        p = img.GetPropertyItem(37377);
                        int teluku = BitConverter.ToInt32(p.Value, 0);
                        int nimittaja = BitConverter.ToInt32(p.Value, 4);
                        double luku = ((double)teluku) / ((double)nimittaja);
                        exif["ShutterSpeed"] = luku;
                    }
                    catch { }
                    try
                    {
                        p = img.GetPropertyItem(37378);
                        int teluku = BitConverter.ToInt32(p.Value, 0);
                        int nimittaja = BitConverter.ToInt32(p.Value, 4);
                        // Aperture values keep the raw fraction as text, so 28 and 10 become
                        // "28/10".
                        exif["Aperture"] = teluku + "/" + nimittaja;
                    }
                    catch { }
                    try
                    {
                        p = img.GetPropertyItem(37381);
                        int teluku = BitConverter.ToInt32(p.Value, 0);
                        int nimittaja = BitConverter.ToInt32(p.Value, 4);
                        exif["MaxAperture"] = teluku + "/" + nimittaja;
                    }
                    catch { }
                    try
                    {
                        p = img.GetPropertyItem(34867);
                        // The first four bytes are read as a 32-bit integer; a shorter value
                        // throws and leaves ISO out.
                        exif["ISO"] = BitConverter.ToInt32(p.Value, 0);
                    }
                    catch { }
                    try
                    {
                        p = img.GetPropertyItem(18246);
                        int id = BitConverter.ToInt16(p.Value, 0);
                    }
                    catch { }
                    try
                    {
                        p = img.GetPropertyItem(20507);
                        // An embedded thumbnail is stored as Base64 under EXIF, and it stops the
                        // generated thumbnail below.
                        exif["Thumbnail"] = Convert.ToBase64String(p.Value);
                        bthumb = true;
                    }
                    catch { }
                    indoc["EXIF"] = exif;
                    update["$set"] = indoc;
                    // This first update writes EXIF only; it sits inside the outer try, so a
                    // failure here is swallowed and the Image update still runs.
                    things.Update(qd, update);
                }
                catch { }
            }
            BsonDocument imagedoc = new BsonDocument();
            // Generates an 80 by 60 JPEG thumbnail only when no embedded one was stored; any
            // failure leaves Thumbnail out of Image.
            if (!bthumb)
            {
                try
                {
                    Image i2 = img.GetThumbnailImage(80, 60, null, IntPtr.Zero);
                    MemoryStream ms = new MemoryStream();
                    i2.Save(ms, ImageFormat.Jpeg);
                    byte[] rdata = new byte[ms.Length];
                    // Rewound before reading, since Save leaves the position at the end of the
                    // written data.
                    ms.Seek(0, System.IO.SeekOrigin.Begin);
                    ms.Read(rdata, 0, (int)ms.Length);
                    imagedoc["Thumbnail"] = Convert.ToBase64String(rdata);
                    ms.Close();
                    ms.Dispose();
                    i2.Dispose();
                }
                catch { }
            }
            // PixelFormat, Width and Height come from the decoded image, not from EXIF, so they
            // are set for every picture that opened.
            imagedoc["PixelFormat"] = img.PixelFormat.ToString();
            imagedoc["Width"] = img.Width;
            imagedoc["Height"] = img.Height;
            indoc = new BsonDocument();
            indoc["Image"] = imagedoc;
            // Adds the local zone's current UTC offset to the local time: at UTC+2, 12:00 local
            // becomes 14:00 before saving.
            indoc["indexedtime"] = DateTime.Now.Add(TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now));
            update = new UpdateDocument();
            update["$set"] = indoc;
            // This second update sets only Image and indexedtime, so the EXIF written above stays
            // in place. A failed update counts as not indexed; the stream and image are closed
            // either way.
            try
            {
                things.Update(qd, update);
            }
            catch
            {
                return false;
            }
            finally
            {
                fs.Close();
                img.Dispose();
            }
            return true;
        }
        /// <summary>
        /// Counts matching records first, then walks a cursor over the same query; that count
        /// bounds both the progress figure and the number of records handled.
        /// </summary>
        public void IndexPath()
        {
            QueryDocument query = new QueryDocument();
            // The path is escaped and anchored, so it matches as a literal, case-insensitive
            // prefix of the full name that ends there or goes on with a separator.
            query["fullname"] = new Regex(minermoleBL.AtOrBelow(_path), RegexOptions.IgnoreCase);
            BsonDocument tpl = new BsonDocument();
            // Only records whose type is one of these extensions and whose zipped field is false
            // are picked.
            tpl["$in"] = new BsonArray { ".jpg", ".gif", ".bmp" };
            query["type"] = tpl;
            query["zipped"] = false;
            long tot = things.Count(query);
            long i = 0;
            long koko = 0;
            MongoCursor<BsonDocument> cur = things.Find(query);
            foreach(BsonDocument cData in cur)
            {
                // koko counts successes, while i counts every record tried, so the message reports
                // both totals.
                if (IndexImage(cData))
                    koko++;
                // Checked after the record, so Stop never cuts a file half done; progress is not
                // advanced for that last record.
                if (_stop)
                    break;
                i++;
                // Integer percent: with tot 7 and i 3, 300 / 7 gives 42. Math.Max keeps the
                // divisor at 1 when the count was 0.
                _progr = (int)((i * 100) / Math.Max(tot, 1));
                // Records added after the count are not taken, since the loop ends once i reaches
                // tot.
                if (i >= tot)
                    break;
            }
            _message = "From " + tot + " indexed " + koko;
            // Shows the totals for 3000 ms before _done turns true, so a poller that sees
            // GetStatus true also reads the final message.
            _noticon.ShowBalloonTip(3000, "Miner Mole Indexer", "Image indexing finished\n" + _message, ToolTipIcon.Info);
            _done = true;
        }
        /// <summary>
        /// Same loop as IndexPath without the fullname filter, so every unzipped .jpg, .gif or .bmp
        /// record is handled.
        /// </summary>
        public void IndexJpgs()
        {
            QueryDocument query = new QueryDocument();
            BsonDocument tpl = new BsonDocument();
            tpl["$in"] = new BsonArray { ".jpg", ".gif", ".bmp" };
            query["type"] = tpl;
            query["zipped"] = false;
            long tot = things.Count(query);
            long i = 0;
            long koko = 0;
            MongoCursor<BsonDocument> cur = things.Find(query);
            foreach(BsonDocument cData in cur)
            {
                if (IndexImage(cData))
                    koko++;
                if (_stop)
                    break;
                i++;
                _progr = (int)((i * 100) / Math.Max(tot, 1));
                if (i >= tot)
                    break;
            }
            _message = "From " + tot + " indexed " + koko;
            _noticon.ShowBalloonTip(3000, "Miner Mole Indexer", "Image indexing finished\n" + _message, ToolTipIcon.Info);
            _done = true;
        }
        public void IndexQuery()
        {
            // Runs on a clone of the last query, so this run leaves the query held by Program._bl
            // unchanged. No type or zipped filter is added; each matched record goes to
            // IndexImage, which returns false when the file can't be opened or decoded as an
            // image.
            QueryDocument query = new QueryDocument(Program._bl.LastQuery.Clone().AsBsonDocument);
            // Pictures added after a count of zero still reach the loop, so the progress division
            // below takes at least 1.
            long tot = things.Count(query);
            long i = 0;
            long koko = 0;
            MongoCursor<BsonDocument> cur = things.Find(query);
            foreach (BsonDocument cData in cur)
            {
                if (IndexImage(cData))
                    koko++;
                if (_stop)
                    break;
                i++;
                _progr = (int)((i * 100) / Math.Max(tot, 1));
                if (i >= tot)
                    break;
            }
            _message = "From " + tot + " indexed " + koko;
            _noticon.ShowBalloonTip(3000, "Miner Mole Indexer", "Image indexing finished\n" + _message, ToolTipIcon.Info);
            _done = true;
        }
        /// <summary>
        /// Maps a flash code to a label for the listed values; any other value, such as 3, comes
        /// back as its digits, "3".
        /// </summary>
        private string Flash(int f)
        {
            string ret="Unknown";
            switch(f)
            {
                case 0:
                ret= "No Flash"; break;
                case 1:
                ret = "Fired"; break;
                case 5:
                ret = "Fired, Return not detected"; break;
                case 7:
                ret = "Fired, Return detected"; break;
                case 8:
                ret = "On, Did not fire"; break;
                case 9:
                ret = "On, Fired"; break;
                case 13:
                ret = "On, Return not detected"; break;
                case 15:
                ret = "On, Return detected"; break;
                case 16:
                ret = "Off, Did not fire"; break;
                case 20:
                ret = "Off, Did not fire, Return not detected"; break;
                case 24:
                ret = "Auto, Did not fire"; break;
                case 25:
                ret = "Auto, Fired"; break;
                case 29:
                ret = "Auto, Fired, Return not detected"; break;
                case 31:
                ret = "Auto, Fired, Return detected"; break;
                case 32:
                ret = "No flash function"; break;
                case 48:
                ret = "Off, No flash function"; break;
                case 65:
                ret = "Fired, Red-eye reduction"; break;
                case 69:
                ret = "Fired, Red-eye reduction, Return not detected"; break;
                case 71:
                ret = "Fired, Red-eye reduction, Return detected"; break;
                case 73:
                ret = "On, Red-eye reduction"; break;
                case 77:
                ret = "On, Red-eye reduction, Return not detected"; break;
                case 79:
                ret = "On, Red-eye reduction, Return detected"; break;
                case 80:
                ret = "Off, Red-eye reduction"; break;
                case 88:
                ret = "Auto, Did not fire, Red-eye reduction"; break;
                case 89:
                ret = "Auto, Fired, Red-eye reduction"; break;
                case 93:
                ret = "Auto, Fired, Red-eye reduction, Return not detected"; break;
                case 95:
                ret = "Auto, Fired, Red-eye reduction, Return detected"; break;
                default:
                ret = f.ToString(); break;
            }
            return ret;
        }
    }
}
