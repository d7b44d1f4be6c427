/*
 * Walks an address range given as "from - to" on a background thread, pings each address, and for
 * every host that answers saves a computer document and one folder document per disk share into
 * the things collection. Indexer first writes the field definitions to the keys collection and
 * then starts the worker. Callers poll GetStatus, GetPosition and GetMessage while the worker
 * updates the shared _done, _progr and _message fields; Stop sets a flag that the worker reads
 * between addresses. Hosts and shares are found by running the external ping.exe and net.exe
 * commands and parsing their text output.
 */
using System;
using System.Threading;
using System.Collections;
using System.Linq;

using MongoDB.Bson;
using MongoDB.Driver;
using MongoDB.Driver.Builders;

using System.IO;
using System.Windows.Forms;

using minermoleGUIcs.Data;

namespace minermoleGUIcs.Indexers
{
    class NetIndexer : Indexer_I
    {
        /// <summary>
        /// keys receives the field definitions from IndexKeysNet; things receives the computer and
        /// folder documents written by IndexNet.
        /// </summary>
        MongoCollection<BsonDocument> keys;
        MongoCollection<BsonDocument> things;

        /// <summary>
        /// These fields are shared between the caller's thread and the worker: the worker writes
        /// _message, _done and _progr, and the caller sets _stop through Stop.
        /// </summary>
        Thread _thread;
        String _message;
        bool _done;
        bool _stop;
        int _progr;

        /// <summary>
        /// Trimmed halves of the options string; they are turned into start and end addresses only
        /// once the worker starts.
        /// </summary>
        string _from;
        string _to;

        private NotifyIcon _noticon;

        #region Interface methods

        /// <summary>
        /// Returns right after starting the worker, so results must be polled. On a malformed range
        /// or a failed key save it returns without starting a thread, and GetStatus is already true
        /// with the error text in GetMessage.
        /// </summary>
        public void Indexer (MongoCollection<BsonDocument> key, MongoCollection<BsonDocument> what, string options, string path)
        {
            keys = key;
            things = what;
            _done = false;
            
            // Expects exactly one '-': "A - B" gives "A" and "B" after trimming, while zero dashes
            // or several dashes are rejected.
            String[] tmp = options.Split('-');
            if (tmp.Length == 2)
            {
                _from = tmp[0].Trim();
                _to = tmp[1].Trim();
            } else {
                _done = true;
                _message = "Invalid IP range definition!!!";
                return;
            }

            if (!IndexKeysNet())
            {
                _done = true;
                _message = "Indexing key save error!";
                return;
            }

            _thread = new Thread(IndexNet);
            _thread.Start();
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
        /// Only requests a stop. The worker notices it after the current ping finishes, then still
        /// writes its summary and sets _done.
        /// </summary>
        public void Stop()
        {
            _stop = true;
        }

        public void SetNotify (NotifyIcon not)
        {
            _noticon = not;
        }
        #endregion

        #region Proprietary functions

        /// <summary>
        /// Upserts by name. When a key with the same name exists, its _id is copied into d so Save
        /// replaces that document instead of adding a second one with the same name.
        /// </summary>
        private void SaveKey (BsonDocument d)
        {
            QueryComplete query = Query.EQ("name", d["name"]);
            BsonDocument item = keys.FindOne(query);
            if (item != null)
            {
                d["_id"] = item["_id"];
                keys.Save(d);
            } else {
                keys.Insert(d);
            }
        }

        /// <summary>
        /// Writes a fixed set of field definitions, each with an order number, a field name, a type
        /// and a display description. Running it again replaces the stored definitions by name, and
        /// any exception during the saves makes it return false.
        /// </summary>
        public bool IndexKeysNet ()
        {
            try
            {
                BsonDocument key;

                //TYPE
                key = new BsonDocument();
                key["order"] = 1;
                key["name"] = "objtype";
                key["type"] = "string";
                key["description"] = "Type (file, folder)";

                SaveKey(key);

                //NAME
                key = new BsonDocument();
                key["order"] = 2;
                key["name"] = "name";
                key["type"] = "string";
                key["description"] = "Name";

                SaveKey(key);

                //EXTENSION
                key = new BsonDocument();
                key["order"] = 3;
                key["name"] = "type";
                key["type"] = "string";
                key["description"] = "File extension (ex.: .jpg)";

                SaveKey(key);

                //SIZE
                key = new BsonDocument();
                key["order"] = 4;
                key["name"] = "size";
                key["type"] = "number";
                key["description"] = "Size";

                SaveKey(key);

                //FULL NAME
                key = new BsonDocument();
                key["order"] = 5;
                key["name"] = "fullname";
                key["type"] = "string";
                key["description"] = "Full file name";

                SaveKey(key);

                //PARENT
                key = new BsonDocument();
                key["order"] = 6;
                key["name"] = "parent";
                key["type"] = "string";
                key["description"] = "Folder";

                SaveKey(key);

                //FULL PATH
                key = new BsonDocument();
                key["order"] = 7;
                key["name"] = "fullpath";
                key["type"] = "string";
                key["description"] = "Full path name";

                SaveKey(key);

                //DATE
                key = new BsonDocument();
                key["order"] = 23;
                key["name"] = "indexedtime";
                key["type"] = "datetime";
                key["description"] = "Indexed time";

                SaveKey(key);

                //INDEXED ROOT
                key = new BsonDocument();
                key["order"] = 23;
                key["name"] = "indexedroot";
                key["type"] = "bool";
                key["description"] = "Indexed root";

                SaveKey(key);

                //ZIPPED
                key = new BsonDocument();
                key["order"] = 99;
                key["name"] = "zipped";
                key["type"] = "bool";
                key["description"] = "In archive";

                SaveKey(key);

                //IP
                key = new BsonDocument();
                key["order"] = 800;
                key["name"] = "ip";
                key["type"] = "string";
                key["description"] = "IP";

                SaveKey(key);

                //COUNT
                key = new BsonDocument();
                key["order"] = 801;
                key["name"] = "count";
                key["type"] = "number";
                key["description"] = "Share count";

                SaveKey(key);

                //VERSION
                key = new BsonDocument();
                key["order"] = 999;
                key["name"] = "version";
                key["type"] = "number";
                key["description"] = "Version";

                SaveKey(key);

                key = new BsonDocument();
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Iterates i from from.GetIp(3) to to.GetIp(3) inclusive. Each address is always built
        /// from the first three components of the start address, so the end address contributes
        /// only its last component.
        /// </summary>
        public void IndexNet ()
        {
            IP from = new IP(_from);
            IP to = new IP(_to);
            
            bool online;
            
            int onlinecount = 0;
            int count = 0;
            int timeout = 1000;

            // t is the span used for progress; for a range from 10 to 20 it is 10. When the start
            // is above the end the loop runs zero times and the message becomes "Indexed 0".
            int t = to.GetIp(3) - from.GetIp(3);
            for (int i = from.GetIp(3); i <= to.GetIp(3); i++)
            {
                IP nip = new IP(from.GetIp(0), from.GetIp(1), from.GetIp(2), i);
                online = Ping(nip, timeout);
                // Checked after the ping, so a stop request leaves the address just pinged
                // unsaved.
                if (_stop)
                    break;
                if (online)
                {
                    String name;
                    System.Net.IPHostEntry lookup;

                    // A failed reverse lookup falls back to the address text, so the computer is
                    // still saved under a name.
                    try
                    {
                        lookup = System.Net.Dns.GetHostEntry(nip.ToString());
                        name = lookup.HostName;
                    }
                    catch {
                        name = nip.ToString();
                    }

                    BsonDocument computer = new BsonDocument();
                    computer["objtype"] = "computer";
                    computer["ip"] = nip.ToString();
                    // Looks up an existing computer by objtype and ip. Reusing the found document
                    // keeps its _id, so the later Save updates it; otherwise a fresh document is
                    // built and Save inserts it.
                    computer = things.FindOne(new QueryDocument(computer));
                    if (computer == null)
                    {
                        computer = new BsonDocument();
                        computer["objtype"] = "computer";
                        computer["ip"] = nip.ToString();
                    }
                    computer["name"] = name;
                    // Name and fullname are rewritten on every scan, so a host that now resolves
                    // to a different name overwrites the stored one.
                    computer["fullname"] = "\\\\"+name;
                    computer["indexedtime"] = System.DateTime.Now.Add(TimeZone.CurrentTimeZone.GetUtcOffset(System.DateTime.Now));

                    ArrayList shares = Scan4Shares(nip);
                    if (shares.Count > 0)
                    {
                        foreach (String s in shares)
                        {
                            BsonDocument folder = new BsonDocument();
                            folder["objtype"] = "folder";
                            folder["name"] = s;
                            folder["fullname"] = "\\\\"+name+"\\"+s;
                            // Folders are matched on objtype, name and fullname, so the same share
                            // on a host whose name changed is saved as a new document.
                            folder = things.FindOne(new QueryDocument(folder));
                            if (folder == null)
                            {
                                folder = new BsonDocument();
                                folder["objtype"] = "folder";
                                folder["name"] = s;
                                folder["fullname"] = "\\\\"+name+"\\"+s;
                            }
                            folder["parent"] = name;
                            folder["fullpath"] = "\\\\"+name;
                            folder["indexedtime"] = System.DateTime.Now.Add(TimeZone.CurrentTimeZone.GetUtcOffset(System.DateTime.Now));
                            folder["zipped"] = false;
                            // Keeps any size already stored on a found document and starts only
                            // new folders at 0.
                            if (!folder.Names.Contains("size"))
                                folder["size"] = 0;
                            folder["version"] = 1;

                            things.Save(folder);
                        }
                    }

                    // count records the number of share names found, which is 0 when no output
                    // line mentions "Disk".
                    computer["count"] = shares.Count;
                    computer["version"] = 1;
                    things.Save(computer);

                    onlinecount++;
                }
                // Gives the percentage of the span done before this address is counted. With t =
                // 10, the sixth address (count 5) gives 50 and the last (count 10) gives 100; a
                // single-address range (t = 0) reports 100.
                _progr = t > 0 ? (count * 100) / t : 100;
                count++;
            }

            _message = "Indexed "+onlinecount;
            _done = true;

            // Shows the balloon for 3000 ms; the icon has to be set through SetNotify before the
            // worker reaches this point.
            _noticon.ShowBalloonTip(3000, "Miner Mole Indexer", "Indexing finished\n" + _message, ToolTipIcon.Info);
        }

        //Find shares on IP
        public ArrayList Scan4Shares (IP dst)
        {
            // Each line of net view output that contains "Disk" yields a share name: the text
            // before the first "Disk", trimmed. For example, "Public     Disk" gives "Public".
            string r = NetView(dst);
            String[] res = r.Split('\n');

            ArrayList shareList = new ArrayList();
            foreach (String s in res)
            {
                if (s.Contains("Disk"))
                {
                    String s1 = s.Substring(0, s.IndexOf("Disk"));
                    s1 = s1.Trim();
                    shareList.Add(s1);
                }
            }
            return shareList;
        }

        private String NetView(IP dst)
        {
            // Runs net.exe view against the address without a window and returns everything it
            // printed to standard output.
            string sPath = "net.exe";

            String args = "view "+dst;
            System.Diagnostics.Process proc = new System.Diagnostics.Process();

            proc.StartInfo.FileName = sPath;
            proc.StartInfo.Arguments = args;
            proc.StartInfo.UseShellExecute = false;
            proc.StartInfo.CreateNoWindow = true;
            proc.StartInfo.RedirectStandardOutput = true;
            proc.Start();
            proc.WaitForExit();

            string result = proc.StandardOutput.ReadToEnd();

            proc.Close();

            return result;
        }

        // Ping check
        private bool Ping(IP dst, int timeout)
        {
            string sPath = "ping.exe";

            // Sends a single echo request (-n 1) with the given timeout in milliseconds (-w)
            // through ping.exe.
            String args = "-n 1 -w " + timeout.ToString() + " " + dst;
            System.Diagnostics.Process proc = new System.Diagnostics.Process();

            proc.StartInfo.FileName = sPath;
            proc.StartInfo.Arguments = args;
            proc.StartInfo.UseShellExecute = false;
            proc.StartInfo.CreateNoWindow = true;
            proc.StartInfo.RedirectStandardOutput = true;
            proc.Start();
            proc.WaitForExit();

            string result = proc.StandardOutput.ReadToEnd();
            
            // Only output containing "(100% loss)" counts as offline; any other output, including
            // error text, is treated as online.
            if (result.Contains("(100% loss)"))
            {
                proc.Close();
                return false;
            }
            proc.Close();

            return true;
        }
        #endregion
    }
}
