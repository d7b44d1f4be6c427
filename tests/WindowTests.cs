/*
 * Drives the main minermole window through its private fields and event handlers, by reflection,
 * against a fresh index built for each test. The constructor fills a temporary "top" folder,
 * indexes it as a root through FileIndexer, and only then builds the form. Dispose gets rid of the
 * form and writes back any settings changed through Setting. Get and Call reach the form's members
 * by name, and TestDb.Answer closes the modal dialogs a handler raises, in order. Each test then
 * checks the list rows, columns, buttons, the index or the disk after sorting, paging, grouping,
 * searching, deleting, copying or watching.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using minermoleGUIcs.Indexers;
using MongoDB.Bson;
using MongoDB.Driver;
using minermoleVW;
using Xunit;

namespace minermoleGUIcs.Tests
{
    /// <summary>
    /// The main window over a folder "top" indexed from the command line as an indexed root: sub/,
    /// a.jpg, b.txt, c.txt, d.zip and e.txt of 1, 2, 3, 4 and 100 bytes.
    /// </summary>
    public class WindowTests : IDisposable
    {
        /// <summary>
        /// Only private instance members are matched, so Get and Call reach designer fields and
        /// handlers. A renamed member fails at run time in the lookup, not at compile time.
        /// </summary>
        private const BindingFlags Own = BindingFlags.NonPublic | BindingFlags.Instance;
        /// <summary>
        /// Field initializers run before the constructor body, so each test gets a new data folder
        /// and a new Program._bl before anything is indexed. Program._bl is static and shared,
        /// which is why the assembly turns off parallel tests.
        /// </summary>
        private readonly minermoleBL _bl = TestDb.Connect();
        private readonly string _top;
        private readonly minermole _form;
        /// <summary>
        /// Holds the value each setting had before the test, keyed by setting name. Only the first
        /// write of a key records it, so several writes still restore the value from before the
        /// test.
        /// </summary>
        private readonly Dictionary<string, string> _saved = new Dictionary<string, string>();

        public WindowTests()
        {
            // The folder is nested in a fresh temporary folder so that its own name is exactly
            // "top", which the toolbar button and OpenRoot look for.
            _top = Path.Combine(TestDb.NewFolder(), "top");
            Directory.CreateDirectory(Path.Combine(_top, "sub"));
            // size++ gives a.jpg 1, b.txt 2, c.txt 3 and d.zip 4 bytes, and e.txt gets 100. So the
            // .txt files total 105 and all files 110, as GroupAndTotalsFillTheirOwnColumns
            // expects.
            int size = 1;
            foreach (string n in new[] { "a.jpg", "b.txt", "c.txt", "d.zip" })
                File.WriteAllText(Path.Combine(_top, n), new string('x', size++));
            File.WriteAllText(Path.Combine(_top, "e.txt"), new string('x', 100));
            // The list file names one root per line. IndexList reads it with the "/l" switch, the
            // way the command line indexes roots.
            string list = Path.Combine(TestDb.NewFolder(), "list.txt");
            File.WriteAllText(list, _top + "\n");
            FileIndexer fi = new FileIndexer();
            // The indexer writes into the same keys and things collections that the form reads
            // through Program._bl, and it uses the business layer's default depth.
            fi.SetColl(_bl.keys, _bl.things);
            fi.IndexKeys();
            fi.Depth = _bl.DefaultDepth;
            fi.IndexList(list, "/l");
            // The form is built after indexing, so its first view already has top among the
            // indexed roots.
            _form = new minermole();
        }

        public void Dispose()
        {
            // Settings are written back after the form is disposed. A key gets back whatever
            // ReadSetting returned before the first change.
            _form.Dispose();
            foreach (KeyValuePair<string, string> s in _saved)
                ConfigEditor.WriteSetting(s.Key, s.Value);
        }

        /// <summary>Writes a setting, which Dispose restores.</summary>
        private void Setting(string key, string value)
        {
            if (!_saved.ContainsKey(key))
                _saved[key] = ConfigEditor.ReadSetting(key);
            ConfigEditor.WriteSetting(key, value);
        }

        private T Get<T>(string field)
        {
            // GetField returns null for an unknown name, so a wrong name throws
            // NullReferenceException here. The cast throws if the field is not a T.
            return (T)typeof(minermole).GetField(field, Own).GetValue(_form);
        }

        private object Call(string method, params object[] args)
        {
            // An overload is picked by name and parameter count only. Single throws when none, or
            // more than one, has that count. A null sender is passed through as given.
            return typeof(minermole).GetMethods(Own).Single(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(_form, args);
        }

        private ListView List { get { return Get<ListView>("listView1"); } }

        /// <summary>
        /// The item texts in display order. Rows show names without extensions, such as "a" for
        /// a.jpg.
        /// </summary>
        private string[] Names { get { return List.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray(); } }

        private void OpenRoot()
        {
            // The indexed-roots toolbar holds one button per root besides "Indexed". Clicking
            // "top" lists that folder's contents.
            ToolStripItem root = Get<ToolStrip>("tsIndexed").Items.Cast<ToolStripItem>().Single(i => i.Text == "top");
            root.PerformClick();
        }

        [Fact]
        public void RootButtonListsTheFolderWithDetailColumnsIconsAndSortArrow()
        {
            _form.Show();
            // Before any navigation, the path box reads "Indexed" and the list holds only the
            // roots.
            Assert.Equal("Indexed", Get<TextBox>("tbCurDir").Text);
            Assert.Equal(new[] { "top" }, Names);
            OpenRoot();
            Assert.Equal(_top, Get<TextBox>("tbCurDir").Text);
            Assert.True(Get<ToolStripButton>("tsbtBack").Enabled);
            // Columns and widths from the detailview setting, the document key in each Tag.
            Assert.Equal(new object[] { "name", "type", "size", "fullpath" }, List.Columns.Cast<ColumnHeader>().Select(c => c.Tag));
            // The widths come from the same detailview setting that supplies the keys in each Tag.
            Assert.Equal(new[] { 200, 60, 120, 300 }, List.Columns.Cast<ColumnHeader>().Select(c => c.Width));
            Assert.Equal(new[] { "sub", "a", "b", "c", "d", "e" }, Names);
            // Base icons: folder 0, image 2, archive 6, text 9.
            Assert.Equal(new[] { 0, 2, 9, 9, 6, 9 }, List.Items.Cast<ListViewItem>().Select(i => i.ImageIndex));
            // All six rows fit on one page, so the paging buttons stay off.
            Assert.False(Get<ToolStripButton>("tsbtNext").Enabled || Get<ToolStripButton>("tsbtPrev").Enabled || Get<ToolStripButton>("tsbtAll").Enabled);

            // The first click on the size column sorts ascending. Sizes already rise in name order
            // (sub, then 1, 2, 3, 4, 100), so the order stays the same and the header gains "
            // ˆ". The second click reverses the order and shows "   ˇ".
            Call("listView1_ColumnClick", List, new ColumnClickEventArgs(2));
            Assert.Equal(new[] { "sub", "a", "b", "c", "d", "e" }, Names);
            Assert.EndsWith("   ˆ", List.Columns[2].Text);
            Call("listView1_ColumnClick", List, new ColumnClickEventArgs(2));
            Assert.Equal(new[] { "e", "d", "c", "b", "a", "sub" }, Names);
            // Refresh keeps both the order and the arrow, and only one header carries an arrow.
            Get<ToolStripButton>("tsbtRefresh").PerformClick();
            Assert.Equal(new[] { "e", "d", "c", "b", "a", "sub" }, Names);
            Assert.EndsWith("   ˇ", List.Columns[2].Text);
            Assert.Single(List.Columns.Cast<ColumnHeader>(), c => c.Text.EndsWith("ˆ") || c.Text.EndsWith("ˇ"));

            // A row without the parent of a dotted key keeps the later columns in place, and a
            // column of dates and empty cells sorts.
            BsonDocument a = _bl.things.FindOne(new QueryDocument("name", "a.jpg"));
            // Only a.jpg gets an Image subdocument. Every other row lacks the parent of the
            // Image.Width column.
            a["Image"] = new BsonDocument("Width", 8);
            _bl.things.Save(a);
            // SavetoGrid is applied only to a.jpg and e.txt, so the InGridTime column has dates in
            // two rows and blank cells in the other four.
            _bl.SavetoGrid(a);
            _bl.SavetoGrid(_bl.things.FindOne(new QueryDocument("name", "e.txt")));
            _bl.keys.Insert(new BsonDocument { { "order", 30 }, { "name", "Image.Width" }, { "type", "number" }, { "description", "Image: Width" } });
            // Here b's size sits in sub-item 3, after the Image.Width cell it lacks. "2  (2 B)" is
            // the raw size, two spaces, then the readable size.
            Setting("detailview", "name/200,InGridTime/130,Image.Width/80,size/120");
            Get<ToolStripButton>("tsbtRefresh").PerformClick();
            Assert.Equal("2  (2 B)", List.Items.Cast<ListViewItem>().Single(i => i.Text == "b").SubItems[3].Text);
            // Sorting ascending and then descending over dates mixed with blanks must not drop any
            // of the six rows.
            Call("listView1_ColumnClick", List, new ColumnClickEventArgs(1));
            Call("listView1_ColumnClick", List, new ColumnClickEventArgs(1));
            Assert.Equal(6, List.Items.Count);
        }

        [Fact]
        public void ThumbnailsViewShowsAPicturesThumbnail()
        {
            // A PNG of 8×6 pixels, in Base64, becomes the entry's generated thumbnail under
            // Image.Thumbnail.
            BsonDocument a = _bl.things.FindOne(new QueryDocument("type", ".jpg"));
            using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(8, 6))
            using (MemoryStream ms = new MemoryStream())
            {
                bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                a["Image"] = new BsonDocument("Thumbnail", Convert.ToBase64String(ms.ToArray()));
            }
            // EXIF without an embedded thumbnail: the generated one under Image is shown.
            a["EXIF"] = new BsonDocument("Make", "Canon");
            _bl.things.Save(a);
            _form.Show();
            // With no answers queued, any dialog that opens while the view changes is closed with
            // Abort.
            using (TestDb.Answer())
            {
                // Details view first, then thumbnails.
                OpenRoot();
                Call("thumbnailsToolStripMenuItem_Click", null, EventArgs.Empty);
            }
            // The 16 base icons come first; a thumbnail takes a slot after them.
            Assert.True(List.Items.Cast<ListViewItem>().Single(i => ((BsonDocument)i.SubItems[0].Tag)["_id"] == a["_id"]).ImageIndex >= 16);
        }

        [Fact]
        public void QueryMenuActsOnTheQueryAfterRightClicksInTheList()
        {
            _form.Show();
            OpenRoot();
            // This selects the second row, so the menu has a selected item to act on.
            List.Items[1].Selected = true;
            ContextMenuStrip menu = Get<ContextMenuStrip>("ctxtMenuListView");
            for (int i = 0; i < 2; i++)
            {
                // A right-click in the list (WM_CONTEXTMENU) opens the menu for the selection.
                Message m = Message.Create(List.Handle, 0x007B, List.Handle, (IntPtr)0x00500050);
                // WndProc is protected on Control, so it is invoked by reflection to make the
                // ListView handle the message directly.
                typeof(Control).GetMethod("WndProc", Own).Invoke(List, new object[] { m });
                // The _ctx4ListView flag tells whether the open menu belongs to the list. The
                // btDoQuery click reopens the same menu with the flag cleared, for the query. Two
                // passes check that the flag switches both ways.
                Assert.True(menu.Visible && Get<bool>("_ctx4ListView"));
                menu.Close();
                Get<Button>("btDoQuery").PerformClick();
                Assert.True(menu.Visible && !Get<bool>("_ctx4ListView"));
                menu.Close();
            }
        }

        [Fact]
        public void QueryBuilderRowsOnOneOperatorOfAFieldFindWhatBothMatch()
        {
            // Resetting the query gives the rows an empty query to add to.
            QueryBuilder qb = Get<QueryBuilder>("qb");
            qb.Show();
            qb.Query = new QueryDocument();
            // Both rows hold $gt, so the query joins them under $and.
            foreach (string[] row in new[] { new[] { ">", "1" }, new[] { "json", "{\"$gt\": 2, \"$lt\": 50}" } })
            {
                ((ComboBox)qb.Controls.Find("cbField", true)[0]).Text = "size";
                ((ComboBox)qb.Controls.Find("cbOperator", true)[0]).SelectedItem = row[0];
                // The rows ask for size > 1, and size > 2 with size < 50. Only c (3) and d (4)
                // pass: b (2) fails $gt 2, and e (100) fails $lt 50.
                qb.Controls.Find("tbValue", true)[0].Text = row[1];
                ((Button)qb.Controls.Find("btAdd", true)[0]).PerformClick();
            }
            ((Button)qb.Controls.Find("btSearch", true)[0]).PerformClick();
            Assert.Equal(new[] { "c", "d" }, Names.OrderBy(n => n));
        }

        [Fact]
        public void SearchCloudAllFilesKeepsToTheFolderShown()
        {
            // The folder name holds parentheses, a plus sign and brackets. Its sibling odd + "2"
            // shares the path as a prefix. Only f, in odd itself, may come back.
            string odd = Path.Combine(_top, "sub", "my (docs)+[1]");
            FileIndexer fi = new FileIndexer();
            fi.SetColl(_bl.keys, _bl.things);
            // Its sibling odd + "2" is no folder below it.
            foreach (string dir in new[] { odd, odd + "2" })
            {
                Directory.CreateDirectory(dir);
                File.WriteAllText(Path.Combine(dir, dir == odd ? "f.txt" : "g.txt"), "f");
                // Each folder is indexed with its file, using the business layer's default depth.
                fi.Index(dir, true, _bl.DefaultDepth);
            }
            // A query on fullpath equal to odd lists that folder's contents, which makes odd the
            // folder shown when the cloud opens.
            Call("ExecuteFastQuery", new QueryDocument("fullpath", odd), new SortByDocument("name", 1));
            Get<ToolStripButton>("tsbtSearchCloud").PerformClick();
            ListView cloud = (ListView)Get<Form>("cloud").Controls.Find("lvCloud", true)[0];
            cloud.Items.Cast<ListViewItem>().Single(i => i.Text == "All Files").Selected = true;
            // The cloud form's double-click handler is invoked directly, with the "All Files" row
            // selected.
            typeof(Forms.SearchCloud).GetMethod("lvCloud_DoubleClick", Own).Invoke(Get<Form>("cloud"), new object[] { cloud, EventArgs.Empty });
            Assert.Equal(new[] { "f" }, Names);
        }

        [Fact]
        public void GoToParentsParentOfAFolderAtADriveRootShowsTheRoot()
        {
            // Setting top's fullpath to the drive root makes top an entry that lies directly at
            // the root.
            BsonDocument top = _bl.things.FindOne(new QueryDocument("fullname", _top));
            top["fullpath"] = Path.GetPathRoot(_top);
            _bl.things.Save(top);
            Get<ToolStrip>("tsIndexed").Items.Cast<ToolStripItem>().Single(i => i.Text == "Indexed").PerformClick();
            // Select shows the form and selects top in the Indexed view.
            Select("top");
            Call("gotoParentToolStripMenuItem1_Click", null, EventArgs.Empty);
            // The path box shows the drive root, and the only indexed entry there is top.
            Assert.Equal(Path.GetPathRoot(_top), Get<TextBox>("tbCurDir").Text);
            Assert.Equal(new[] { "top" }, Names);
        }

        [Fact]
        public void PagingButtonsFollowThePage()
        {
            // A limit of 2 over six rows gives three pages: sub and a, b and c, d and e.
            Get<QueryBuilder>("qb").Limit = 2;
            OpenRoot();
            ToolStripButton prev = Get<ToolStripButton>("tsbtPrev"), next = Get<ToolStripButton>("tsbtNext"), all = Get<ToolStripButton>("tsbtAll");
            ToolStripTextBox page = Get<ToolStripTextBox>("tstbPage");
            Assert.Equal("1/3", page.Text);
            Assert.True(!prev.Enabled && next.Enabled && all.Enabled);
            next.PerformClick();
            Assert.Equal("2/3", page.Text);
            Assert.Equal(new[] { "b", "c" }, Names);
            Assert.True(prev.Enabled && next.Enabled);
            next.PerformClick();
            Assert.Equal("3/3", page.Text);
            Assert.True(prev.Enabled && !next.Enabled);
            page.Text = "1";
            // A page number typed into the box and followed by Enter ('\r') jumps to that page.
            Call("tstbPage_KeyPress", page, new KeyPressEventArgs('\r'));
            Assert.Equal("1/3", page.Text);
            Assert.Equal(new[] { "sub", "a" }, Names);
        }

        [Fact]
        public void GroupAndTotalsFillTheirOwnColumns()
        {
            OpenRoot();
            // Grouping by type puts b, c and e under .txt, with count 3 and size 2 + 3 + 100 =
            // 105.
            Call("GroupBy", "type", null, null);
            Assert.Equal(new[] { "Name", "Count", "Size" }, List.Columns.Cast<ColumnHeader>().Select(c => c.Text));
            ListViewItem txt = List.Items.Cast<ListViewItem>().Single(i => i.Text == ".txt");
            Assert.Equal("3", txt.SubItems[1].Text);
            Assert.StartsWith("105 (", txt.SubItems[2].Text);
            Assert.Equal("1/1", Get<ToolStripTextBox>("tstbPage").Text);
            // A grouped result fits on one page, and Refresh stays off while it is shown.
            Assert.False(Get<ToolStripButton>("tsbtNext").Enabled || Get<ToolStripButton>("tsbtRefresh").Enabled);

            // The map emits each entry's size under the key 'Size', and the reduce adds the
            // values. The five files give 1 + 2 + 3 + 4 + 100 = 110.
            Call("ExecuteMapReduce", "function(){ emit('Size', this.size); }",
                "function(k, v){ var s = 0; v.forEach(function(x){ s += x; }); return s; }", null, "Total size", null);
            Assert.Equal(new[] { "Name", "Value" }, List.Columns.Cast<ColumnHeader>().Select(c => c.Text));
            Assert.Equal("Size", List.Items[0].Text);
            Assert.StartsWith("110 (", List.Items[0].SubItems[1].Text);
            // Undo is on after these results.
            Assert.True(Get<ToolStripSplitButton>("tsbtUndo").Enabled);

            // Other results take their column keys from the first document.
            Program._view.PopulateListView(List, Get<ToolStripStatusLabel>("tslblStatus"), Get<ToolStripTextBox>("tstbPage"),
                Get<ImageList>("imgListBase"), Get<ImageList>("imgListUsed"), Get<ToolStripButton>("tsbtPrev"), Get<ToolStripButton>("tsbtNext"),
                Get<ToolStripButton>("tsbtRefresh"), Get<ToolStripButton>("tsbtAll"),
                new ArrayList { new MMobj(new BsonDocument { { "a", 1 }, { "b", 2 } }, MMobjType.Any) }, 0, true);
            // An Any-type object has no preset columns, so its keys a and b become the columns.
            // The row's text is the first value, "1".
            Assert.Equal(new object[] { "a", "b" }, List.Columns.Cast<ColumnHeader>().Select(c => c.Tag));
            Assert.Equal(new[] { "1" }, Names);
        }

        [Fact]
        public void DesktopSearchPrefixesReachTheQueryTheyName()
        {
            // The "file:" prefix adds objtype "file" to the query and searches names for b.
            Call("DesktopSearch", "file:b");
            Assert.Equal("file", Program._bl.LastQuery["objtype"].AsString);
            Assert.Equal(new[] { "b" }, Names);
            // The "size:" prefix turns the value into a numeric equality, with no objtype, and the
            // path box names the search.
            Call("DesktopSearch", "size:100");
            Assert.Equal(new BsonDocument("size", 100), Program._bl.LastQuery);
            Assert.Equal("Custom query, Search for size: 100", Get<TextBox>("tbCurDir").Text);
            Assert.Equal(new[] { "e" }, Names);
            // A search without a prefix sets no objtype and matches regardless of case, since
            // "SUB" finds sub.
            Call("DesktopSearch", "SUB");
            Assert.False(Program._bl.LastQuery.Contains("objtype"));
            Assert.Equal(new[] { "sub" }, Names);
            // No valid pattern, here or in the name box: an error is shown and the list stays.
            using (TestDb.Answer(DialogResult.OK, DialogResult.OK))
            {
                // "s[" is no valid pattern, so two OK answers close one error box from each
                // attempt.
                Call("DesktopSearch", "s[");
                Get<TextBox>("tbName").Text = "s[";
                Get<Button>("btFastSearch").PerformClick();
            }
            Assert.Equal(new[] { "sub" }, Names);
            // Undo back to a search for "Total" shows that search again.
            Call("DesktopSearch", "Total");
            Call("DesktopSearch", "b");
            Get<ToolStripSplitButton>("tsbtUndo").PerformButtonClick();
            Assert.Equal("Custom query, Search for name: Total", Get<TextBox>("tbCurDir").Text);

            // A user or an e-mail that lacks a column's key, or its parent, gets an empty cell there.
            Setting("detailviewUsers", "timesfull.ctime/120,name/200");
            Setting("detailviewEMail", "name/200,label/100,size/80");
            _bl.things.Insert(new BsonDocument { { "objtype", "user" }, { "name", "Ann" } });
            _bl.things.Insert(new BsonDocument { { "objtype", "email" }, { "name", "unknown" }, { "size", 5 } });
            // A share's folder entry holds its size as a 32-bit integer.
            _bl.things.Insert(new BsonDocument { { "objtype", "folder" }, { "name", "share" }, { "size", 0 }, { "fullpath", "\\\\host" } });
            // The share's Int32 size of 0 is shown as "0  (0 B)", and its missing type gives an
            // empty cell.
            Call("DesktopSearch", "folder:share");
            Assert.Equal(new[] { "share", "", "0  (0 B)", "\\\\host" }, List.Items.Cast<ListViewItem>().Single().SubItems.Cast<ListViewItem.ListViewSubItem>().Select(c => c.Text));
            // Any dialog these searches open is aborted.
            using (TestDb.Answer())
            {
                Call("DesktopSearch", "user:Ann");
                Assert.Equal(new[] { "", "Ann" }, List.Items.Cast<ListViewItem>().Single().SubItems.Cast<ListViewItem.ListViewSubItem>().Select(c => c.Text));
                Call("DesktopSearch", "email:unknown");
                Assert.Equal(new[] { "unknown", "", "5" }, List.Items.Cast<ListViewItem>().Single().SubItems.Cast<ListViewItem.ListViewSubItem>().Select(c => c.Text));
            }
        }

        [Fact]
        public void QueryBuilderRunsAndSavesAndLabelsOpenTheirViews()
        {
            QueryBuilder qb = Get<QueryBuilder>("qb");
            // .txt files sorted by name descending are e, c, b. With a limit of 2, the first page
            // holds e and c out of two pages.
            qb.QueryDone(new QueryDocument("type", ".txt"), new SortByDocument("name", -1), 2);
            Assert.Equal(new[] { "e", "c" }, Names);
            Assert.Equal("1/2", Get<ToolStripTextBox>("tstbPage").Text);
            // A saved query and a label each become a drop-down item: the label first, then the
            // query.
            qb.SaveQuery("texts", new QueryDocument("type", ".txt"));
            _bl.SetLabel(_bl.things.FindOne(new QueryDocument("name", "a.jpg")), "red");
            Call("PopulateLabels");
            ToolStripItemCollection labels = Get<ToolStripDropDownButton>("tsddLabels").DropDownItems;
            Assert.Equal(new[] { "Label: red", "Query: texts" }, labels.Cast<ToolStripItem>().Select(i => i.Text));
            labels[0].PerformClick();
            Assert.Equal("Label: red", Get<TextBox>("tbCurDir").Text);
            Assert.Equal(new[] { "a" }, Names);
            labels[1].PerformClick();
            Assert.Equal("Query: texts", Get<TextBox>("tbCurDir").Text);
            Assert.Equal(new[] { "b", "c" }, Names);
        }

        [Fact]
        public void DroppedFolderIsIndexedAndTypingSearchesTheList()
        {
            string dropped = Path.Combine(TestDb.NewFolder(), "dropped");
            Directory.CreateDirectory(dropped);
            File.WriteAllText(Path.Combine(dropped, "x.txt"), "x");
            // A file-drop data object carries the folder path. DragEnter answers Copy, and the
            // drop, with copy-paste off, indexes the folder where it is.
            DragEventArgs e = new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { dropped }), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.None);
            Call("listView1_DragEnter", List, e);
            Assert.Equal(DragDropEffects.Copy, e.Effect);
            Call("listView1_DragDrop", List, e);
            Assert.NotNull(_bl.things.FindOne(new QueryDocument("fullname", Path.Combine(dropped, "x.txt"))));

            OpenRoot();
            _form.Show();
            TextBox search = Get<TextBox>("tbSearch");
            // Typing a letter in the list opens the search box holding that letter.
            Call("listView1_KeyPress", List, new KeyPressEventArgs('c'));
            Assert.True(search.Visible);
            Assert.Equal("c", search.Text);
            List.Items[4].Selected = true;
            // Enter selects the row that matches the search text, here c, in place of the row
            // selected before (d). Escape, char 27, hides the box.
            Call("tbSearch_KeyPress", search, new KeyPressEventArgs('\r'));
            Assert.Equal("c", List.SelectedItems.Cast<ListViewItem>().Single().Text);
            Call("tbSearch_KeyPress", search, new KeyPressEventArgs((char)27));
            Assert.False(search.Visible);

            // With copy-paste on, the folder is copied with its files into the folder shown.
            Get<CheckBox>("cbCopyPaste").Checked = true;
            // The same drop with copy-paste on copies the folder into top and lists it.
            Call("listView1_DragDrop", List, e);
            Assert.Equal("x", File.ReadAllText(Path.Combine(_top, "dropped", "x.txt")));
            Assert.Contains("dropped", Names);
            // The folder shown is not copied into itself.
            using (TestDb.Answer(DialogResult.Ignore))
                Call("listView1_DragDrop", List, new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { _top }), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.None));
            // Dropping top onto itself raises a dialog, answered Ignore, and no top/top folder
            // appears.
            Assert.False(Directory.Exists(Path.Combine(_top, "top")));
        }

        private static bool Wait(Func<bool> done)
        {
            // The check polls every 20 ms for up to 10 s, then checks once more, so a condition
            // met right at the deadline still counts.
            Stopwatch sw = Stopwatch.StartNew();
            while (!done() && sw.ElapsedMilliseconds < 10000)
                Thread.Sleep(20);
            return done();
        }

        private void Select(string name)
        {
            _form.Show();
            // Single throws unless exactly one row has this text.
            List.Items.Cast<ListViewItem>().Single(i => i.Text == name).Selected = true;
        }

        [Fact]
        public void DeleteByQueryTakesTheFoundEntriesAndUnlessOnlyFromTheIndexTheirFiles()
        {
            QueryBuilder qb = Get<QueryBuilder>("qb");
            // Yes then Yes removes the .txt entries from the index only, so b.txt stays on disk.
            qb.Query = new QueryDocument("type", ".txt");
            // Delete? Yes. Only from the index? Yes.
            using (TestDb.Answer(DialogResult.Yes, DialogResult.Yes))
                Call("deleteByQueryToolStripMenuItem_Click", null, EventArgs.Empty);
            Assert.True(File.Exists(Path.Combine(_top, "b.txt")));
            // Yes, No, Yes removes a.jpg from the index and from the disk. d.zip, sub and top
            // remain as the only index entries.
            qb.Query = new QueryDocument("type", ".jpg");
            // Delete? Yes. Only from the index? No. The files too? Yes.
            using (TestDb.Answer(DialogResult.Yes, DialogResult.No, DialogResult.Yes))
                Call("deleteByQueryToolStripMenuItem_Click", null, EventArgs.Empty);
            Assert.False(File.Exists(Path.Combine(_top, "a.jpg")));
            Assert.True(File.Exists(Path.Combine(_top, "d.zip")));
            Assert.Equal(new[] { "d.zip", "sub", "top" }, _bl.things.FindAll().Select(d => (string)d["name"]).OrderBy(n => n));
        }

        [Fact]
        public void CreateFolderCloneAndSaveListToCsvWriteTheDiskAndTheIndex()
        {
            OpenRoot();
            // The name goes into the empty name box and the default button is pressed. Its comma
            // is what the CSV check below depends on.
            using (TestDb.Answer("new, one"))
                Call("createFolderToolStripMenuItem_Click", null, EventArgs.Empty);
            string created = Path.Combine(_top, "new, one");
            Assert.True(Directory.Exists(created));
            Assert.NotNull(_bl.things.FindOne(new QueryDocument("fullname", created)));
            Assert.Contains("new, one", Names);
            // Created again and re-indexed, it keeps one entry.
            using (TestDb.Answer("new, one", DialogResult.Yes))
                Call("createFolderToolStripMenuItem_Click", null, EventArgs.Empty);
            Assert.Equal(1, _bl.things.Count(new QueryDocument("fullname", created)));

            Select("b");
            using (TestDb.Answer())
                Call("cloneToolStripMenuItem_Click", null, EventArgs.Empty);
            string copy = Path.Combine(_top, "Copy of b.txt");
            Assert.Equal("xx", File.ReadAllText(copy));
            Assert.NotNull(_bl.things.FindOne(new QueryDocument("fullname", copy)));

            string csv = Path.Combine(TestDb.NewFolder(), "list.csv");
            // The CSV path is typed into the save dialog's empty name box.
            using (TestDb.Answer(csv))
                Call("saveListToCVSToolStripMenuItem_Click_1", null, EventArgs.Empty);
            string[] lines = File.ReadAllLines(csv);
            // Line i holds row i, with the name as its first field. The first line is skipped
            // because the quoted comma in "new, one" would split it wrongly.
            Assert.Equal(Names.Skip(1), lines.Skip(1).Select(l => l.Split(',')[0]));
            // A cell with a comma is quoted.
            Assert.StartsWith("\"new, one\",", lines[0]);
            // b's line holds name, type, the size cell text and the full path, in column order.
            Assert.Equal("b,.txt,2  (2 B)," + _top, lines[3]);
        }

        [Fact]
        public void AWatchedFolderGivesEachNewFileOneEntryAndForgetsDeletedOnes()
        {
            OpenRoot();
            Select("sub");
            // Watching sub should make each new file there get exactly one index entry.
            Call("watchForChangesToolStripMenuItem_Click", null, EventArgs.Empty);
            string[] files = Enumerable.Range(0, 10).Select(i => Path.Combine(_top, "sub", i + ".txt")).ToArray();
            foreach (string f in files)
                File.WriteAllText(f, f);
            Func<string, long> count = f => _bl.things.Count(new QueryDocument("fullname", f));
            // The watcher updates the index off the test thread, so the checks poll with Wait.
            Assert.True(Wait(() => files.All(f => count(f) > 0)));
            File.Delete(files[0]);
            Assert.True(Wait(() => count(files[0]) == 0));
            Assert.All(files.Skip(1), f => Assert.Equal(1, count(f)));
        }

        [Fact]
        public void HotKeysHideAndShowTheWindow()
        {
            _form.Show();
            // A message with wParam 1 hides the window, and one with wParam 0 shows it again.
            Call("WndProc", Message.Create(_form.Handle, 0x0312, (IntPtr)1, IntPtr.Zero));
            Assert.False(_form.Visible);
            Call("WndProc", Message.Create(_form.Handle, 0x0312, IntPtr.Zero, IntPtr.Zero));
            Assert.True(_form.Visible);
        }

        [Fact]
        public void MongoShellStartsWithTheServerAndDatabase()
        {
            // A mongo first on the PATH that writes down its arguments.
            string bin = TestDb.NewFolder(), args = Path.Combine(bin, "args");
            // The script writes its arguments to a .new file and then moves it, so the test never
            // reads a half-written file. chmod makes it executable.
            File.WriteAllText(Path.Combine(bin, "mongo"), "#!/bin/sh\necho \"$@\" > " + args + ".new && mv " + args + ".new " + args + "\n");
            Process.Start("chmod", "+x " + Path.Combine(bin, "mongo")).WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            // Putting bin first on PATH makes "mongo" resolve to the script. The finally block
            // restores PATH even if the handler throws.
            Environment.SetEnvironmentVariable("PATH", bin + Path.PathSeparator + path);
            try
            {
                Call("openMongoShellToolStripMenuItem_Click", null, EventArgs.Empty);
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
            }
            Assert.True(Wait(() => File.Exists(args)));
            // The shell is expected to get the connection string of the local server and the
            // minermole database.
            Assert.Equal("mongodb://localhost/minermole", File.ReadAllText(args).Trim());
        }
    }
}
