/*
 * Runs the main window: the constructor wires drag and drop, global hotkeys, the indexed-roots
 * toolbar and the labels menu, then opens the indexed roots as the first view. Every listing goes
 * through OpenView, which pushes the current Program._bl query, sort, page and caption onto the
 * undo stack before ExecuteFastQuery runs the new query. Toolbar buttons, label and saved-query
 * items, and the query builder all feed OpenView. The list view handlers add type-to-find, opening
 * on double-click, column sorting and view modes. ShowPage pages through the current result,
 * keeping _page and Program._bl.LastPage in step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using minermoleGUIcs.Data;
using minermoleGUIcs.Unmanaged;
using MongoDB.Bson;
using MongoDB.Driver;

namespace minermoleGUIcs
{
    /// <summary>
    /// The main window's constructor, the methods that its handlers call, and the handlers of the
    /// controls that the other parts do not cover.
    /// </summary>
    public partial class minermole : Form
    {
        private bool _ctx4ListView;
        /// <summary>
        /// The zero-based page shown, which ShowPage sets and OpenView stores in each undo entry;
        /// the page box shows it one higher.
        /// </summary>
        private int _page;
        private string _search;
        private QueryBuilder qb;
        private Forms.SearchCloud cloud;

        public minermole()
        {
            InitializeComponent();
            HandleDragDrop.DroppedEvent += HandleDragDrop_DroppedEvent;
            // Unsubscribing on dispose keeps later drops from reaching the handler of a disposed
            // window.
            Disposed += delegate { HandleDragDrop.DroppedEvent -= HandleDragDrop_DroppedEvent; };
            // Column and view preferences are applied before the first view below fills the list.
            Program._view.LoadPrefs(listView1);
            // Ctrl+Alt+M shows the window and Ctrl+Alt+H hides it (ids 0 and 1 in WndProc). Without
            // user32 (off Windows) the window starts without them.
            try
            {
                // Reading Handle here creates the window handle, so the hotkeys are bound to it
                // before the form is shown.
                NativeMethods.RegisterHotKey(Handle, 0, NativeMethods.MOD_CONTROL | NativeMethods.MOD_ALT, (int)Keys.M);
                NativeMethods.RegisterHotKey(Handle, 1, NativeMethods.MOD_CONTROL | NativeMethods.MOD_ALT, (int)Keys.H);
            }
            catch { }
            // These read Program._bl.things and Program._bl.queries, so they come after the
            // business layer exists.
            PopulateToolbar();
            PopulateLabels();
            EnableDisableIndexing();
            // The window opens on the indexed roots, the view from which a name search spans the
            // whole database.
            tsbtIndexed_Click(null, null);
        }

        private void minermole_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                // Releases the same two ids the constructor registered; the catch matches the
                // constructor's for systems without user32.
                NativeMethods.UnregisterHotKey(Handle, 0);
                NativeMethods.UnregisterHotKey(Handle, 1);
            }
            catch { }
        }

        /// <summary>
        /// Lists a query's results under the caption text, first saving the current view for undo.
        /// </summary>
        private void OpenView(QueryDocument q, SortByDocument s, string text, bool inFolder)
        {
            // Nothing is pushed while both LastQuery and LastSort are null, so the first view
            // opened leaves nothing to undo.
            if (Program._bl.LastQuery != null || Program._bl.LastSort != null)
            {
                tsbtUndo.Enabled = true;
                // The entry is built from the current state before the caption, sort column and
                // Back button below change it.
                Program._bl.undo.Push(new Undo(Program._bl.LastQuery, Program._bl.LastSort, Program._bl.Limit, _page, tbCurDir.Text, tsbtBack.Enabled, Program._view.LastImage, Program._bl.LastTag));
            }
            tbCurDir.Text = text;
            // With LastCol at -1 the next column click strips no arrow and sorts ascending.
            Program._view.LastCol = -1;
            ExecuteFastQuery(q, s);
            // Back is enabled only for a folder view; a root button passes true, the other callers
            // pass false.
            tsbtBack.Enabled = inFolder;
        }

        #region Indexed roots and labels
        /// <summary>
        /// The "Indexed" button, then a button per indexed root that lists the root's folder.
        /// </summary>
        private void PopulateToolbar()
        {
            tsIndexed.Items.Clear();
            tsIndexed.Items.Add("Indexed", null, tsbtIndexed_Click).ToolTipText = "All indexed folders";
            tsIndexed.Items.Add(new ToolStripSeparator());
            // One button per entry marked indexedroot, in name order.
            foreach (BsonDocument d in Program._bl.things.Find(new QueryDocument("indexedroot", true)).SetSortOrder(new SortByDocument("name", 1)))
            {
                ToolStripItem b = tsIndexed.Items.Add((string)d["name"], null, tsbtRoot_Click);
                // Tag and tooltip both hold the root's fullname, which tsbtRoot_Click reads back
                // as the folder to list.
                b.Tag = b.ToolTipText = (string)d["fullname"];
            }
        }

        private void tsbtIndexed_Click(object sender, EventArgs e)
        {
            // Called with nulls by the constructor; neither argument is read.
            OpenView(new QueryDocument("indexedroot", true), new SortByDocument("name", 1), "Indexed", false);
        }

        private void tsbtRoot_Click(object sender, EventArgs e)
        {
            string path = (string)((ToolStripItem)sender).Tag;
            // Lists the entries whose fullpath is the root, its direct content; objtype descending
            // puts "folder" before "file" before "email", then names ascending.
            OpenView(new QueryDocument("fullpath", path), new SortByDocument { { "objtype", -1 }, { "name", 1 } }, path, true);
        }

        /// <summary>
        /// The labels given to items, then the queries kept under a label or a name.
        /// </summary>
        private void PopulateLabels()
        {
            tsddLabels.DropDownItems.Clear();
            // A SortedSet keeps each label once, in order, however many items carry it.
            SortedSet<string> labels = new SortedSet<string>();
            foreach (BsonDocument d in Program._bl.things.Find(new QueryDocument("label", new BsonDocument("$exists", true))))
                labels.Add(d["label"].ToString());
            foreach (string l in labels)
                tsddLabels.DropDownItems.Add("Label: " + l, null, label_Click);
            // Saved queries follow the labels; their Tag holds the query, and a null Tag is how
            // label_Click recognises a label item.
            foreach (BsonDocument d in Program._bl.queries.FindAll().SetSortOrder(new SortByDocument("name", 1)))
                tsddLabels.DropDownItems.Add("Query: " + d["name"], null, label_Click).Tag = d["query"].AsBsonDocument;
        }

        private void label_Click(object sender, EventArgs e)
        {
            ToolStripItem item = (ToolStripItem)sender;
            // For "Label: urgent" the label is "urgent"; a saved query is deep-cloned so the view
            // cannot alter the document kept in the item's Tag for the next click.
            QueryDocument q = item.Tag == null ? new QueryDocument("label", item.Text.Substring("Label: ".Length))
                : new QueryDocument((BsonDocument)((BsonDocument)item.Tag).DeepClone());
            OpenView(q, new SortByDocument("name", 1), item.Text, false);
        }

        private void SaveQuery(string name, QueryDocument query)
        {
            // SetLabel4Q replaces a query saved under the same name; rebuilding the menu shows the
            // change at once.
            Program._bl.SetLabel4Q(name, query);
            PopulateLabels();
        }

        private void ExecuteQuery(QueryDocument query, SortByDocument sort, int limit)
        {
            qb.Limit = limit;
            OpenView(query, sort, "Custom query, Query builder", false);
        }

        private void tsbtQueryBuilder_Click(object sender, EventArgs e)
        {
            // BringToFront raises the builder when it is already open behind other windows.
            qb.Show();
            qb.BringToFront();
        }
        #endregion

        /// <summary>
        /// Directory users can be indexed only when a directory address is set.
        /// </summary>
        private void EnableDisableIndexing()
        {
            indexADToolStripMenuItem.Enabled = !string.IsNullOrEmpty(ConfigEditor.ReadSetting("LDAPaddress"));
        }

        #region Indexing menu
        private void indexADToolStripMenuItem_Click(object sender, EventArgs e)
        {
            IndexAD();
        }

        private void indexNetworkToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Indexer_I ni = new Indexers.NetIndexer();
            ni.SetNotify(notifyIcon1);
            new Forms.IndexerControl()
            {
                Indexer = ni,
                Parameters = "127.0.0.1-127.0.0.2",
                Text = "Network indexer",
                Help = "Computers and their shares will be indexed.\nPlease give as parameter an IP range (from-to); only the last number changes."
            }.ShowDialog();
            EnableDisableIndexing();
        }

        private void indexEMailsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Forms.EmailIndexer ei = new Forms.EmailIndexer();
            ei.ShowDialog();
            // A blank option ends here; 'p' first asks for a .pst file; any other option goes on
            // with pst left null.
            if (ei.IndexOpt == ' ')
                return;
            string pst = null;
            if (ei.IndexOpt == 'p')
            {
                OpenFileDialog of = new OpenFileDialog();
                of.Filter = "Outlook data files (*.pst)|*.pst";
                if (of.ShowDialog() != DialogResult.OK)
                    return;
                pst = of.FileName;
            }
            Forms.EmailFolders ef = new Forms.EmailFolders(pst);
            if (ef.ShowDialog() != DialogResult.OK)
                return;
            Indexers.EMailIndexer mi = new Indexers.EMailIndexer();
            mi.SetFolders = ef.Folders;
            // A new scan means no check against what is already indexed.
            mi.SetCheck = !ei.NewScan;
            mi.SetNotify(notifyIcon1);
            new Forms.IndexerControl() { Indexer = mi, ParametersVisible = false, Text = "E-mail indexer", Help = "E-mails of the selected folders will be indexed." }.ShowDialog();
            EnableDisableIndexing();
        }

        private void deleteByQueryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DeleteByQuery();
        }
        #endregion

        #region List view
        /// <summary>
        /// Selects the next item after the selected one, wrapping round, whose text holds the text.
        /// </summary>
        private void ListViewSearch(string upperText)
        {
            int n = listView1.Items.Count;
            // The search starts after the selected item, or at 0 when none is selected.
            int start = listView1.SelectedIndices.Count > 0 ? listView1.SelectedIndices[0] + 1 : 0;
            for (int i = 0; i < n; i++)
            {
                // With 5 items and index 3 selected, items 4, 0, 1, 2, 3 are tried, so the
                // selected item comes last; with no items the loop never runs, so the modulo never
                // divides by zero.
                ListViewItem item = listView1.Items[(start + i) % n];
                // Only item text is uppercased here, so the match ignores case only when the
                // caller passes uppercase text.
                if (item.Text.ToUpper().Contains(upperText))
                {
                    listView1.SelectedItems.Clear();
                    item.Selected = true;
                    item.Focused = true;
                    item.EnsureVisible();
                    return;
                }
            }
        }

        private void listView1_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (char.IsControl(e.KeyChar))
                return;
            // A printable key starts a find: the character seeds tbSearch and the caret goes to
            // its end so the next key appends; control keys pass through to the list.
            tbSearch.Text = e.KeyChar.ToString();
            tbSearch.Visible = true;
            tbSearch.Focus();
            tbSearch.SelectionStart = tbSearch.Text.Length;
            e.Handled = true;
        }

        private void listView1_DoubleClick(object sender, EventArgs e)
        {
            // The entry's document lives in the Tag of the first subitem; items without one are
            // ignored.
            BsonDocument d = listView1.SelectedItems.Count > 0 ? listView1.SelectedItems[0].SubItems[0].Tag as BsonDocument : null;
            if (d == null)
                return;
            // Entries without objtype read as "" and fall through both branches.
            string objtype = d.GetValue("objtype", "").ToString();
            // An e-mail opens in Outlook when Preferences say so.
            if (objtype == "email" && ConfigEditor.ReadSetting("OpenEMailInOutlook").ToUpper() == "YES")
            {
                Microsoft.Office.Interop.Outlook.NameSpace ns = new Microsoft.Office.Interop.Outlook.ApplicationClass().GetNamespace("MAPI");
                ((Microsoft.Office.Interop.Outlook.MailItem)ns.GetItemFromID((string)d["emailid"])).Display();
            }
            // What others name as their fullpath opens as a folder does.
            else if (objtype == "folder" || d.GetValue("type", "").ToString() == ".zip"
                || (d.Contains("fullname") && Program._bl.things.FindOne(new QueryDocument("fullpath", d["fullname"])) != null))
                OpenArchive();
        }

        private void listView1_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            minermoleView v = Program._view;
            // Skips the strip when LastCol is -1, as after OpenView, or past the columns.
            if (v.LastCol >= 0 && v.LastCol < listView1.Columns.Count)
                listView1.Columns[v.LastCol].Text = listView1.Columns[v.LastCol].Text.TrimEnd(' ', 'ˆ', 'ˇ');
            // Clicking column 2 again while ascending gives descending; clicking any other column
            // gives ascending.
            v.SortAsc = v.LastCol != e.Column || !v.SortAsc;
            v.LastCol = e.Column;
            listView1.ListViewItemSorter = new ListViewItemComparer(e.Column, v.SortAsc);
            listView1.Columns[e.Column].Text += v.SortAsc ? "   ˆ" : "   ˇ";
        }

        /// <summary>
        /// _ctx4ListView: the menu items act on the selected items, or on the whole query when
        /// btDoQuery_Click, which clears it once the menu is shown, opened the menu.
        /// </summary>
        private void ctxtMenuListView_Opening(object sender, CancelEventArgs e)
        {
            // Opening the list's own menu stops the timer a right press started in
            // listView1_MouseDown.
            timerRightClick.Stop();
            _ctx4ListView = true;
        }

        private void listView1_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                timerRightClick.Start();
        }

        /// <summary>
        /// The held right button opens the shell menu once.
        /// </summary>
        private void timerRightClick_Stop(object sender, EventArgs e)
        {
            timerRightClick.Stop();
        }

        private void SetView(View view, bool thumbnail)
        {
            listView1.View = view;
            Program._view.Thumbnail = thumbnail;
            // Thumbnail is set before the images are rebuilt from imgListBase into imgListUsed.
            Program._view.MakeImagesListView(listView1, imgListBase, imgListUsed);
            // Mono lays the items out by the image size the list had when handed over.
            listView1.LargeImageList = listView1.SmallImageList = null;
            listView1.LargeImageList = listView1.SmallImageList = imgListUsed;
        }

        private void iconToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetView(View.LargeIcon, false);
        }

        private void listToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetView(View.List, false);
        }

        private void detailsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetView(View.Details, false);
        }

        private void thumbnailsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetView(View.LargeIcon, true);
        }
        #endregion

        #region Paging
        private void tsbtPrev_Click(object sender, EventArgs e)
        {
            // ShowPage rejects -1 on the first page.
            ShowPage(_page - 1);
        }

        private void tsbtNext_Click(object sender, EventArgs e)
        {
            ShowPage(_page + 1);
        }

        /// <summary>
        /// Enter in the page box goes to the page typed, as "3" or "3/7".
        /// </summary>
        private void tstbPage_KeyPress(object sender, KeyPressEventArgs e)
        {
            int p;
            // KeyChar 13 is Enter; other keys reach the box as usual.
            if (e.KeyChar != 13)
                return;
            e.Handled = true;
            // "3/7" splits to "3", which becomes page index 2; text that is not a number is
            // ignored, yet Enter is still consumed.
            if (int.TryParse(tstbPage.Text.Split('/')[0].Trim(), out p))
                ShowPage(p - 1);
        }

        /// <summary>
        /// Pages exist only for a plain query with more than one page, which the page buttons show.
        /// </summary>
        private void ShowPage(int page)
        {
            // With Limit 100 and Count 250, page 2 starts at 200 and shows; page 3 starts at 300
            // and is refused. The long cast keeps page times Limit from overflowing int.
            if ((!tsbtPrev.Enabled && !tsbtNext.Enabled) || page < 0 || page * (long)Program._bl.Limit >= Program._bl.Count)
                return;
            this.Cursor = Cursors.WaitCursor;
            _page = page;
            // Program._bl keeps the page too, so the business layer knows which page is shown.
            Program._bl.LastPage = page;
            Program._view.DisplayQuery(this.Cursor, listView1, tslblStatus, tstbPage, imgListBase, imgListUsed, tsbtPrev, tsbtNext, tsbtRefresh, tsbtAll, _page, false);
            this.Cursor = Cursors.Arrow;
        }
        #endregion
    }
}
