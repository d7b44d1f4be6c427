/*
 * Handles the context-menu and toolbar actions on the result list: re-indexing, deleting from disk
 * or only from the index, the shell context menu, folder creation, archive and directory indexing,
 * e-mail, show-all, incremental search, and a navigation undo stack. When there is a last query or
 * sort, the actions that replace the current view (search-cloud query, map/reduce totals,
 * group-by, fast search, show-all) first push the current view state onto Program._bl.undo. That
 * state is query, sort, limit, page, caption, back-button state, image and tag. tsbtUndo_Click
 * pops it and rebuilds the view. Most menu handlers branch on _ctx4ListView: when it is set they
 * act on the selected list items, otherwise on the last query held by qb. After changing data they
 * redraw through Program._view.DisplayQuery and then refresh the toolbar and labels, with a wait
 * cursor and Application.DoEvents so the cursor and status text repaint during the work.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Drawing.Imaging;
using MongoDB.Driver;
using MongoDB.Bson;
using System.Text.RegularExpressions;
using minermoleGUIcs.Data;

namespace minermoleGUIcs
{
    public partial class minermole : Form
    {
        /// <summary>
        /// With _ctx4ListView set, re-indexes each selected entry: a folder through the
        /// IndexerControl dialog, a file directly through IndexFile. Otherwise the whole last query
        /// is re-indexed through the dialog. Both paths then redraw the list at the current page
        /// and clear the incremental search.
        /// </summary>
        private void refreshToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (_ctx4ListView)
            {
                if (this.listView1.SelectedItems.Count > 0)
                {
                    this.Cursor = Cursors.WaitCursor;
                    Application.DoEvents();

                    // One indexer is built and set up (collections, keys, check flag, depth)
                    // before the loop, and is reused for every selected item.
                    Indexers.FileIndexer fi = new Indexers.FileIndexer();
                    fi.SetColl(Program._bl.keys, Program._bl.things);
                    fi.IndexKeys();
                    fi.SetCheck = true;
                    fi.Depth = Program._bl.DefaultDepth;
                    foreach (ListViewItem item in listView1.SelectedItems)
                    {
                        // Each list item keeps its source document in the Tag of its first
                        // subitem; "fullname" is the path on disk.
                        BsonDocument lvBsn = (BsonDocument)item.SubItems[0].Tag;
                        string fullName = lvBsn["fullname"].ToString();
                        try
                        {
                            // An entry that is neither an existing folder nor an existing file is
                            // skipped. Any exception from indexing is swallowed, so the loop goes
                            // on with the next item.
                            if (Directory.Exists(fullName))
                            {
                                // SetRefresh and SetNotify are set only on this branch, but the
                                // indexer is shared, so they stay set for files indexed later in
                                // the same loop.
                                fi.SetRefresh = true;
                                fi.SetNotify(notifyIcon1);
                                new Forms.IndexerControl() { Parameters = fullName, 
                                    Indexer = fi, Help = "The folder will be re-indexed. Please confirm the action by pressing the Start button." }.ShowDialog();
                            }
                            else if (File.Exists(fullName))
                                fi.IndexFile(fullName, true);
                        }
                        catch { }
                        // The status shows the indexer's message after each item; DoEvents lets it
                        // repaint while the loop is still running.
                        tslblStatus.Text = fi.GetMessage();
                        Application.DoEvents();
                    }

                    Program._view.DisplayQuery(this.Cursor, this.listView1, this.tslblStatus, this.tstbPage, imgListBase, imgListUsed, tsbtPrev, tsbtNext, tsbtRefresh, tsbtAll, _page, true);
                    PopulateToolbar();
                    EnableDisableIndexing();
                    PopulateLabels();
                    _search = string.Empty;
                    tbSearch.Visible = false;
                }
                this.Cursor = Cursors.Arrow;
            }
            else
            {
                this.Cursor = Cursors.WaitCursor;
                Application.DoEvents();
                Indexers.FileIndexer fi = new Indexers.FileIndexer();
                fi.SetColl(Program._bl.keys, Program._bl.things);
                fi.IndexKeys();

                fi.SetCheck = true;
                fi.SetNotify(notifyIcon1);
                fi.Depth = Program._bl.DefaultDepth;
                // No parameter box is shown. The Path "query" is passed in place of a folder,
                // matching the help text that says the last query's items are re-indexed.
                new Forms.IndexerControl() { 
                    ParametersVisible = false, 
                    Path = "query",
                    Indexer = fi, Help = "The items from the last query will be re-indexed. Please confirm the action by pressing the Start button." }.ShowDialog();

                Program._view.DisplayQuery(this.Cursor, this.listView1, this.tslblStatus, this.tstbPage, imgListBase, imgListUsed, tsbtPrev, tsbtNext, tsbtRefresh, tsbtAll, _page, true);
                PopulateToolbar();
                EnableDisableIndexing();
                PopulateLabels();
                _search = string.Empty;
                tbSearch.Visible = false;

                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Deletes the selected entries through RemoveFile, or every entry matched by the last
        /// query. The query case runs DeleteByQuery and then DeleteByQueryIdx, and shows only the
        /// count from the second call.
        /// </summary>
        private void deleteToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            if (_ctx4ListView)
            {
                if ((this.listView1.SelectedItems.Count > 0)
                    && (MessageBox.Show("Do you really want to delete the selected item(s)?", "Delete", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes))
                {
                    this.Cursor = Cursors.WaitCursor;
                    Application.DoEvents();
                    bool abort = false;
                    foreach (ListViewItem item in listView1.SelectedItems)
                    {
                        BsonDocument bsnDoc = (BsonDocument)item.SubItems[0].Tag;
                        DialogResult r;
                        // RemoveFile is called again for as long as it returns false and the user
                        // picks Retry. Ignore skips that item, and Abort stops the whole loop.
                        // With three items selected and Abort chosen on the second, the first is
                        // deleted and the third is never tried.
                        while (!Program._bl.RemoveFile(bsnDoc))
                        {
                            r = MessageBox.Show("Can not delete " + (string)bsnDoc["name"], "Error", MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Warning);
                            if (r == DialogResult.Abort)
                            {
                                abort = true;
                                break;
                            }
                            if (r == DialogResult.Ignore)
                                break;
                        }
                        if (abort)
                            break;
                    }
                    // The list is redrawn even after an abort, so the entries that were already
                    // removed disappear.
                    Program._view.DisplayQuery(this.Cursor, this.listView1, this.tslblStatus, this.tstbPage, imgListBase, imgListUsed, tsbtPrev, tsbtNext, tsbtRefresh, tsbtAll, _page, false);
                    PopulateToolbar();
                    PopulateLabels();
                    this.Cursor = Cursors.Arrow;
                    Application.DoEvents();
                }
            }
            else
            {
                if (MessageBox.Show("Do you really want to delete items from the last query?", "Delete", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    this.Cursor = Cursors.WaitCursor;
                    Application.DoEvents();
                    Program._bl.DeleteByQuery(qb.Query);
                    long removed = Program._bl.DeleteByQueryIdx(qb.Query); // remove from index
                    tslblStatus.Text = "Deleted " + removed.ToString() + " items.";
                    // Calls the refresh button's handler with null sender and arguments to rebuild
                    // the view after the bulk delete.
                    tsbtRefresh_Click(null, null);
                    this.Cursor = Cursors.Arrow;
                    Application.DoEvents();
                }
            }
        }

        /// <summary>
        /// Restores the view saved by the last push. Group views are recognized by their caption,
        /// map/reduce totals by a string[] tag, and anything else is treated as a plain query. A
        /// null from Pop disables the button instead.
        /// </summary>
        private void tsbtUndo_Click(object sender, EventArgs e)
        {
            Undo u = Program._bl.undo.Pop();
            if (u != null)
            {
                this.Cursor = Cursors.WaitCursor;
                Application.DoEvents();
                // A group view is told apart by its saved caption text, which GroupByNoUndo sets to
                // contain "Group by"; a total view by the map/reduce pair in its tag.
                if (u.Text.Contains("Group by"))
                {
                    // The group key is the last word of the caption. For example, "Custom query,
                    // Group by size" gives " size", which is trimmed to "size". A key containing
                    // spaces would keep only its last word.
                    int i = u.Text.LastIndexOf(' ');
                    string key = u.Text.Substring(i);
                    // The state goes back into both Program._bl and qb before GroupByNoUndo runs,
                    // because GroupByNoUndo builds its query from Program._bl.LastQuery.
                    Program._bl.LastQuery = u.Query;
                    Program._bl.LastSort = u.Sort;
                    Program._bl.Limit = u.Limit;
                    Program._bl.LastPage = u.Page;
                    Program._view.LastImage = u.Image;
                    Program._bl.LastTag = u.Tag;
                    qb.Query = u.Query;
                    qb.Sort = u.Sort;
                    qb.Limit = u.Limit;
                    _page = u.Page;
                    GroupByNoUndo(key.Trim(), u.Image, (QueryDocument)u.Tag);
                }
                else if (u.Tag is string[])
                {
                    Program._bl.LastQuery = u.Query;
                    Program._bl.LastSort = u.Sort;
                    Program._bl.Limit = u.Limit;
                    Program._bl.LastPage = u.Page;
                    Program._view.LastImage = u.Image;
                    Program._bl.LastTag = u.Tag;
                    qb.Query = u.Query;
                    qb.Sort = u.Sort;
                    qb.Limit = u.Limit;
                    _page = u.Page;
                    // The tag holds { map, reduce } exactly as ExecuteMapReduce stored it.
                    string[] s = (string[])u.Tag;
                    ExecuteMapReduceNoUndo(s[0], s[1], u.Query, u.Text, u.Image);
                }
                else
                {
                    Program._bl.LastQuery = u.Query;
                    Program._bl.LastSort = u.Sort;
                    Program._bl.Limit = u.Limit;
                    Program._bl.LastPage = u.Page;
                    Program._bl.LastTag = u.Tag;
                    qb.Query = u.Query;
                    qb.Sort = u.Sort;
                    qb.Limit = u.Limit;
                    _page = u.Page;

                    // The plain-query branch redraws at the saved page rather than resetting to
                    // page 0.
                    Program._view.DisplayQuery(this.Cursor, this.listView1, this.tslblStatus, this.tstbPage, imgListBase, imgListUsed, tsbtPrev, tsbtNext, tsbtRefresh, tsbtAll, u.Page, true);
                }                
                PopulateToolbar();
                PopulateLabels();
                // The caption is restored after the branch, overwriting the text that
                // GroupByNoUndo or ExecuteMapReduceNoUndo wrote.
                tbCurDir.Text = u.Text;
                // The undo button stays enabled while entries remain. The back button gets back
                // the state it had when the view was saved.
                if (Program._bl.undo.Empty)
                    tsbtUndo.Enabled = false;
                tsbtBack.Enabled = u.InFolder;
                this.Cursor = Cursors.Arrow;
            }
            else
                tsbtUndo.Enabled = false;
        }

        /// <summary>
        /// Called by the search cloud. The push is guarded so the first view, which has no query
        /// and no sort, leaves nothing on the stack.
        /// </summary>
        void SearchCloudExecuteQuery(QueryDocument query, SortByDocument sort, string name)
        {
            if (Program._bl.LastQuery != null || Program._bl.LastSort != null)
            { 
                tsbtUndo.Enabled = true;
                Program._bl.undo.Push(new Undo(Program._bl.LastQuery, Program._bl.LastSort, Program._bl.Limit, _page, tbCurDir.Text, tsbtBack.Enabled, Program._view.LastImage, Program._bl.LastTag));
            }
            tbCurDir.Text = "Custom query, " + name;
            Program._view.LastCol = -1;
            ExecuteFastQuery(query, sort);
            tsbtBack.Enabled = false;
        }

        /// <summary>
        /// Pushes the current view, runs the map/reduce, and then records the image and a { map,
        /// reduce } tag. The next push stores them, and undo can tell this view apart by the
        /// string[] tag.
        /// </summary>
        void ExecuteMapReduce(string map, string reduce, QueryDocument query, string text, Image img)
        {
            if (Program._bl.LastQuery != null || Program._bl.LastSort != null)
            {
                tsbtUndo.Enabled = true;
                Program._bl.undo.Push(new Undo(Program._bl.LastQuery, Program._bl.LastSort, Program._bl.Limit, _page, tbCurDir.Text, tsbtBack.Enabled, Program._view.LastImage, Program._bl.LastTag));
            }
            ExecuteMapReduceNoUndo(map, reduce, query, text, img);
            Program._view.LastImage = img;
            Program._bl.LastTag = new string[] { map, reduce };
        }

        /// <summary>
        /// Runs the map/reduce without touching the undo stack; undo uses this to replay a saved
        /// view. It always shows page 0 and disables back, refresh and show-all, which do not apply
        /// to the computed result.
        /// </summary>
        void ExecuteMapReduceNoUndo(string map, string reduce, QueryDocument query, string text, Image img)
        {
            tbCurDir.Text = text;
            this.Cursor = Cursors.WaitCursor;
            Application.DoEvents();
            // With a null query the live LastQuery object itself is used, so removing
            // "indexedroot" below changes LastQuery too. A given query is instead stored as a
            // clone, and LastQuery stays apart from the changes below.
            if (query == null)
                query = Program._bl.LastQuery;
            else
            {
                Program._bl.LastQuery = new QueryDocument((BsonDocument)query.Clone());
            }
            // The "indexedroot" condition is dropped before running; GroupByNoUndo and FastSearch
            // drop it the same way.
            if (query.Names.Contains("indexedroot"))
                query.Remove("indexedroot");
            Program._bl.LastPage = 0;
            _page = 0;
            try
            {
                // If MapReduce throws, the message is shown and the list keeps its previous
                // content. The button and search resets below still run.
                ArrayList result = Program._bl.MapReduce(map, reduce, query);
                Program._view.LastCol = -1;
                Application.DoEvents();
                Program._view.PopulateListView(listView1, tslblStatus, tstbPage, imgListBase, imgListUsed, tsbtPrev, tsbtNext, tsbtRefresh, tsbtAll, result, _page, true);
                Program._view.MakeImagesListView(listView1, imgListBase, imgListUsed, img);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            _search = string.Empty;
            tbSearch.Visible = false;
            tsbtBack.Enabled = false;
            tsbtRefresh.Enabled = false;
            tsbtAll.Enabled = false;
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Groups the last query's results by key and shows page 0. Program._bl.LastQuery has to be
        /// set, because it is cloned unconditionally. The clone keeps the removal of "indexedroot"
        /// from reaching LastQuery.
        /// </summary>
        void GroupByNoUndo(string key, Image img, QueryDocument fqry)
        {
            tbCurDir.Text = "Custom query, Group by " + key;
            this.Cursor = Cursors.WaitCursor;
            Application.DoEvents();
            _page = 0;
            Program._view.LastCol = -1;

            QueryDocument q = new QueryDocument((BsonDocument)Program._bl.LastQuery.Clone());
            if (q.Names.Contains("indexedroot"))
                q.Remove("indexedroot");

            ArrayList result = Program._bl.DistinctMapReduce(key, q, true, fqry);
            Application.DoEvents();
            Program._view.PopulateListView(listView1, tslblStatus, tstbPage, imgListBase, imgListUsed, tsbtPrev, tsbtNext, tsbtRefresh, tsbtAll, result, _page, true);
            Program._view.MakeImagesListView(listView1, imgListBase, imgListUsed, img);
            _search = string.Empty;
            tbSearch.Visible = false;
            tsbtBack.Enabled = false;
            tsbtRefresh.Enabled = false;
            tsbtAll.Enabled = false;
            this.Cursor = Cursors.Arrow;
        }
        /// <summary>
        /// Pushes the current view, then groups. The QueryDocument passed in becomes the tag, and
        /// undo hands it back to GroupByNoUndo; undo recognizes the view by its "Group by" caption,
        /// not by the tag.
        /// </summary>
        void GroupBy(string key, Image img, QueryDocument fqry)
        {
            if (Program._bl.LastQuery != null || Program._bl.LastSort != null)
            {
                tsbtUndo.Enabled = true;
                Program._bl.undo.Push(new Undo(Program._bl.LastQuery, Program._bl.LastSort, Program._bl.Limit, _page, tbCurDir.Text, tsbtBack.Enabled, Program._view.LastImage, Program._bl.LastTag));
            }
            GroupByNoUndo(key, img, fqry);
            Program._view.LastImage = img;
            Program._bl.LastTag = fqry;
        }

        // SearchCloud

        private void tsbtSearchCloud_Click(object sender, EventArgs e)
        {
                // The search cloud is created once and its three delegates are wired to this
                // form's handlers. Later clicks show the same instance and bring it to the front.
                if (cloud == null)
                {
                    cloud = new Forms.SearchCloud();
                    cloud.ExecuteQuery =new Forms.SearchCloud.ExecuteQueryDelegate(SearchCloudExecuteQuery);
                    cloud.MapReduce = new Forms.SearchCloud.MapReduceDelegate(ExecuteMapReduce);
                    cloud.GroupBy = new Forms.SearchCloud.GroupByDelegate(GroupBy);
                }
                cloud.Show();
                cloud.BringToFront();
        }

        /// <summary>
        /// Mirrors minimizing and restoring the main window onto the query builder and the search
        /// cloud when they exist. Maximizing leaves them as they are.
        /// </summary>
        private void minermole_SizeChanged(object sender, EventArgs e)
        {
            if (this.WindowState == FormWindowState.Minimized)
            {
                if (qb != null)
                    qb.WindowState = FormWindowState.Minimized;
                if (cloud != null)
                    cloud.WindowState = FormWindowState.Minimized;
            }
            else if (this.WindowState == FormWindowState.Normal)
            {
                if (qb != null)
                    qb.WindowState = FormWindowState.Normal;
                if (cloud != null)
                    cloud.WindowState = FormWindowState.Normal;
            }
        }

        private void showDBConsoleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (Program._bl.SelfDB)
                Program._bl.ShowDBWindow();
        }

        /// <summary>
        /// The base handler runs first. For message 0x0312, WParam 0 shows, restores and activates
        /// the window, and WParam 1 hides it together with any visible query builder and search
        /// cloud.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (m.Msg == 0x0312)
            {
                if (m.WParam.ToInt32() == 0)
                {
                    this.Show();
                    this.WindowState = FormWindowState.Normal;
                    this.Activate();
                }
                else if (m.WParam.ToInt32() == 1)
                {
                    this.Hide();
                    if (qb != null && qb.Visible)
                        qb.Hide();
                    if (cloud != null && cloud.Visible)
                        cloud.Hide();
                }
            }
        }

        /// <summary>
        /// Opens the Windows shell context menu for the selected files, for the current folder when
        /// nothing is selected, or for the files of the last query.
        /// </summary>
        private void windowsShellMenuToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (_ctx4ListView)
            {
                if (this.listView1.SelectedItems.Count > 0)
                {
                    this.Cursor = Cursors.WaitCursor;
                    Application.DoEvents();
                    ShellContextMenu ctxMnu = new ShellContextMenu();
                    // The array is sized to the selection and filled in selection order.
                    FileInfo[] arrFI = new FileInfo[listView1.SelectedItems.Count];
                    int i = 0;
                    foreach (ListViewItem item in listView1.SelectedItems)
                    {
                        BsonDocument lvBsn = (BsonDocument)item.SubItems[0].Tag;
                        arrFI[i++] = new FileInfo((string)lvBsn["fullname"]);
                    }
                    this.Cursor = Cursors.Arrow;
                    // The menu opens 100 pixels above the mouse pointer; the other two calls use
                    // the same offset.
                    ctxMnu.ShowContextMenu(arrFI, new Point(Cursor.Position.X, Cursor.Position.Y - 100));
                }
                else
                {
                    // this menu only if listview is in a phisical folder
                    if (!Directory.Exists(this.tbCurDir.Text))
                        return;
                    ShellContextMenu ctxMnu = new ShellContextMenu();
                    DirectoryInfo[] arrFI = new DirectoryInfo[1];
                    arrFI[0] = new DirectoryInfo(this.tbCurDir.Text);
                    // Parent is null for a drive root, so no menu is shown then.
                    if (arrFI[0].Parent != null)
                        ctxMnu.ShowContextMenu(arrFI, new Point(Cursor.Position.X, Cursor.Position.Y - 100));
                }
            }
            else
            {
                this.Cursor = Cursors.WaitCursor;
                Application.DoEvents();
                // In query mode, a null result from DBFind4ShellCtx means no menu is shown.
                FileInfo[] arrFI = Program._bl.DBFind4ShellCtx(qb.Query);
                this.Cursor = Cursors.Arrow;
                if (arrFI != null)
                {
                    ShellContextMenu ctxMnu = new ShellContextMenu();
                    ctxMnu.ShowContextMenu(arrFI, new Point(Cursor.Position.X, Cursor.Position.Y - 100));
                }
            }
        }

        /// <summary>
        /// Creates a subfolder and indexes it. The base is the caption when it names an existing
        /// folder; otherwise it is the "fullpath" of the first selected item. If neither gives a
        /// path, for example because that key is missing (the lookup error is swallowed), nothing
        /// happens. A base of "C:\Data" and the name "New" give "C:\Data\New".
        /// </summary>
        private void createFolderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string path = string.Empty;
            if (Directory.Exists(tbCurDir.Text))
                path = tbCurDir.Text;
            else
                if (this.listView1.SelectedItems.Count > 0)
                {
                    BsonDocument lvBsn = (BsonDocument)listView1.SelectedItems[0].SubItems[0].Tag;
                    try { path = (string)lvBsn["fullpath"]; }
                    catch { }
                }
            if (path != string.Empty)
            {
                Forms.SaveQuery dlg = new Forms.SaveQuery();
                dlg.BTName = "Create";
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    string wPath = path + "\\" + dlg.QueryName;
                    // For an existing folder the user is asked whether to re-index. On Yes,
                    // CreateDirectory does nothing for a folder that already exists and indexing
                    // proceeds.
                    if (Directory.Exists(wPath))
                    {
                        if (MessageBox.Show("Folder already exists, re-index?", "Create folder", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                            return;
                    }
                    try
                    {
                        this.Cursor = Cursors.WaitCursor;
                        Application.DoEvents();
                        Directory.CreateDirectory(wPath);
                        Indexers.FileIndexer fi = new Indexers.FileIndexer();
                        fi.SetColl(Program._bl.keys, Program._bl.things);
                        // Only the new folder is indexed, down to the default depth; the entries of
                        // a folder that already existed are updated.
                        fi.Index(wPath, true, Program._bl.DefaultDepth);
                        tslblStatus.Text = fi.GetMessage();
                        Program._view.DisplayQuery(this.Cursor, this.listView1, this.tslblStatus, this.tstbPage, imgListBase, imgListUsed, tsbtPrev, tsbtNext, tsbtRefresh, tsbtAll, _page, true);
                        PopulateToolbar();
                        PopulateLabels();
                        this.Cursor = Cursors.Arrow;
                    }
                    catch (Exception exc)
                    {
                        MessageBox.Show(exc.Message, "Create folder", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as the delete handler, but RemoveDB removes entries only from the index and
        /// leaves the files on disk. The query case calls only DeleteByQueryIdx.
        /// </summary>
        private void deleteOnlyDToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (_ctx4ListView)
            {
                if ((this.listView1.SelectedItems.Count > 0)
                    && (MessageBox.Show("Do you really want to delete the selected item(s) from index?", "Delete from index", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes))
                {
                    this.Cursor = Cursors.WaitCursor;
                    Application.DoEvents();
                    bool abort = false;
                    foreach (ListViewItem item in listView1.SelectedItems)
                    {
                        BsonDocument bsnDoc = (BsonDocument)item.SubItems[0].Tag;
                        DialogResult r;
                        while (!Program._bl.RemoveDB(bsnDoc))
                        {
                            r = MessageBox.Show("Can not delete " + (string)bsnDoc["name"], "Error", MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Warning);
                            if (r == DialogResult.Abort)
                            {
                                abort = true;
                                break;
                            }
                            if (r == DialogResult.Ignore)
                                break;
                        }
                        if (abort)
                            break;
                    }
                    Program._view.DisplayQuery(this.Cursor, this.listView1, this.tslblStatus, this.tstbPage, imgListBase, imgListUsed, tsbtPrev, tsbtNext, tsbtRefresh, tsbtAll, _page, false);
                    PopulateToolbar();
                    PopulateLabels();
                    this.Cursor = Cursors.Arrow;
                    Application.DoEvents();
                }
            }
            else
            {
                if (MessageBox.Show("Do you really want to delete items of the last query only from index?", "Delete from index", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    this.Cursor = Cursors.WaitCursor;
                    Application.DoEvents();
                    long removed = Program._bl.DeleteByQueryIdx(qb.Query);
                    tslblStatus.Text = "Deleted " + removed.ToString() + " items.";
                    tsbtRefresh_Click(null, null);
                    this.Cursor = Cursors.Arrow;
                }
            }
        }

        /// <summary>
        /// Indexes directory users through the DSindexer with the IndexerControl dialog. The filter
        /// is taken from the "LDAPDefaultFilter" setting and falls back to "()" when that setting
        /// is missing or empty. Indexing controls are re-enabled or disabled after the dialog
        /// closes.
        /// </summary>
        private void IndexAD()
        {
            Indexer_I fi = new Indexers.DSindexer();
            fi.SetNotify(notifyIcon1);
            Forms.IndexerControl IDlg= new Forms.IndexerControl();
            IDlg.Indexer = fi;
            string dfltFltr = ConfigEditor.ReadSetting("LDAPDefaultFilter");
            if ((dfltFltr != null) && (dfltFltr.Length > 0))
                IDlg.Parameters = dfltFltr;
            else
                IDlg.Parameters = "()";
            IDlg.Help = "Active directory users will be indexed.\nPlease give as parameter a valid directory search filter.";
            IDlg.ShowDialog();
            EnableDisableIndexing();
           }

        /// <summary>
        /// Uses only the first selected item. Its "mail" value is opened as a mailto: URI through
        /// the shell; items without "mail" are ignored.
        /// </summary>
        private void sendEmailToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (listView1.SelectedItems.Count > 0)
            {
                BsonDocument bDoc = (BsonDocument)listView1.SelectedItems[0].SubItems[0].Tag;
                if (bDoc.Names.Contains("mail"))
                {
                    Program._bl.ShellExecute("mailto:" + (string)bDoc["mail"]);
                }
            }
        }

        /// <summary>
        /// Shows every result of the last query on a single page after confirmation. It pushes the
        /// current view and sets Limit to the total Count, so page 0 holds everything.
        /// </summary>
        private void tsbtAll_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("This will take some time and resources, are you sure?", "Show all", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
                return;

            if (Program._bl.LastQuery != null || Program._bl.LastSort != null)
            {
                tsbtUndo.Enabled = true;
                Program._bl.undo.Push(new Undo(Program._bl.LastQuery, Program._bl.LastSort, Program._bl.Limit, _page, tbCurDir.Text, tsbtBack.Enabled, Program._view.LastImage, Program._bl.LastTag));
            }
            Program._bl.Limit = (int) Program._bl.Count; // no limit
            this.Cursor = Cursors.WaitCursor;
            Application.DoEvents();
            _page = 0;
            Program._view.DisplayQuery(this.Cursor, this.listView1, this.tslblStatus, this.tstbPage, imgListBase, imgListUsed, tsbtPrev, tsbtNext, tsbtRefresh, tsbtAll, 0, false);
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Enter (13) stores the upper-cased text in _search and searches the list; Esc (27) clears
        /// the search and hides the box.
        /// </summary>
        private void tbSearch_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == 13)
            {
                _search = tbSearch.Text.ToUpper();
                ListViewSearch(_search);
            }
            else if (e.KeyChar == 27)
            {
                _search = string.Empty;
                tbSearch.Visible = false;
            }
        }

        /// <summary>
        /// Indexes files as archives. A single selected folder goes through the dialog with its
        /// path. Any other selection passes each entry's path directly to the indexer. In query
        /// mode the dialog gets Path "query".
        /// </summary>
        private void asArchiveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Indexer_I zid = new Indexers.ZIPIndexer();
            this.Cursor = Cursors.WaitCursor;
            Application.DoEvents();
            zid.SetNotify(notifyIcon1);
            if (_ctx4ListView)
            {
                if (this.listView1.SelectedItems.Count > 0)
                {
                    this.Cursor = Cursors.WaitCursor;
                    Application.DoEvents();
                    BsonDocument lvBsn = (BsonDocument)listView1.SelectedItems[0].SubItems[0].Tag;
                    // The folder test looks only at the first selected item, and only when it is
                    // the sole selection.
                    if ((listView1.SelectedItems.Count == 1) && ((string)lvBsn["objtype"] == "folder"))
                        new Forms.IndexerControl() { Path = (string)lvBsn["fullname"], Indexer = zid, Help = "All files from the selected folder will be indexed as Archive." }.ShowDialog();
                    else
                        foreach (ListViewItem item in listView1.SelectedItems)
                        {
                            lvBsn = (BsonDocument)item.SubItems[0].Tag;
                            zid.Indexer(Program._bl.keys, Program._bl.things, null, lvBsn["fullname"].ToString());
                        }
                }
            }
            else 
                new Forms.IndexerControl() { Path = "query", Indexer = zid, Help = "All files from the last search will be indexed as Archive." }.ShowDialog();
            this.Cursor = Cursors.Arrow;
        }

        #region helpers

        /// <summary>
        /// Runs a name or keyword search within the last query, sorted by name ascending. The other
        /// conditions of the last query are kept, but name and keyword searches replace each other.
        /// For example, a keyword search for "report" removes any "name" pattern and sets
        /// "Keywords.word" to "report". Program._bl.LastQuery has to be set, because it is cloned.
        /// </summary>
        void FastSearch(string text, bool name)
        {
            if (Program._bl.LastQuery != null || Program._bl.LastSort != null)
            {
                tsbtUndo.Enabled = true;
                Program._bl.undo.Push(new Undo(Program._bl.LastQuery, Program._bl.LastSort, Program._bl.Limit, _page, tbCurDir.Text, tsbtBack.Enabled, Program._view.LastImage, Program._bl.LastTag));
            }
            Program._view.LastCol = -1;
            QueryDocument query = new QueryDocument((BsonDocument)Program._bl.LastQuery.Clone());
            if (query.Names.Contains("indexedroot"))
                query.Remove("indexedroot");
            if (name)
            {
                if (query.Names.Contains("Keywords.word"))
                    query.Remove("Keywords.word");
                // The text is used as a case-insensitive regular expression, so characters such as
                // "." or "*" match as patterns; one that is no valid pattern is reported.
                try
                {
                    query["name"] = new Regex(text, RegexOptions.IgnoreCase);
                }
                catch (ArgumentException err)
                {
                    MessageBox.Show(err.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                tbCurDir.Text = "Custom query, Search for name: " + text;
            }
            else
            {
                if (query.Names.Contains("name"))
                    query.Remove("name");
                query["Keywords.word"] = new BsonString(text);
                tbCurDir.Text = "Custom query, Search for keyword: " + text;
            }
            SortByDocument sort = new SortByDocument();
            sort["name"] = 1;
            ExecuteFastQuery(query, sort);
            tsbtBack.Enabled = false;
        }
        /// <summary>
        /// Forwards to the three-argument overload with false.
        /// </summary>
        void FastSearch(string text, string what)
        {
            FastSearch(text, what, false);
        }

        /// <summary>
        /// Turns search text into a value for a query: an integer when int.Parse accepts it,
        /// otherwise a case-insensitive regular expression. "42" and " -7 " become BsonInt32
        /// values. "abc" and "9999999999", whose overflow is caught, both become patterns with the
        /// "i" option.
        /// </summary>
        BsonValue GetObj(string text)
        {
            try
            {
                int res = int.Parse(text);
                return new BsonInt32(res);
            }
            catch { }
            return new BsonRegularExpression(text, "i");
        }
        #endregion helpers

    }
}
