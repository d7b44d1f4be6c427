/*
 * Handles the main form's menu, toolbar and drag-and-drop actions for indexed items, each shown as
 * a list view row whose BsonDocument sits in the Tag of its first subitem. Most actions work on
 * one of two targets: the selected rows when _ctx4ListView is set, or every item matched by the
 * current query builder's qb.Query. The navigation handlers first push the current query, sort,
 * page and folder text onto Program._bl.undo. They then build a query on "fullpath", sorted by
 * objtype descending and name ascending, and run it through ExecuteFastQuery. ExecuteFastQuery
 * records the query state in Program._bl and repopulates the list through Program._view. Dropped
 * paths can first be copied into the folder shown in tbCurDir before a FileIndexer indexes them.
 * Long operations set the wait cursor and call Application.DoEvents so the cursor is drawn before
 * the UI thread blocks.
 */
using System;
using System.IO;
using System.Windows.Forms;
using minermoleGUIcs.Data;
using MongoDB.Bson;
using MongoDB.Driver;

namespace minermoleGUIcs
{
    public partial class minermole : Form
    {
        #region Label Query functions
        /// <summary>
        /// Asks for a label name with the SaveQuery dialog and applies it either to the selected
        /// rows or to the whole current query, then reloads the label list.
        /// </summary>
        private void labelToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // When _ctx4ListView is set the label goes only to the selected rows; otherwise the
            // else branch labels everything qb.Query matches, without looking at the selection.
            if (_ctx4ListView)
            {
                if (listView1.SelectedItems.Count > 0)
                {
                    Forms.SaveQuery sf = new Forms.SaveQuery();
                    sf.BTName = "Label";
                    // The name is prefilled only for a single selection. The empty catch leaves it
                    // blank when the tag is not a BsonDocument or the document has no "label"
                    // field.
                    if (listView1.SelectedItems.Count == 1)
                        try
                        {
                            sf.QueryName = ((BsonDocument)listView1.SelectedItems[0].SubItems[0].Tag)["label"].ToString();
                        }
                        catch { }
                    if (sf.ShowDialog() == DialogResult.OK)
                    {
                        this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                        // DoEvents lets the wait cursor paint before the per-item loop holds the
                        // UI thread.
                        Application.DoEvents();
                        foreach (ListViewItem l in listView1.SelectedItems)
                        {
                            BsonDocument d = (BsonDocument)l.SubItems[0].Tag;
                            // Each selected document is labelled on its own with the name typed in
                            // the dialog, so one name is shared by all selected rows.
                            Program._bl.SetLabel(d, sf.QueryName);
                        }
                        // The label list is reloaded so a newly created label name shows up at
                        // once.
                        PopulateLabels();
                        this.Cursor = System.Windows.Forms.Cursors.Arrow;
                    }
                }
            }
            else
            {
                Forms.SaveQuery sf = new Forms.SaveQuery();
                sf.BTName = "Label";
                if (sf.ShowDialog() == DialogResult.OK)
                {
                    this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                    Application.DoEvents();
                    // The label is set for the query as a whole through the business layer, not
                    // row by row, so the result does not depend on which page is on screen.
                    Program._bl.SetLabel4Q(sf.QueryName, qb.Query);
                    PopulateLabels();
                    this.Cursor = System.Windows.Forms.Cursors.Arrow;
                }
            }
        }
        #endregion

        #region DragDrop events

        private void listView1_DragDrop(object sender, DragEventArgs e)
        {
            // Drop and enter both hand the event to HandleDragDrop with the same type character
            // 'L'. The dropped paths come back through HandleDragDrop_DroppedEvent.
            HandleDragDrop.HandleDrop(ref e, 'L');
        }

        private void listView1_DragEnter(object sender, DragEventArgs e)
        {
            HandleDragDrop.HandleEnter(ref e, 'L');
        }

        /// <summary>
        /// Returns the path that should be indexed for a dropped file. That is the original path
        /// when copy-paste is off, the copied path on success, and null when copy-paste is on but
        /// tbCurDir is not an existing folder, when the user declines overwriting, or when the copy
        /// fails and the user picks Abort or Ignore.
        /// </summary>
        private string HandleCopyPasteFile(string fn)
        {
            if (cbCopyPaste.Checked && !System.IO.Directory.Exists(tbCurDir.Text)) { return null; }
            if (!cbCopyPaste.Checked) { return fn; }
            bool retry = false;
            // The target keeps the file name but moves into the current folder, e.g. dropping
            // D:\x\a.txt while tbCurDir shows C:\data gives C:\data\a.txt.
            string to = tbCurDir.Text+"\\"+Path.GetFileName(fn);
            if (System.IO.File.Exists(to) && 
                MessageBox.Show("File already exists, overwrite?", "Overwrite", 
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No ) { return null; }
            DialogResult dr;
            do
            {
                try
                {
                    // Overwrite is passed as true because an existing target has already been
                    // confirmed by the user above.
                    File.Copy(fn, to, true);
                    return to;
                }
                catch (Exception e)
                {
                    dr = MessageBox.Show(e.Message, "Error", MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Error);
                    // Retry sets the flag so the do-while runs File.Copy again. The loop only ends
                    // through return or break.
                    if (dr == DialogResult.Retry) { retry = true; }
                    else if (dr == DialogResult.Abort || dr == DialogResult.Ignore) { break; }
                    else { return to; }
                }
            } while (retry);
            // Reached only after Abort or Ignore. The null result means the dropped file is not
            // copied.
            return null;
        }

        /// <summary>
        /// Returns the folder path to index. Unlike the file version, this falls back to the
        /// original dropped path when copy-paste is off, when the current folder is missing, or
        /// when the copy fails. The folder is copied with its contents.
        /// </summary>
        private string HandleCopyPasteDir(string fn)
        {
            // Unlike the file version, a missing current folder returns the original path instead
            // of null.
            if (!cbCopyPaste.Checked || !System.IO.Directory.Exists(tbCurDir.Text)) { return fn; }
            bool retry = false;
            string to = tbCurDir.Text + "\\" + Path.GetFileName(fn);
            // Declining the overwrite also falls back to the original folder, so the dropped
            // folder is still indexed where it lies.
            if (System.IO.Directory.Exists(to) &&
                MessageBox.Show("Folder already exists, overwrite?", "Overwrite",
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No) { return fn; }
            DialogResult dr;
            do
            {
                try
                {
                    // The whole folder is copied through minermoleBL.CopyDir. Any exception from
                    // it goes to the Abort/Retry/Ignore prompt below.
                    minermoleBL.CopyDir(fn, to);
                    return to;
                }
                catch (Exception e)
                {
                    dr = MessageBox.Show(e.Message, "Error", MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Error);
                    if (dr == DialogResult.Retry) { retry = true; }
                    else if (dr == DialogResult.Abort || dr == DialogResult.Ignore) { break; }
                    else { return to; }
                }
            } while (retry);
            // After Abort or Ignore the original path is returned, so indexing still happens on
            // the uncopied folder.
            return fn;
        }

        /// <summary>
        /// Indexes every dropped path with one FileIndexer, then reloads the current page and shows
        /// the indexer's summary message in the status bar.
        /// </summary>
        private void HandleDragDrop_DroppedEvent(string[] FileNames, bool LocalFile, char wType)
        {
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            Application.DoEvents();

            Indexers.FileIndexer fi = new Indexers.FileIndexer();
            // The indexer must get the keys and things collections and load its keys before any
            // path is indexed, which is why these calls come before the loop.
            fi.SetColl(Program._bl.keys, Program._bl.things);
            fi.IndexKeys();
            // Each path has its own try block, so a failure on one path is dropped silently and
            // the rest are still indexed.
            foreach (string fn in FileNames)
                try
                {
                    if (LocalFile)
                    {
                        // Folders are indexed recursively to Program._bl.DefaultDepth. A local
                        // path that is neither an existing folder nor an existing file is skipped.
                        if (Directory.Exists(fn))
                            fi.Index(HandleCopyPasteDir(fn), true, Program._bl.DefaultDepth);
                        else
                            if (File.Exists(fn))
                                fi.IndexFile(HandleCopyPasteFile(fn), true);
                    }
                    else
                        fi.IndexFile(HandleCopyPasteFile(fn), true);
                }
                catch { }

            // The current page is redrawn so the new index entries appear, and indexing is then
            // re-enabled or disabled by EnableDisableIndexing.
            Program._view.DisplayQuery(this.Cursor, listView1, tslblStatus, tstbPage, imgListBase, imgListUsed, tsbtPrev, tsbtNext, tsbtRefresh, tsbtAll, _page,true);
            tslblStatus.Text = fi.GetMessage();
            this.Cursor = System.Windows.Forms.Cursors.Arrow;

            EnableDisableIndexing();
        }
        #endregion

        #region External functions
        private void openMongoShellToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The business layer gets the executable path and reports failure as false, which is
            // the only case that shows the error box.
            if (!Program._bl.OpenMongoShell(Application.ExecutablePath))
                MessageBox.Show("Mongo shell can not be opened!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        #endregion

        #region Toolbutton events
        #region Home button
        /// <summary>
        /// Redraws the current page, then reloads the toolbar and the label list. DeleteByQuery
        /// also calls it directly with null arguments, which it never reads.
        /// </summary>
        private void tsbtRefresh_Click(object sender, EventArgs e)
        {
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            Application.DoEvents();
            Program._view.DisplayQuery(this.Cursor, listView1, tslblStatus, tstbPage, imgListBase, imgListUsed, tsbtPrev, tsbtNext, tsbtRefresh, tsbtAll, _page, true);
            PopulateToolbar();
            PopulateLabels();
            // Clearing _search and hiding tbSearch ends any type-ahead search started earlier.
            _search = string.Empty;
            tbSearch.Visible = false;
            this.Cursor = System.Windows.Forms.Cursors.Arrow;
        }
        #endregion

        /// <summary>
        /// Deletes what the current query matches after confirmation. The choice is either index
        /// entries only, or files and folders on disk plus their index entries.
        /// </summary>
        private void DeleteByQuery()
        {
            if (MessageBox.Show("Are you really want to delete all items found by the query?", "Delete by query",
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                // Yes removes only index entries, No goes on to delete files and folders after one
                // more confirmation, and Cancel does nothing.
                DialogResult b = MessageBox.Show("Delete only index?", "Delete by query",
                MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                if (b == DialogResult.Yes)
                {
                    this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                    Application.DoEvents();
                    // The returned count is the number of index entries removed and is shown in
                    // the status bar.
                    long c = Program._bl.DeleteByQueryIdx(qb.Query);
                    tslblStatus.Text = "Deleted " + c.ToString() + " items.";
                    tsbtRefresh_Click(null,null);
                }
                else
                if (b == DialogResult.No)
                {
                    if (MessageBox.Show("Are you really want to delete files and folders found by the query?", "Delete files and folders by query",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                    {
                        // Files and folders are deleted first, while the index entries that
                        // qb.Query matches still exist. Only after that are the index entries
                        // removed and counted.
                        Program._bl.DeleteByQuery(qb.Query);
                        long c = Program._bl.DeleteByQueryIdx(qb.Query);
                        tslblStatus.Text = "Deleted " + c.ToString() + " items.";
                        tsbtRefresh_Click(null, null);
                    }
                }
            }
            // The cursor is reset on every path, including the cancelled ones where it was never
            // set to wait.
            this.Cursor = System.Windows.Forms.Cursors.Arrow;
        }

        /// <summary>
        /// Runs a query from the first page. It creates the query builder on first use, stores the
        /// query state in Program._bl for paging and undo, and fills the list view with the result.
        /// </summary>
        private void ExecuteFastQuery(QueryDocument query, SortByDocument sort)
        {
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            _page = 0;
            Application.DoEvents();
            // The builder is created only once. Its callbacks are wired to ExecuteQuery and
            // SaveQuery, and its limit starts from the business layer's limit.
            if (qb == null)
            {
                qb = new QueryBuilder();
                qb.QueryDone = new QueryBuilder.SetParameterValueDelegate(ExecuteQuery);
                qb.SaveQuery = new QueryBuilder.SaveQueryDelegate(SaveQuery);
                qb.PopulateFromDB();
                qb.Limit = Program._bl.Limit;
            }
            // Sort and query are set on the builder so actions that read qb.Query later, such as
            // delete, save or label for a query, act on what is now on screen.
            qb.Sort = sort;
            qb.Query = query;

            Program._bl.LastQuery = query;
            Program._bl.LastSort = sort;
            // The builder's limit is written back so both hold the same page size.
            Program._bl.Limit = qb.Limit;
            // Resetting LastPage and clearing LastTag makes later paging start from this query's
            // first page.
            Program._bl.LastPage = 0;
            Program._bl.LastTag = null;

            _page = 0;
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            Application.DoEvents();

            try
            {
                // The skip count is _page times Limit, which is always 0 here because _page was
                // just reset.
                System.Collections.ArrayList items = Program._bl.DBFind(query, sort, _page * Program._bl.Limit);
                Application.DoEvents();
                Program._view.PopulateListView(listView1, tslblStatus, tstbPage, imgListBase, imgListUsed, tsbtPrev, tsbtNext, tsbtRefresh, tsbtAll, items, _page, true);
                Program._view.MakeImagesListView(this.listView1, this.imgListBase, this.imgListUsed);
            }
            catch (Exception e)
            {
                // A failing find or list fill is reported in a message box. The search box and
                // cursor below are still reset afterwards.
                MessageBox.Show(e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            _search = string.Empty;
            tbSearch.Visible = false;
            this.Cursor = System.Windows.Forms.Cursors.Arrow;
            Application.DoEvents();
        }

        /// <summary>
        /// Shows the contents of the first selected item by listing the entries whose fullpath
        /// equals that item's fullname.
        /// </summary>
        private void OpenArchive()
        {
            if (listView1.SelectedItems.Count > 0)
            {
                BsonDocument d = (BsonDocument)listView1.SelectedItems[0].SubItems[0].Tag;
                // The undo entry is pushed only when a previous query or sort exists, so the first
                // navigation leaves nothing to undo.
                if ((Program._bl.LastQuery != null) ||
                        (Program._bl.LastSort != null))
                {
                    tsbtUndo.Enabled = true;
                    Program._bl.undo.Push(new Undo(Program._bl.LastQuery, Program._bl.LastSort,
                        Program._bl.Limit, _page, tbCurDir.Text, tsbtBack.Enabled, Program._view.LastImage, Program._bl.LastTag));
                }
                QueryDocument q = new QueryDocument();
                SortByDocument s = new SortByDocument();
                // Matching children by fullpath against this item's fullname lists the entries
                // directly inside it.
                q["fullpath"] = d["fullname"];
                // Entries are sorted by objtype descending and then by name ascending.
                s["objtype"] = -1;
                s["name"] = 1;
                tbCurDir.Text = (string)d["fullname"];
                tsbtBack.Enabled = true;
                ExecuteFastQuery(q, s);
            }
        }

        /// <summary>
        /// Lists the folder that holds the first selected item, i.e. its siblings, by matching
        /// fullpath against the item's own fullpath.
        /// </summary>
        private void gotoParentToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (listView1.SelectedItems.Count > 0)
            {
                BsonDocument d = (BsonDocument)listView1.SelectedItems[0].SubItems[0].Tag;
                if ((Program._bl.LastQuery != null) ||
                        (Program._bl.LastSort != null))
                {
                    tsbtUndo.Enabled = true;
                    Program._bl.undo.Push(new Undo(Program._bl.LastQuery, Program._bl.LastSort,
                        Program._bl.Limit, _page, tbCurDir.Text, tsbtBack.Enabled, Program._view.LastImage, Program._bl.LastTag));
                }
                QueryDocument q = new QueryDocument();
                SortByDocument s = new SortByDocument();
                // Using the item's fullpath rather than its fullname shows the folder the item is
                // in, not its contents.
                q["fullpath"] = d["fullpath"];
                s["objtype"] = -1;
                s["name"] = 1;
                tbCurDir.Text = (string)d["fullpath"];
                ExecuteFastQuery(q, s);
                tsbtBack.Enabled = true;
            }
        }

        /// <summary>
        /// Same query as OpenArchive: opens the selected item as a folder by listing entries whose
        /// fullpath equals its fullname.
        /// </summary>
        private void gotoFolderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (listView1.SelectedItems.Count > 0)
            {
                BsonDocument d = (BsonDocument)listView1.SelectedItems[0].SubItems[0].Tag;
                if ((Program._bl.LastQuery != null) ||
                        (Program._bl.LastSort != null))
                {
                    tsbtUndo.Enabled = true;
                    Program._bl.undo.Push(new Undo(Program._bl.LastQuery, Program._bl.LastSort,
                        Program._bl.Limit, _page, tbCurDir.Text, tsbtBack.Enabled, Program._view.LastImage, Program._bl.LastTag));
                }
                QueryDocument q = new QueryDocument();
                SortByDocument s = new SortByDocument();
                q["fullpath"] = d["fullname"];
                s["objtype"] = -1;
                s["name"] = 1;
                tbCurDir.Text = (string)d["fullname"];
                ExecuteFastQuery(q, s);
                tsbtBack.Enabled = true;
            }
        }

        /// <summary>
        /// Goes one level above the folder holding the selected item.
        /// </summary>
        private void gotoParentToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            if (listView1.SelectedItems.Count > 0)
            {
                BsonDocument d = (BsonDocument)listView1.SelectedItems[0].SubItems[0].Tag;
                if ((Program._bl.LastQuery != null) ||
                        (Program._bl.LastSort != null))
                {
                    tsbtUndo.Enabled = true;
                    Program._bl.undo.Push(new Undo(Program._bl.LastQuery, Program._bl.LastSort,
                        Program._bl.Limit, _page, tbCurDir.Text, tsbtBack.Enabled, Program._view.LastImage, Program._bl.LastTag));
                }
                // For an item whose fullpath is C:\a\b, Path.GetDirectoryName gives C:\a, and that
                // folder's contents are listed.
                QueryDocument q = new QueryDocument();
                SortByDocument s = new SortByDocument();
                // A drive root has no parent, so its own folder is shown.
                q["fullpath"] = Path.GetDirectoryName(d["fullpath"].ToString()) ?? d["fullpath"].ToString();
                s["objtype"] = -1;
                s["name"] = 1;
                // tbCurDir shows the folder actually queried, which for a root is the item's own
                // fullpath.
                tbCurDir.Text = (string)q["fullpath"];
                ExecuteFastQuery(q, s);
                tsbtBack.Enabled = true;
            }
        }

        /// <summary>
        /// Moves the view one folder up from the path shown in tbCurDir.
        /// </summary>
        private void tsbtBack_Click(object sender, EventArgs e)
        {
            int i;
            // Label, query and custom-query views put a heading in tbCurDir rather than a folder
            // path, so the button does nothing for them.
            if (!tbCurDir.Text.StartsWith("Label:") && !tbCurDir.Text.StartsWith("Query:") && !tbCurDir.Text.StartsWith("Custom query"))
            {
                if ((Program._bl.LastQuery != null) ||
                        (Program._bl.LastSort != null))
                {
                    tsbtUndo.Enabled = true;
                    Program._bl.undo.Push(new Undo(Program._bl.LastQuery, Program._bl.LastSort,
                        Program._bl.Limit, _page, tbCurDir.Text, tsbtBack.Enabled, Program._view.LastImage, Program._bl.LastTag));
                }
                QueryDocument q = new QueryDocument();
                SortByDocument s = new SortByDocument();
                string dn=null;
                // Path.GetDirectoryName can throw on characters that are not valid in a path; in
                // that case the handler just returns.
                try { dn = Path.GetDirectoryName(tbCurDir.Text); } catch { return; }
                // A root gives null. The fallback cuts at the last backslash, e.g. C:\ becomes C:.
                // With no backslash, or one at the start, there is no parent and nothing is
                // queried.
                if (dn == null)
                {
                    i = tbCurDir.Text.LastIndexOf('\\');
                    if (i <= 0) return;
                    dn = tbCurDir.Text.Substring(0, i);
                }
                // For C:\a\b the query lists entries whose fullpath is C:\a, using the same sort
                // as the other navigation handlers.
                q["fullpath"] = dn;
                s["objtype"] = -1;
                s["name"] = 1;
                tbCurDir.Text = (string)q["fullpath"];
                ExecuteFastQuery(q, s);
            }
        }        
        #endregion

        #region save events
        /// <summary>
        /// Stores the selected items, or everything qb.Query matches, through the business layer's
        /// GridFS save.
        /// </summary>
        private void savetoGridToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (_ctx4ListView)
            {
                if (listView1.SelectedItems.Count > 0)
                {
                    this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                    Application.DoEvents();
                    foreach (ListViewItem l in listView1.SelectedItems)
                    {
                        BsonDocument d = (BsonDocument)l.SubItems[0].Tag;
                        // The loop stops at the first item that fails and reports it. Items saved
                        // before it stay saved.
                        if (!Program._bl.SavetoGrid(d))
                        {
                            MessageBox.Show("[" + d["name"].ToString() + "] can not be save to GridFS!",
                                "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            break;
                        }
                    }
                    this.Cursor = System.Windows.Forms.Cursors.Arrow;
                }
            }
            else
            {
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                Application.DoEvents();
                // The query variant gives no per-item result and shows no error dialog.
                Program._bl.SavetoGrid4Q(qb.Query);
                this.Cursor = System.Windows.Forms.Cursors.Arrow;
            }
        }

        /// <summary>
        /// Writes each selected item from GridFS to the local file system, passing null instead of
        /// a target file name.
        /// </summary>
        private void saveToLocalFSToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (listView1.SelectedItems.Count > 0)
            {
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                Application.DoEvents();
                foreach (ListViewItem l in listView1.SelectedItems)
                {
                    BsonDocument d = (BsonDocument)l.SubItems[0].Tag;
                    // The first failure is reported and stops the loop. Earlier items have already
                    // been written.
                    if (!Program._bl.SavefromGrid(d, null))
                    {
                        MessageBox.Show("[" + d["name"].ToString() + "] can not be save to local FS!",
                            "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        break;
                    }
                }
                this.Cursor = System.Windows.Forms.Cursors.Arrow;
            }
        }
        #endregion

        #region delete/open
        /// <summary>
        /// Removes the selected items, or everything qb.Query matches, through the business layer's
        /// GridFS delete.
        /// </summary>
        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (_ctx4ListView)
            {
                if (listView1.SelectedItems.Count > 0)
                {
                    this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                    Application.DoEvents();
                    foreach (ListViewItem l in listView1.SelectedItems)
                    {
                        BsonDocument d = (BsonDocument)l.SubItems[0].Tag;
                        // A failed delete stops the loop, so later selected items are left
                        // untouched.
                        if (!Program._bl.DeletefromGrid(d))
                        {
                            MessageBox.Show("[" + d["name"].ToString() + "] can not be deleted!",
                                "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            break;
                        }
                    }
                    this.Cursor = System.Windows.Forms.Cursors.Arrow;
                }
            }
            else
            {
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                Application.DoEvents();
                // As with saving, the query variant reports no failures.
                Program._bl.DeletefromGrid4Q(qb.Query);
                this.Cursor = System.Windows.Forms.Cursors.Arrow;
            }
        }

        /// <summary>
        /// Opens each selected item through the business layer's OpenfromGrid and stops at the
        /// first one that fails.
        /// </summary>
        private void openToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            if (listView1.SelectedItems.Count > 0)
            {
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                Application.DoEvents();
                foreach (ListViewItem l in listView1.SelectedItems)
                {
                    BsonDocument d = (BsonDocument)l.SubItems[0].Tag;
                    if (!Program._bl.OpenfromGrid(d))
                    {
                        MessageBox.Show("[" + d["name"].ToString() + "] can not be opened!",
                            "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        break;
                    }
                }
                this.Cursor = System.Windows.Forms.Cursors.Arrow;
            }
        }

        /// <summary>
        /// Asks for a target file for each selected item in turn, prefilled with the item's name,
        /// and saves it there from GridFS.
        /// </summary>
        private void saveAsToLocalFSToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (listView1.SelectedItems.Count > 0)
            {
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                Application.DoEvents();
                SaveFileDialog f = new SaveFileDialog();
                foreach (ListViewItem l in listView1.SelectedItems)
                {
                    BsonDocument d = (BsonDocument)l.SubItems[0].Tag;
                    f.FileName = d["name"].ToString();
                    // Cancelling the dialog skips only that item. A failed save stops the loop for
                    // all remaining items.
                    if(f.ShowDialog()==DialogResult.OK)
                    if (!Program._bl.SavefromGrid(d, f.FileName))
                    {
                        MessageBox.Show("[" + d["name"].ToString() + "] can not be save to local FS!",
                            "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        break;
                    }
                }
                this.Cursor = System.Windows.Forms.Cursors.Arrow;
            }
        }

        /// <summary>
        /// Indexes items with a JpegIndexer. A single selected folder, or the current query, goes
        /// through the IndexerControl dialog, while other selections are indexed directly.
        /// </summary>
        private void asImageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Indexer_I fi = new Indexers.JpegIndexer();
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            Application.DoEvents();
            // The indexer gets the form's notify icon before any indexing starts.
            fi.SetNotify(notifyIcon1);
            if (_ctx4ListView)
            {
                if (listView1.SelectedItems.Count > 0)
                {
                    this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                    Application.DoEvents();
                    BsonDocument d = (BsonDocument)listView1.SelectedItems[0].SubItems[0].Tag;
                    // The dialog is used only when exactly one row is selected and its objtype is
                    // "folder". Any other selection, including several folders, is indexed item by
                    // item.
                    if ((listView1.SelectedItems.Count == 1) && (string)d["objtype"]=="folder")
                    {
                        Forms.IndexerControl ic = new Forms.IndexerControl();
                        ic.Path = (string)d["fullname"];
                        ic.Indexer = fi;
                        ic.Help = "All files from the selected folder will be indexed as Image.";
                        ic.ShowDialog();
                    }
                    else
                    {
                        foreach (ListViewItem l in listView1.SelectedItems)
                        {
                            d = (BsonDocument)l.SubItems[0].Tag;
                            // Each item is indexed by its fullname into the keys and things
                            // collections, with null passed as the third argument.
                            fi.Indexer(Program._bl.keys, Program._bl.things, null, d["fullname"].ToString());
                        }
                    }
                }
            }
            else
            {
                Forms.IndexerControl ic = new Forms.IndexerControl();
                // In query mode the dialog gets the literal path "query" instead of a folder path.
                ic.Path = "query";
                ic.Indexer = fi;
                ic.Help = "All files from the last search will be indexed as Image.";
                ic.ShowDialog();
            }
            this.Cursor = System.Windows.Forms.Cursors.Arrow;
        }

        private void asMediaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Same flow as the image handler but with a MediaIndexer and media help texts.
            Indexer_I fi = new Indexers.MediaIndexer();
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            Application.DoEvents();
            fi.SetNotify(notifyIcon1);
            if (_ctx4ListView)
            {
                if (listView1.SelectedItems.Count > 0)
                {
                    this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                    Application.DoEvents();
                    BsonDocument d = (BsonDocument)listView1.SelectedItems[0].SubItems[0].Tag;
                    if ((listView1.SelectedItems.Count == 1) && (string)d["objtype"] == "folder")
                    {
                        Forms.IndexerControl ic = new Forms.IndexerControl();
                        ic.Path = (string)d["fullname"];
                        ic.Indexer = fi;
                        ic.Help = "All files from the selected folder will be indexed as Media.";
                        ic.ShowDialog();
                    }
                    else
                    {
                        foreach (ListViewItem l in listView1.SelectedItems)
                        {
                            d = (BsonDocument)l.SubItems[0].Tag;
                            fi.Indexer(Program._bl.keys, Program._bl.things, null, d["fullname"].ToString());
                        }
                    }
                }
            }
            else
            {
                Forms.IndexerControl ic = new Forms.IndexerControl();
                ic.Path = "query";
                ic.Indexer = fi;
                ic.Help = "All files from the last search will be indexed as Media.";
                ic.ShowDialog();
            }
            this.Cursor = System.Windows.Forms.Cursors.Arrow;
        }

        private void asTextToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Same flow as the image handler but with a TextIndexer, and the dialog variants also
            // get an extension list.
            Indexer_I fi = new Indexers.TextIndexer();
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            Application.DoEvents();
            fi.SetNotify(notifyIcon1);
            if (_ctx4ListView)
            {
                if (listView1.SelectedItems.Count > 0)
                {
                    this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                    Application.DoEvents();
                    BsonDocument d = (BsonDocument)listView1.SelectedItems[0].SubItems[0].Tag;
                    if ((listView1.SelectedItems.Count == 1) && (string)d["objtype"] == "folder")
                    {
                        Forms.IndexerControl ic = new Forms.IndexerControl();
                        ic.Path = (string)d["fullname"];
                        // The comma-separated extension list is passed to the dialog as its
                        // Parameters.
                        ic.Parameters = ".txt,.pdf,.doc";
                        ic.Indexer = fi;
                        ic.Help = "All files from the selected folder will be indexed as text.";
                        ic.ShowDialog();
                    }
                    else
                    {
                        foreach (ListViewItem l in listView1.SelectedItems)
                        {
                            d = (BsonDocument)l.SubItems[0].Tag;
                            fi.Indexer(Program._bl.keys, Program._bl.things, null, d["fullname"].ToString());
                        }
                    }
                }
            }
            else
            {
                Forms.IndexerControl ic = new Forms.IndexerControl();
                ic.Path = "query";
                ic.Parameters = ".txt,.pdf,.doc";
                ic.Indexer = fi;
                ic.Help = "All files from the last search will be indexed as text.";
                ic.ShowDialog();
            }
            this.Cursor = System.Windows.Forms.Cursors.Arrow;
        }
        #endregion

        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            // The existing splash form is reused as the About box, and only while it exists and is
            // not being disposed.
            if (Program._splash!=null && !Program._splash.Disposing)
            {
                Program._splash.Set4About();
                Program._splash.Show();
            }
        }
    }
}
