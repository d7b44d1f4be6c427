/*
 * Indexes Outlook mail items into a MongoDB collection and records the searchable fields in a
 * second collection. Indexer first upserts the field descriptors. It then starts a worker thread
 * that resolves each backslash-separated folder path set through SetFolders and walks that folder
 * and its subfolders depth-first. The worker saves one document per mail item, with sender,
 * recipient, subject, dates, size and, if enabled, the body and keyword counts. Callers poll
 * GetStatus and GetMessage and may call Stop; the worker ends by showing a summary balloon on the
 * NotifyIcon set with SetNotify. The static GetFolders and GetFoldersPST fill a WinForms tree with
 * up to two levels of folder names.
 */
using System;
using System.Windows.Forms;
using MongoDB.Bson;
using MongoDB.Driver;
using MongoDB.Driver.Builders;
using System.Threading;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Office.Interop.Outlook;
using Exception = System.Exception;

namespace minermoleGUIcs.Indexers
{
    /// <summary>
    /// Instance state is shared between the caller's thread, which sets folders, notify icon and
    /// the stop flag, and the worker thread started by Indexer.
    /// </summary>
    class EMailIndexer : Indexer_I
    {
        /// <summary>
        /// Receives one descriptor per indexed field, keyed by its "name" value.
        /// </summary>
        private MongoCollection<BsonDocument> keys;
        /// <summary>
        /// Receives one document per mail item.
        /// </summary>
        private MongoCollection<BsonDocument> things;

        private string _message;
        private bool _done;
        private bool _stop;
        private bool _keywords;
        private bool _body;
        private bool _check;

        private int _progr;

        private int _fldcount;
        private int _emailcount;
        private string _errors = String.Empty;

        private string _path;
        private string[] _folder;
        private List<string> _folders;

        private NotifyIcon _noticon;
        private Thread _thread;


        /// <summary>
        /// options is not read. If saving the descriptors fails, the run ends at once with _done
        /// set and no thread started; otherwise _done stays false until IndexEmails finishes.
        /// _fldcount, _emailcount and _errors are not reset here, so a second run on the same
        /// instance adds to the earlier totals.
        /// </summary>
        public void Indexer(MongoCollection<BsonDocument> key, MongoCollection<BsonDocument> what, string options, string path)
        {
            keys = key;
            things = what;
            _done = false;
            _stop = false;


                if (!IndexKeysEMail())
                {
                    _done = true;
                    _message = "Indexing key save error!";
                    return;
                }

            _path = path;
            // Every path, "query" too, indexes the folders set through SetFolders on a new thread.
            _thread = new Thread(new ThreadStart(IndexEmails));
            _thread.Start();
        }

        /// <summary>
        /// The value does not measure work done: it only cycles 1, 2, …, 99, 0 with each call.
        /// </summary>
        public int GetPosition()
        {
            _progr++;
            _progr %= 100;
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
        /// Only raises a flag. The worker checks it between folders, between items and between
        /// words, so the item in progress is still saved, and IndexEmails still writes its summary
        /// and sets _done.
        /// </summary>
        public void Stop()
        {
            _stop = true;
        }
        /// <summary>
        /// Each entry is a path of folder names joined by backslashes, such as "Mailbox\Inbox". It
        /// must be set before Indexer, because the worker enumerates this list.
        /// </summary>
        public List<string> SetFolders
        {
            set { _folders = value; }
            get { return _folders; }
        }
        public bool SetCheck
        {
            set { _check = value; }
        }

        /// <summary>
        /// Applied to lower-cased words, so any character other than a to z, such as a digit or an
        /// accented letter, rejects the word.
        /// </summary>
        Regex nonLetter = new Regex("[^a-z]");
        private char[] splitchars = { ' ', ',', '-', '/', '\\', '-', '.', ':', '@', '\"', ';' };

        /// <summary>
        /// The comparison is upper-cased, so "yes" or "Yes" enables the option, and any other value
        /// disables it.
        /// </summary>
        public EMailIndexer():base()
        {
            _keywords = (ConfigEditor.ReadSetting("EMailKeywords").ToUpper() == "YES") ? true : false;
            _body = (ConfigEditor.ReadSetting("EMailStoreBody").ToUpper() == "YES") ? true : false;

        }
        /// <summary>
        /// Upsert by name: when a descriptor with the same name exists, its _id is copied so Save
        /// replaces it, so repeated runs keep one descriptor per field.
        /// </summary>
        private void SaveKey(BsonDocument d)
        {
            var q = Query.EQ("name", d["name"]);
            var p = keys.FindOne(q);
            if (p != null)
            {
                d["_id"] = p["_id"];
                keys.Save(d);
            }
            else
            {
                keys.Insert(d);
            }
        }


        /// <summary>
        /// The order values leave gaps and put the email fields in the 900s. Any exception returns
        /// false, but descriptors saved before the failure stay in the collection.
        /// </summary>
        public bool IndexKeysEMail()
        {
            try
            {
                var a = new BsonDocument();
                a["order"] = 1;
                a["name"] = "objtype";
                a["type"] = "string";
                a["description"] = "Type (file, folder)";
                SaveKey(a);

                a = new BsonDocument();
                a["order"] = 2;
                a["name"] = "name";
                a["type"] = "string";
                a["description"] = "Name";
                SaveKey(a);

                a = new BsonDocument();
                a["order"] = 4;
                a["name"] = "size";
                a["type"] = "number";
                a["description"] = "Size";
                SaveKey(a);

                a = new BsonDocument();
                a["order"] = 6;
                a["name"] = "parent";
                a["type"] = "string";
                a["description"] = "Folder";
                SaveKey(a);

                a = new BsonDocument();
                a["order"] = 7;
                a["name"] = "fullpath";
                a["type"] = "string";
                a["description"] = "Full path name";
                SaveKey(a);

                a = new BsonDocument();
                a["order"] = 400;
                a["name"] = "Keywords.word";
                a["type"] = "string";
                a["description"] = "Keyword";
                SaveKey(a);


                //email specific

                a = new BsonDocument();
                a["order"] = 901;
                a["name"] = "from";
                a["type"] = "string";
                a["description"] = "From";
                SaveKey(a);

                a = new BsonDocument();
                a["order"] = 902;
                a["name"] = "to";
                a["type"] = "string";
                a["description"] = "To";
                SaveKey(a);

                a = new BsonDocument();
                a["order"] = 903;
                a["name"] = "subject";
                a["type"] = "string";
                a["description"] = "Subject";
                SaveKey(a);

                a = new BsonDocument();
                a["order"] = 904;
                a["name"] = "sent";
                a["type"] = "datetime";
                a["description"] = "Sent on";
                SaveKey(a);

                a = new BsonDocument();
                a["order"] = 905;
                a["name"] = "received";
                a["type"] = "datetime";
                a["description"] = "Received on";
                SaveKey(a);

                a = new BsonDocument();
                a["order"] = 906;
                a["name"] = "body";
                a["type"] = "string";
                a["description"] = "EMail body";
                SaveKey(a);

                a = new BsonDocument();
                a["order"] = 907;
                a["name"] = "fromaddr";
                a["type"] = "string";
                a["description"] = "From address";
                SaveKey(a);

                a = new BsonDocument();
                a["order"] = 908;
                a["name"] = "unread";
                a["type"] = "bool";
                a["description"] = "Unread";
                SaveKey(a);

                a = new BsonDocument();
                a["order"] = 909;
                a["name"] = "emailid";
                a["type"] = "string";
                a["description"] = "EMail ID";
                SaveKey(a);

                a = new BsonDocument();
                a["order"] = 999;
                a["name"] = "version";
                a["type"] = "number";
                a["description"] = "Version";
                SaveKey(a);
            }
            catch 
            {
                return false; 
            }
            return true;
        }
        //Get the tree of PST files
        static private void ListFolder(Folders folders, ref TreeNodeCollection flist, string parent, int depth)
        {
            TreeNode e;
            TreeNodeCollection ec;
            foreach (MAPIFolder folder in folders)
            {
                e = flist.Add(folder.Name);
                // The tag joins the parent's name and this folder's name, for example " / Mailbox"
                // at the top level and "Mailbox / Inbox" one level down.
                e.Tag = parent + " / " + folder.Name;
                // Depth 0 lists top-level folders and depth 1 their children; deeper folders are
                // not added to the tree.
                if (depth < 1 && folder.Folders.Count > 0)
                {
                    ec = e.Nodes;
                    ListFolder(folder.Folders, ref ec, folder.Name, (depth + 1));
                }
            }
        }

        /// <summary>
        /// Opens the PST file as an extra store, lists its folders, then removes the store and logs
        /// off. It returns true whenever it completes, and COM errors propagate to the caller.
        /// </summary>
        static public bool GetFoldersPST(TreeNodeCollection nodes, string pst)
        {
            var OutlookObj = new Microsoft.Office.Interop.Outlook.ApplicationClass();
            var ns = OutlookObj.GetNamespace("MAPI");
            ns.AddStore(pst);
            // The store is looked up by the same path string that was passed to AddStore.
            var root = ns.Stores[pst].GetRootFolder();

            ListFolder(root.Folders, ref nodes, "", 0);
            
            ns.RemoveStore(root);
            ns.Logoff();
            ns = null;
            GC.Collect();
            return true;
        }

        /// <summary>
        /// Lists the folders of every store already open in the default MAPI profile.
        /// </summary>
        static public bool GetFolders(TreeNodeCollection nodes)
        {
            var OutlookObj = new Microsoft.Office.Interop.Outlook.ApplicationClass();
            var ns = OutlookObj.GetNamespace("MAPI");
            var fl = ns.Folders;
            ListFolder(fl, ref nodes, "", 0);
            fl = null;
            ns.Logoff();
            ns = null;
            GC.Collect();
            return true;
        }

        /// <summary>
        /// Recursive; the sleeptimer counter is local, so each folder counts its own items.
        /// </summary>
        private void IndexFolder(MAPIFolder emailFolder)
        {
            BsonDocument d;
            string bs;

            int sleeptimer = 0;
            // Subfolders are indexed first, depth first, and each one adds to the folder count. A
            // stop request skips the remaining subfolders and this folder's own items.
            foreach (MAPIFolder f in emailFolder.Folders)
            {
                if (_stop)
                {
                    break;
                }
                IndexFolder(f);
                _fldcount++;
            }
            if (_stop)
            {
                return;
            }

            // Any error while reading items ends this folder; mail already saved stays in the
            // database, and the error is added to the run's message.
            try
            {
                foreach (MailItem item in emailFolder.Items.OfType<MailItem>())
                {
                    d = null;
                    // With _check set, an item already indexed under the same EntryID is loaded
                    // and overwritten field by field, keeping its _id and any fields not rewritten
                    // below. Otherwise a new document is built, and Save inserts it.
                    if (_check)
                    {
                        d = things.FindOne(new QueryDocument("emailid", item.EntryID));
                        if (d == null)
                        {
                            d = new BsonDocument();
                        }
                    }
                    else
                    {
                        d = new BsonDocument();
                    }
                    bs = String.Empty;

                    d["objtype"] = "email";
                    d["parent"] = emailFolder.Name;
                    d["fullpath"] = emailFolder.FullFolderPath;
                    d["unread"] = item.UnRead;
                    d["emailid"] = item.EntryID;

                    // The sender name doubles as the document name, and the address is stored only
                    // when a sender name is present.
                    if (item.SenderName != null)
                    {
                        d["name"] = item.SenderName;
                        d["from"] = item.SenderName;
                        if (item.SenderEmailAddress != null)
                        {
                            d["fromaddr"] = item.SenderEmailAddress;
                        }
                    }
                    else
                    {
                        d["name"] = "unknown";
                        d["from"] = "unknown";
                    }

                    if (item.ReceivedByName != null)
                    {
                        d["to"] = item.ReceivedByName;
                    }
                    else
                    {
                        d["to"] = "unknown";
                    }

                    if (item.Subject != null)
                    {
                        d["subject"] = item.Subject;
                        // bs collects the subject and body text that feeds GetKeywords.
                        bs += item.Subject;
                    }
                    else
                    {
                        d["subject"] = "! none !";
                    }

                    d["sent"] = item.SentOn;
                    d["received"] = item.ReceivedTime;
                    // Adds the current UTC offset to local time; at an offset of +2 hours, 10:00
                    // local is stored as 12:00.
                    d["indexedtime"] = DateTime.Now.Add(System.TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now));
                    d["size"] = item.Size;

                    d["version"] = 1;

                    // Bodies in any other format are neither stored nor used for keywords.
                    if (item.BodyFormat == OlBodyFormat.olFormatPlain || item.BodyFormat == OlBodyFormat.olFormatHTML)
                    {
                        bs = bs + " " + item.Body;
                        if (_body)
                        {
                            d["body"] = item.Body;
                        }
                    }

                    if (_keywords)
                    {
                        //add in keywords

                        var k = new BsonArray();
                        Hashtable words = GetKeywords(bs);
                        foreach (string s in words.Keys)
                        {
                            // Each keyword entry holds the word and how many times it occurs.
                            k.Add(new BsonDocument().Add("word", s).Add("count", BsonValue.Create(words[s])));
                        }

                        d["Keywords"] = k;
                    }

                    things.Save(d);
                    _emailcount++;

                    //dereference com object to free memory heap
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(item);
                    // The counter wraps at 50 and triggers on 49, so a collection runs after the
                    // 49th, 99th, 149th item and so on within a folder.
                    if ((sleeptimer = (sleeptimer + 1) % 50) == 49)
                    {
                        GC.Collect(); // at least once every 50 entries
                    }

                    // Checked after the item is saved, so stopping never leaves an item half
                    // written.
                    if (_stop)
                    {
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                _errors += " Error in " + emailFolder.Name + ": " + e.Message;
            }
        }

        /// <summary>
        /// Runs on the worker thread with its own Outlook session. A path whose folders cannot be
        /// resolved is skipped without an error message.
        /// </summary>
        public void IndexEmails()
        {
            var OutlookObj = new Microsoft.Office.Interop.Outlook.ApplicationClass();
            var ns = OutlookObj.GetNamespace("MAPI");
            MAPIFolder folder = null;
            Folders folders = null;
            int fl;
            BsonDocument d;

            foreach (string f in _folders)
            {
                if (_stop)
                {
                    break;
                }
                folders = ns.Folders;
                folder = null;
                // For "Mailbox\Inbox\Work", the loop descends through "Mailbox" and "Inbox", and
                // "Work" is taken as the folder to index.
                _folder = f.Split('\\');
                try
                {
                    for (fl = 0; fl < _folder.Length - 1; fl++)
                    {
                        folders = folders[_folder[fl]].Folders;
                    }
                    folder = folders[_folder[_folder.Length - 1]];
                }
                catch (Exception )
                {
                    //most likely means PST not current 
                }
                if (folder == null)
                {
                    continue;
                }
                //force testing of only new if the folder exists in there
                d = things.FindOne(new QueryDocument("fullpath", new Regex(@"^\\\\" + Regex.Escape(f))));
                // The query above matches documents whose fullpath starts with two backslashes
                // followed by the selected path, the form Outlook's FullFolderPath uses. One match
                // switches the whole selected folder to update mode, overriding any value given
                // through SetCheck.
                if (d != null)
                {
                    _check = true;
                }
                else
                {
                    _check = false;
                }
                // The selected folder itself is counted after its subfolders, so the total covers
                // every folder visited.
                IndexFolder(folder);
                _fldcount++;
            }
            folder = null;
            folders = null;
            ns.Logoff();
            ns = null;
            GC.Collect();
            _message = "Indexed " + _fldcount + " folders and " + _emailcount + " emails." + _errors;
            // Expects SetNotify to have been called before the run reaches this point.
            _noticon.ShowBalloonTip(3000, "Miner Mole Indexer", "EMail indexing finished\n" + _message, ToolTipIcon.Info);
            // Set last, so a caller that sees GetStatus return true reads the final message.
            _done = true;
        }

        /// <summary>
        /// Splits on the separator characters, trims, drops words shorter than two characters or
        /// containing anything but letters after lower-casing, and counts the rest. For example,
        /// "Re: Hello, hello world-2" gives re 1, hello 2, world 1, and "2" is dropped. A stop
        /// request returns the counts gathered so far.
        /// </summary>
        internal Hashtable GetKeywords(string text)
        {
            Hashtable kws = new Hashtable();

            //split into words and count those made only of letters
            var words = text.Split(splitchars);
            string p;
            string key;

            foreach (var wrd in words)
            {
                if (_stop)
                {
                    break;
                }
                p = wrd.Trim();
                if (p.Length < 2)
                {
                    continue;
                }
                key = p.ToLower();
                // Line breaks and tabs are not separators, so a word joined to the next by a line
                // break contains them and is skipped.
                if (nonLetter.IsMatch(key))
                {
                    continue;
                }
                if (kws.ContainsKey(key))
                {
                    kws[key] = (int)(kws[key]) + 1;
                }
                else
                {
                    kws[key] = 1;
                }
            }
            return kws;
        }
    }
}
