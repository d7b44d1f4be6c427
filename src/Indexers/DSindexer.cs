/*
 * Reads user entries from an LDAP directory and stores each one as a BSON document in a MongoDB
 * collection, while a second collection holds one description per stored field. The constructor
 * reads the LDAP address and the all-fields switch from settings. Indexer then upserts the field
 * descriptions through IndexKeysDS and SaveKey and, only if that succeeds, starts a worker thread
 * that runs IndexDS when no path is given. The UI thread and the worker share _stop, _done, _progr
 * and _message: the caller polls GetStatus, GetPosition and GetMessage and may call Stop.
 * SetNotify must be called before the worker finishes, because the worker ends by showing a
 * balloon tip through _noticon.
 */
using System;
using System.Windows.Forms;

using System.Security.Cryptography;

using MongoDB.Bson;
using MongoDB.Driver;
using MongoDB.Driver.Builders;

using System.Threading;

using ICSharpCode.SharpZipLib.Zip;

using System.DirectoryServices;


namespace minermoleGUIcs.Indexers
{
    class DSindexer : Indexer_I
    {
        /// <summary>
        /// Field description documents, at most one per "name" as kept by SaveKey.
        /// </summary>
        private MongoCollection<BsonDocument> keys;
        /// <summary>
        /// Receives one inserted document per directory entry that IndexDS keeps.
        /// </summary>
        private MongoCollection<BsonDocument> things;
        private Thread _thread;
        private string _message;
        private bool _done;
        /// <summary>
        /// Set by Stop on the caller's thread and read by the worker once per search result.
        /// </summary>
        private bool _stop;
        /// <summary>
        /// Progress counter that wraps at 100, so it stays in the range 0 to 99.
        /// </summary>
        private int _progr;
        private string _path;
        private NotifyIcon _noticon;
        /// <summary>
        /// Passed unchanged to IndexDS as the LDAP search filter.
        /// </summary>
        private string _filter;
        /// <summary>
        /// True only when the LDAPallFields setting is "yes", compared without regard to case.
        /// </summary>
        private bool _allFields;


        /// <summary>
        /// The field descriptions are saved on the calling thread before any worker starts. If that
        /// save fails, _done is already true and no thread runs, so a caller polling GetStatus sees
        /// the error message at once.
        /// </summary>
        public void Indexer(MongoCollection<BsonDocument> key, MongoCollection<BsonDocument> what, string options, string path)
        {
            keys = key;
            things = what;
            // Resets the shared flags so that a reused instance does not report the previous run
            // as finished or stopped.
            _done = false;
            _stop = false;

            _filter = options;
            if (IndexKeysDS() != true)
            {
                _done = true;
                _message = "Indexing key save error!";
                return;
            }
            // A null path selects the directory search in IndexDS; any other value selects
            // IndexPath.
            if (path == null)
            {
                _thread = new Thread(IndexDS);
                _thread.Start();
            }
            else
            {
                _thread = new Thread(IndexPath);
                _thread.Start();
            }
        }

        /// <summary>
        /// Returns the number of indexed entries modulo 100; for example, after 250 entries it
        /// returns 50.
        /// </summary>
        public int GetPosition()
        {
            return _progr;
        }

        /// <summary>
        /// Stays unset until the key save fails or the worker finishes. It then holds either
        /// "Indexed N" or an exception message.
        /// </summary>
        public string GetMessage()
        {
            return _message;
        }

        /// <summary>
        /// Becomes true after a failed key save, or once the worker has finished by completing,
        /// stopping or failing.
        /// </summary>
        public bool GetStatus()
        {
            return _done;
        }

        /// <summary>
        /// Takes effect only between entries. The entry being processed is still inserted, and the
        /// loop then ends with the normal "Indexed N" message.
        /// </summary>
        public void Stop()
        {
            _stop = true;
        }

        /// <summary>
        /// Must be set before IndexDS finishes, because its last step shows a balloon tip through
        /// this icon.
        /// </summary>
        public void SetNotify(NotifyIcon not)
        {
            _noticon = not;
        }

        public DSindexer()
        {
            var config = ConfigEditor.ReadSetting("LDAPaddress");
            if (config != null && config.Length > 0)
                _path = config;
            else
                _path = "LDAP://localhost";
            // A missing or empty setting and any value other than "yes" all leave _allFields
            // false.
            config = ConfigEditor.ReadSetting("LDAPallFields");
            if (config != null && config.Length > 0)
            {
                if (config.ToLower() == "yes")
                    _allFields = true;
                else
                    _allFields = false;
            }
            else
                _allFields = false;
        }

        /// <summary>
        /// Upserts a field description by its "name": an existing document with that name is
        /// replaced, and otherwise a new one is added.
        /// </summary>
        private void SaveKey(BsonDocument d)
        {
            var q = Query.EQ("name", d["name"]);
            var check = keys.FindOne(q);
            if (check != null)
            {
                // Copying the stored _id makes Save overwrite the matched document instead of
                // adding a second document with the same name.
                d["_id"] = check["_id"];
                keys.Save(d);
            }
            else
            {
                keys.Insert(d);
            }
        }

        /// <summary>
        /// Writes one description per field with an order, a name, a type and a label. The order
        /// values are not unique: givenname and company both use 701, and telephonenumber and
        /// mobile both use 702. Any exception stops the sequence at that point and returns false,
        /// and the keys saved before it remain in the collection.
        /// </summary>
        public bool IndexKeysDS()
        {
            try
            {
                BsonDocument d = new BsonDocument();
                d["order"] = 1;
                d["name"] = "objtype";
                d["type"] = "string";
                d["description"] = "Type (file, folder)";
                SaveKey(d);

                d = new BsonDocument();
                d["order"] = 2;
                d["name"] = "name";
                d["type"] = "string";
                d["description"] = "Name";
                SaveKey(d);

                d = new BsonDocument();
                d["order"] = 701;
                d["name"] = "givenname";
                d["type"] = "string";
                d["description"] = "Givenname";
                SaveKey(d);

                d = new BsonDocument();
                d["order"] = 701;
                d["name"] = "company";
                d["type"] = "string";
                d["description"] = "Company";
                SaveKey(d);

                d = new BsonDocument();
                d["order"] = 702;
                d["name"] = "telephonenumber";
                d["type"] = "string";
                d["description"] = "Phonenumber";
                SaveKey(d);

                d = new BsonDocument();
                d["order"] = 702;
                d["name"] = "mobile";
                d["type"] = "string";
                d["description"] = "Mobile";
                SaveKey(d);

                d = new BsonDocument();
                d["order"] = 703;
                d["name"] = "department";
                d["type"] = "string";
                d["description"] = "Department";
                SaveKey(d);

                d = new BsonDocument();
                d["order"] = 704;
                d["name"] = "mail";
                d["type"] = "string";
                d["description"] = "Mail";
                SaveKey(d);

                d = new BsonDocument();
                d["order"] = 705;
                d["name"] = "countrycode";
                d["type"] = "number";
                d["description"] = "Country code";
                SaveKey(d);

                d = new BsonDocument();
                d["order"] = 706;
                d["name"] = "streetaddress";
                d["type"] = "string";
                d["description"] = "Street address";
                SaveKey(d);

                d = new BsonDocument();
                d["order"] = 707;
                d["name"] = "physicaldeliveryofficename";
                d["type"] = "string";
                d["description"] = "Office address";
                SaveKey(d);

                d = new BsonDocument();
                d["order"] = 708;
                d["name"] = "employeetype";
                d["type"] = "string";
                d["description"] = "Employee type";
                SaveKey(d);

                d = new BsonDocument();
                d["order"] = 709;
                d["name"] = "lastlogon";
                d["type"] = "datetime";
                d["description"] = "Last logon";
                SaveKey(d);

                d = new BsonDocument();
                d["order"] = 710;
                d["name"] = "mailnickname";
                d["type"] = "string";
                d["description"] = "Mail nickname";
                SaveKey(d);

                d = new BsonDocument();
                d["order"] = 711;
                d["name"] = "lastname";
                d["type"] = "string";
                d["description"] = "Lastname";
                SaveKey(d);

                d = new BsonDocument();
                d["order"] = 712;
                d["name"] = "firstname";
                d["type"] = "string";
                d["description"] = "Firstname";
                SaveKey(d);

                d = new BsonDocument();
                d["order"] = 713;
                d["name"] = "graduatetitle";
                d["type"] = "string";
                d["description"] = "Graduatetitle";
                SaveKey(d);

                d = new BsonDocument();
                d["order"] = 714;
                d["name"] = "gender";
                d["type"] = "string";
                d["description"] = "Gender";
                SaveKey(d);

                d = new BsonDocument();
                d["order"] = 715;
                d["name"] = "ou";
                d["type"] = "string";
                d["description"] = "Organizational unit";
                SaveKey(d);

                d = new BsonDocument();
                d["order"] = 999;
                d["name"] = "version";
                d["type"] = "number";
                d["description"] = "Version";
                SaveKey(d);

                d = new BsonDocument();
            }
            catch
            {
                return false;
            }
            return true;
        }

        public void IndexPath()
        {
        }

        /// <summary>
        /// Runs on the worker thread. It searches the directory, builds a document for each result,
        /// inserts it into things, and finally releases the directory objects, sets _done and shows
        /// the notification.
        /// </summary>
        public void IndexDS()
        {
            DirectoryEntry dir = new DirectoryEntry(_path);
            // Binds with AuthenticationTypes.None, so no explicit credentials or authentication
            // type are requested.
            dir.AuthenticationType = AuthenticationTypes.None;

            DirectorySearcher ser = new DirectorySearcher(dir);
            ser.Filter = _filter;
            // A nonzero PageSize makes the searcher fetch results in pages of 100. This lets it
            // return more entries than one server reply would hold.
            ser.PageSize = 100;

            long num = 0;
            SearchResultCollection results = null;
            DirectoryEntry entry = null;
            // Limits the time the server spends on the search to 10 seconds.
            ser.ServerTimeLimit = new TimeSpan(0, 0, 10);

            try
            {
                results = ser.FindAll();
                foreach (SearchResult r in results)
                {
                    // Checking here, before the entry is fetched, means a stop never leaves a
                    // half-built document.
                    if (_stop == true)
                        break;

                    entry = r.GetDirectoryEntry();
                    BsonDocument fdoc = new BsonDocument();

                    // Type
                    fdoc["objtype"] = "user";

                    // In all-fields mode every property is considered, and the name comes only
                    // from cn. An entry without cn is still inserted, but it has no name.
                    if (_allFields == true)
                    {
                        foreach (PropertyValueCollection p in entry.Properties)
                        {
                            try
                            {
                                // Property names are lowercased so that stored field names match
                                // the lowercase names used in the key descriptions.
                                if (p.PropertyName.ToLower() == "cn")
                                {
                                    fdoc["name"] = p.Value.ToString();
                                }
                                else if (p.Value is byte[] == true)
                                {
                                    // Not storing AD objectSid or raw hex sids in return article
                                    continue;
                                }
                                else if (p.Value is object[] == true && (p.Value as object[])[0] is String == false)
                                {
                                    // Skip list if first element is not string... 
                                    continue;
                                }
                                else if (p.Value is object[] == true)
                                {
                                    // A multi-valued attribute, such as objectclass, keeps each value.
                                    fdoc[p.PropertyName.ToLower()] = new BsonArray((object[])p.Value);
                                }
                                else if (p.Value.GetType().ToString().Contains("ComObject") == true)
                                {
                                    // Large-integer properties arrive as COM objects with two
                                    // 32-bit halves, and they are joined into a Windows file time.
                                    ActiveDs.IADsLargeInteger propInt = (ActiveDs.IADsLargeInteger)p.Value;
                                    // The uint cast keeps a negative LowPart from being
                                    // sign-extended. For example, with HighPart 1 and LowPart -1,
                                    // the result is 4294967296 + 4294967295 = 8589934591 instead
                                    // of 4294967295.
                                    long raw = ((long)propInt.HighPart << 32) + (uint)propInt.LowPart;
                                    DateTime date = DateTime.FromFileTime(raw);

                                    fdoc[p.PropertyName.ToLower()] = date;
                                }
                                else
                                {
                                    // Every other single value is stored as its string form, so
                                    // numbers and booleans are written as text.
                                    fdoc[p.PropertyName.ToLower()] = p.Value.ToString();
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                    else
                    {
                        // In default mode the name comes from displayname, or from cn when there
                        // is no displayname. Entries that have neither are skipped.
                        if (entry.Properties.Contains("displayname") == true)
                        {
                            fdoc["name"] = entry.Properties["displayname"].Value.ToString();
                        }
                        else if (entry.Properties.Contains("cn") == true)
                        {
                            fdoc["name"] = entry.Properties["cn"].Value.ToString();
                        }
                        else
                        {
                            // Closes the entry before skipping, because the shared close at the
                            // end of the loop body is not reached on continue.
                            entry.Close();
                            continue;
                        }

                        if (entry.Properties.Contains("ou") == true)
                        {
                            fdoc["ou"] = entry.Properties["ou"].Value.ToString();
                        }

                        if (entry.Properties.Contains("company") == true)
                        {
                            fdoc["company"] = entry.Properties["company"].Value.ToString();
                        }
                        else if (entry.Properties.Contains("o") == true)
                        {
                            fdoc["company"] = entry.Properties["o"].Value.ToString();
                        }

                        if (entry.Properties.Contains("countrycode") == true)
                        {
                            // countrycode is stored as a BSON integer, which matches its "number"
                            // key type. The cast throws if the value is not a boxed int, and that
                            // throw ends the whole search through the outer catch.
                            fdoc["countrycode"] = (int)entry.Properties["countrycode"].Value;
                        }

                        if (entry.Properties.Contains("department") == true)
                        {
                            fdoc["department"] = entry.Properties["department"].Value.ToString();
                        }

                        if (entry.Properties.Contains("givenname") == true)
                        {
                            fdoc["givenname"] = entry.Properties["givenname"].Value.ToString();
                        }

                        if (entry.Properties.Contains("telephonenumber") == true)
                        {
                            fdoc["telephonenumber"] = entry.Properties["telephonenumber"].Value.ToString();
                        }

                        if (entry.Properties.Contains("streetaddress") == true)
                        {
                            fdoc["streetaddress"] = entry.Properties["streetaddress"].Value.ToString();
                        }

                        if (entry.Properties.Contains("lastlogon") == true)
                        {
                            // Uses the same high and low part join as the all-fields branch to
                            // turn the file time into a DateTime.
                            ActiveDs.IADsLargeInteger propInt = (ActiveDs.IADsLargeInteger)entry.Properties["lastlogon"].Value;
                            long raw = ((long)propInt.HighPart << 32) + (uint)propInt.LowPart;
                            DateTime date = DateTime.FromFileTime(raw);
                            fdoc["lastlogon"] = date;
                        }

                        // lastlogontimestamp and homedirectory are stored when present, even
                        // though IndexKeysDS writes no description for either of them.
                        if (entry.Properties.Contains("lastlogontimestamp") == true)
                        {
                            ActiveDs.IADsLargeInteger propInt = (ActiveDs.IADsLargeInteger)entry.Properties["lastlogontimestamp"].Value;
                            long raw = ((long)propInt.HighPart << 32) + (uint)propInt.LowPart;
                            DateTime date = DateTime.FromFileTime(raw);
                            fdoc["lastlogontimestamp"] = date;
                        }

                        if (entry.Properties.Contains("mail") == true)
                        {
                            fdoc["mail"] = entry.Properties["mail"].Value.ToString();
                        }

                        if (entry.Properties.Contains("mailnickname") == true)
                        {
                            fdoc["mailnickname"] = entry.Properties["mailnickname"].Value.ToString();
                        }

                        if (entry.Properties.Contains("employeetype") == true)
                        {
                            fdoc["employeetype"] = entry.Properties["employeetype"].Value.ToString();
                        }

                        if (entry.Properties.Contains("homedirectory") == true)
                        {
                            fdoc["homedirectory"] = entry.Properties["homedirectory"].Value.ToString();
                        }

                        if (entry.Properties.Contains("physicaldeliveryofficename") == true)
                        {
                            fdoc["physicaldeliveryofficename"] = entry.Properties["physicaldeliveryofficename"].Value.ToString();
                        }

                        if (entry.Properties.Contains("lastname") == true)
                        {
                            fdoc["lastname"] = entry.Properties["lastname"].Value.ToString();
                        }

                        if (entry.Properties.Contains("firstname") == true)
                        {
                            fdoc["firstname"] = entry.Properties["firstname"].Value.ToString();
                        }

                        if (entry.Properties.Contains("graduatetitle") == true)
                        {
                            fdoc["graduatetitle"] = entry.Properties["graduatetitle"].Value.ToString();
                        }

                        if (entry.Properties.Contains("mobile") == true)
                        {
                            fdoc["mobile"] = entry.Properties["mobile"].Value.ToString();
                        }

                        if (entry.Properties.Contains("gender") == true)
                        {
                            fdoc["gender"] = entry.Properties["gender"].Value.ToString();
                        }
                    }

                    // Adds the current zone's UTC offset to the local time. With a +2 hour offset,
                    // 10:00 local time is stored as 12:00.
                    fdoc["indexedtime"] = DateTime.Now + TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now);
                    // Matches the "version" key that IndexKeysDS declares as a number.
                    fdoc["version"] = 1;
                    things.Insert(fdoc);
                    entry.Close();
                    entry.Dispose();

                    // Wraps at 100, so GetPosition cycles through 0 to 99 rather than reporting a
                    // total.
                    _progr++;
                    _progr %= 100;
                    num++;
                }
                // The count includes only inserted documents; entries skipped for lacking a name
                // are not counted.
                _message = "Indexed " + num;
            }
            catch (Exception e)
            {
                // Any exception ends the whole search. Documents inserted before it stay in the
                // collection, but the count is reset and the message becomes the exception text.
                num = 0;
                _message = e.Message;
                if (entry != null)
                {
                    entry.Dispose();
                }
            }
            // Releases the search results, searcher and root entry on both the success path and
            // the failure path.
            if (results != null)
            {
                results.Dispose();
            }
            ser.Dispose();
            dir.Dispose();
            // Set only after the resources are released, so a poller that sees true knows the
            // directory objects have been disposed.
            _done = true;
            // Shows the final message in the tray for 3000 milliseconds.
            _noticon.ShowBalloonTip(3000, "Miner Mole Indexer", "Indexing finished\n" + _message, ToolTipIcon.Info);
        }
    }
}
