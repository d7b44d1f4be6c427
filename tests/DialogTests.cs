/*
 * Drives the program's dialogs through their own controls: the query builder, the detail view
 * field preferences, the indexer control and the preferences form. Each test checks what the
 * dialog writes to the query, the settings or the database. Controls are found by name with Find,
 * and private click handlers are called through reflection. Tests that change settings or the
 * config file save the old value and write it back in a finally block. Application.DoEvents pumps
 * messages while background indexing finishes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using minermoleGUIcs.Data;
using minermoleGUIcs.Forms;
using minermoleGUIcs.Indexers;
using MongoDB.Bson;
using MongoDB.Driver;
using Xunit;

namespace minermoleGUIcs.Tests
{
    public class DialogTests
    {
        /// <summary>
        /// Binding flags for reaching the forms' private instance handlers, such as btRecon_Click
        /// and btSave_Click.
        /// </summary>
        private const BindingFlags Own = BindingFlags.NonPublic | BindingFlags.Instance;
        private readonly minermoleBL _bl = TestDb.Connect();

        private static T Find<T>(Control form, string name) where T : Control
        {
            // Searches nested controls and takes the first match. A missing name throws
            // IndexOutOfRangeException.
            return (T)form.Controls.Find(name, true)[0];
        }

        private QueryBuilder NewQueryBuilder()
        {
            FileIndexer fi = new FileIndexer();
            fi.SetColl(_bl.keys, _bl.things);
            // Keys are indexed first so that PopulateFromDB finds key names and types in the
            // database.
            fi.IndexKeys();
            QueryBuilder qb = new QueryBuilder();
            qb.PopulateFromDB();
            qb.Show();
            return qb;
        }

        private static void AddRow(QueryBuilder qb, string field, string op, string value)
        {
            Find<ComboBox>(qb, "cbField").Text = field;
            Find<ComboBox>(qb, "cbOperator").SelectedItem = op;
            Find<TextBox>(qb, "tbValue").Text = value;
            // Each row is entered as a user would: field, operator, value, then Add.
            Find<Button>(qb, "btAdd").PerformClick();
        }

        [Fact]
        public void QueryBuilderRowsConvertValuesByOperatorAndKeyType()
        {
            QueryBuilder qb = NewQueryBuilder();
            // like turns the value into a case-insensitive regex, while regex (further down) gives
            // a case-sensitive one.
            AddRow(qb, "name", "like", "rep.*");
            AddRow(qb, "type", "=", ".txt");
            // 10 fits an Int32, but 3000000000 is above Int32.MaxValue (2147483647) and becomes an
            // Int64. Both size rows merge into one document with $gte and $lt.
            AddRow(qb, "size", ">=", "10");
            AddRow(qb, "size", "<", "3000000000");
            // version gets a double, 1.5.
            AddRow(qb, "version", "<=", "1.5");
            // The date text is expected back as UTC.
            AddRow(qb, "timesfull.mtime", ">", "2024-01-02 03:04:05");
            // in splits the value at commas and trims each part, giving file and folder.
            AddRow(qb, "objtype", "in", "file, folder");
            // exists ignores the empty value and gives $exists true.
            AddRow(qb, "attr", "exists", "");
            AddRow(qb, "Hash", "regex", "^ab");
            // json parses the value as it stands.
            AddRow(qb, "InGrid", "json", "{\"$in\": [true]}");
            // yes turns into true for zipped.
            AddRow(qb, "zipped", "=", "yes");

            BsonDocument expected = new BsonDocument
            {
                { "name", new BsonRegularExpression("rep.*", "i") },
                { "type", ".txt" },
                { "size", new BsonDocument { { "$gte", new BsonInt32(10) }, { "$lt", new BsonInt64(3000000000L) } } },
                { "version", new BsonDocument("$lte", 1.5) },
                { "timesfull.mtime", new BsonDocument("$gt", new DateTime(2024, 1, 2, 3, 4, 5, DateTimeKind.Utc)) },
                { "objtype", new BsonDocument("$in", new BsonArray { "file", "folder" }) },
                { "attr", new BsonDocument("$exists", true) },
                { "Hash", new BsonRegularExpression("^ab") },
                { "InGrid", new BsonDocument("$in", new BsonArray { true }) },
                { "zipped", true },
            };
            // The two sides are compared as JSON text, so element order and the number types
            // written must both match.
            Assert.Equal(expected.ToJson(), new BsonDocument(qb.Query.Elements).ToJson());
            // The same operator twice on one field cannot share a document.
            AddRow(qb, "InGrid", "json", "{\"$in\": [false], \"$exists\": true}");
            // The $and array holds just the new row's document.
            Assert.Equal(new BsonArray { new BsonDocument("InGrid", new BsonDocument { { "$in", new BsonArray { false } }, { "$exists", true } }) }, qb.Query["$and"]);
        }

        [Fact]
        public void QueryBuilderShowsQueriesAndTakesCloudKeys()
        {
            QueryBuilder qb = NewQueryBuilder();
            ListView rows = Find<ListView>(qb, "lvQuery");
            QueryDocument set = new QueryDocument
            {
                { "fullpath", @"C:\my (data)" },
                { "size", new BsonDocument { { "$gt", 5 }, { "$lt", 100 } } },
                { "name", new Regex("a", RegexOptions.IgnoreCase) },
                { "Keywords", new BsonDocument("$elemMatch", new BsonDocument("count", 2)) },
            };
            // Setting Query fills the rows: the two bounds on size become two rows, and $elemMatch
            // shows only as json. Reading Query back gives the same document.
            qb.Query = set;
            qb.Sort = new SortByDocument { { "objtype", -1 }, { "name", 1 } };
            Assert.Equal(set, qb.Query);
            Assert.Equal(new[] { "fullpath = C:\\my (data)", "size > 5", "size < 100", "name like a", "Keywords json" },
                rows.Items.Cast<ListViewItem>().Select(r => r.Text + " " + r.SubItems[1].Text + (r.SubItems[1].Text == "json" ? "" : " " + r.SubItems[2].Text)));
            // cbSort shows only the first sort key.
            Assert.Equal("objtype", Find<ComboBox>(qb, "cbSort").Text);

            // Modify sets objtype to file, and a String key with a document replaces size's
            // condition. GroupBy leaves the query as it was.
            qb.AddKey(new Key(KeyType.Modify, "objtype", "file", null));
            qb.AddKey(new Key(KeyType.String, "size", "Size", new QueryDocument("$in", new BsonArray { 1, 2 })));
            qb.AddKey(new Key(KeyType.GroupBy, "name", "dupl", null));
            // A Datetime key with -1 replaces the two-key sort with name descending.
            qb.AddKey(new Key(KeyType.Datetime, "name", "Name", -1));
            // After these calls, fullpath is a regex anchored at the start that matches the path
            // itself or anything under it, with the space and parentheses escaped.
            Assert.Equal(new QueryDocument
            {
                { "name", new BsonRegularExpression("a", "i") },
                { "Keywords", new BsonDocument("$elemMatch", new BsonDocument("count", 2)) },
                { "fullpath", new BsonRegularExpression(@"^C:\\my\ \(data\)($|[\\/])") },
                { "objtype", "file" },
                { "size", new BsonDocument("$in", new BsonArray { 1, 2 }) },
            }, qb.Query);
            Assert.Equal(new SortByDocument("name", -1), qb.Sort);

            // NewQuery replaces the whole query with type .mp3.
            qb.AddKey(new Key(KeyType.NewQuery, "type", "File extension", ".mp3"));
            qb.Limit = 25;
            QueryDocument done = null;
            SortByDocument doneSort = null;
            int doneLimit = 0;
            // When Search is clicked, QueryDone receives the query, the sort and the limit.
            qb.QueryDone = (q, s, l) => { done = q; doneSort = s; doneLimit = l; };
            Find<Button>(qb, "btSearch").PerformClick();
            Assert.Equal(new QueryDocument("type", ".mp3"), done);
            Assert.Equal(new SortByDocument("name", -1), doneSort);
            Assert.Equal(25, doneLimit);

            // The main window keeps the instance: closing only hides it.
            qb.Close();
            Assert.False(qb.IsDisposed);
            Assert.False(qb.Visible);
            qb.Dispose();
        }

        [Fact]
        public void DetailViewPrefsStringIsReadBackByGetFields()
        {
            FileIndexer fi = new FileIndexer();
            fi.SetColl(_bl.keys, _bl.things);
            fi.IndexKeys();
            string saved = ConfigEditor.ReadSetting("detailview");
            try
            {
                // Three fields as key/width, one of which names no key.
                ConfigEditor.WriteSetting("detailview", "size/120,nosuchkey/50,name/200");
                DetailViewPrefs dv = new DetailViewPrefs();
                dv.PopulateFields("detailview");
                dv.Show();
                ListView lv = Find<ListView>(dv, "lvFields");
                List<ListViewItem> items = lv.Items.Cast<ListViewItem>().ToList();
                // Saved fields come first, in their saved order and checked, the unknown one
                // included. The other keys follow unchecked, objtype first.
                Assert.Equal(new[] { "size", "nosuchkey", "name", "objtype" }, items.Take(4).Select(i => i.Text));
                Assert.Equal(new[] { true, true, true, false }, items.Take(4).Select(i => i.Checked));
                items[0].Checked = false;
                ListViewItem type = items.First(i => i.Text == "type");
                type.Checked = true;
                type.Selected = true;
                // Messages are pumped so the selection is handled before numWidth sets the width
                // of type.
                Application.DoEvents();
                Find<NumericUpDown>(dv, "numWidth").Value = 60;
                ConfigEditor.WriteSetting("detailview", dv.GetString());
                dv.Dispose();

                // size, now unchecked, is gone. The unknown key, though still checked, is not
                // among the fields that GetFields returns.
                Assert.Equal(new[] { "name/200", "type/60" },
                    Program._view.GetFields("detailview").Select(f => f.key + "/" + f.length));
            }
            finally
            {
                ConfigEditor.WriteSetting("detailview", saved);
            }
        }

        [Fact]
        public void IndexerControlRunsAFileIndexerToTheEnd()
        {
            string top = TestDb.NewFolder();
            // The tree holds 2 files and 2 folders.
            Directory.CreateDirectory(Path.Combine(top, "sub"));
            File.WriteAllText(Path.Combine(top, "a.txt"), "a");
            File.WriteAllText(Path.Combine(top, "sub", "b.txt"), "b");
            FileIndexer fi = new FileIndexer();
            fi.SetNotify(new NotifyIcon());
            fi.Depth = _bl.DefaultDepth;
            IndexerControl ic = new IndexerControl { Parameters = top, Indexer = fi, Help = "All files." };
            ic.Show();
            Find<Button>(ic, "btStart").PerformClick();
            Label message = Find<Label>(ic, "lblMessage");
            Stopwatch sw = Stopwatch.StartNew();
            // Indexing finishes after the Start click returns, so the loop pumps messages until
            // the message begins with Indexed or 30 seconds pass.
            while (!message.Text.StartsWith("Indexed") && sw.Elapsed.TotalSeconds < 30)
                Application.DoEvents();
            Assert.Equal("Indexed 2 files and 2 folders.", message.Text);
            Assert.Equal(100, Find<ProgressBar>(ic, "progressBar1").Value);
            // A finished run leaves the bar at 100 and Stop disabled.
            Assert.False(Find<Button>(ic, "btStop").Enabled);
            Assert.NotNull(_bl.things.FindOne(new QueryDocument("name", "b.txt")));
            ic.Dispose();
            // Refreshing the last query, as its menu item does, passes over a file deleted since.
            File.Delete(Path.Combine(top, "a.txt"));
            _bl.LastQuery = new QueryDocument("objtype", "file");
            // The query mode reindexes what LastQuery selects.
            fi.Indexer(_bl.keys, _bl.things, "", "query");
            sw.Restart();
            // GetStatus turns true once the run is done.
            while (!fi.GetStatus() && sw.Elapsed.TotalSeconds < 30)
                Application.DoEvents();
            System.Threading.Thread.Sleep(200); // the worker shows its balloon after reporting done
            Assert.Equal("Indexed 3 files and 2 folders.", fi.GetMessage());
        }

        [Fact]
        public void PreferencesOkWritesTheSettingsTheNextStartReadsAndReconnectOpensTheNamedDatabase()
        {
            // The program's own config file is saved whole, because Save writes into it.
            string config = typeof(Program).Assembly.Location + ".config", saved = File.ReadAllText(config);
            _bl.things.Insert(new BsonDocument("name", "first"));
            try
            {
                using (Pref pref = new Pref())
                {
                    // The text colour, the depth and the database name are set straight on the
                    // controls.
                    Find<Button>(pref, "btTextColor").BackColor = Color.FromArgb(255, 1, 2, 3);
                    Find<NumericUpDown>(pref, "numDepth").Value = 3;
                    Find<TextBox>(pref, "tbDBName").Text = "other";
                    // Reconnecting opens the database named other, which is empty, so things
                    // counts 0 and the next insert goes into it.
                    typeof(Pref).GetMethod("btRecon_Click", Own).Invoke(pref, new object[] { null, EventArgs.Empty });
                    Assert.Equal(0, _bl.things.Count());
                    _bl.things.Insert(new BsonDocument("name", "second"));
                    typeof(Pref).GetMethod("btSave_Click", Own).Invoke(pref, new object[] { null, EventArgs.Empty });
                }
                // The live instance sees depth 3 at once.
                Assert.Equal(3, _bl.DefaultDepth);
                // A new minermoleBL reading the config also gets depth 3 and opens other, which
                // holds only second.
                using (minermoleBL next = new minermoleBL(typeof(Program).Assembly.Location))
                {
                    Assert.Equal(3, next.DefaultDepth);
                    Assert.Equal("second", (string)Assert.Single(next.things.FindAll().ToList())["name"]);
                }
                ListView list = new ListView();
                // LoadPrefs applies the saved text colour as the list's ForeColor.
                Program._view.LoadPrefs(list);
                Assert.Equal(Color.FromArgb(255, 1, 2, 3).ToArgb(), list.ForeColor.ToArgb());
            }
            finally
            {
                File.WriteAllText(config, saved);
            }
        }
    }
}
