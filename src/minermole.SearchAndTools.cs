/*
 * Handles the main window's search, tool and housekeeping commands. FastSearch builds a MongoDB
 * query from a text and a field or object type, pushes the current query state onto the undo
 * stack, and hands the query to ExecuteFastQuery. Choosing an entry from the undo drop-down writes
 * a saved state back without pushing a new one. Tool commands such as hashing, executable or
 * security indexing, and copy/move act either on the selected list items or on the last search,
 * chosen by _ctx4ListView, which btDoQuery_Click sets to false when it opens the shared context
 * menu. Other handlers mount the filesystem on R or Q, export the list as CSV, and let the tray
 * icon open a desktop search box whose input DesktopSearch parses.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Text.RegularExpressions;
using System.DirectoryServices;
using System.Runtime.InteropServices;

using MongoDB.Bson;
using MongoDB.Driver;
using MongoDB.Driver.Builders;

namespace minermoleGUIcs
{
	public partial class minermole : Form
	{
		/// <summary>
		/// With general set, the text becomes the value of the field named by what, through GetObj.
		/// Otherwise it is a name pattern, optionally narrowed by object type. Either way the
		/// results are sorted by name, ascending.
		/// </summary>
		private void FastSearch(string text, string what, bool general)
		{
			// A state is pushed only when a query or sort exists, so the first search of a session
			// leaves nothing to undo.
			if (Program._bl.LastQuery != null || Program._bl.LastSort != null) {
				tsbtUndo.Enabled = true;
				Program._bl.undo.Push(new minermoleGUIcs.Data.Undo(Program._bl.LastQuery, Program._bl.LastSort,
					Program._bl.Limit, _page, tbCurDir.Text, tsbtBack.Enabled,
					Program._view.LastImage, Program._bl.LastTag));
			}
			Program._view.LastCol = -1;
			var q = new QueryDocument();
			if (general) {
				// The field name is used as typed, so a desktop search such as "ext: jpg" yields a
				// query on the field "ext" with the value GetObj("jpg").
				q[what] = GetObj(text);
				tbCurDir.Text = "Custom query, Search for " + what + ": " + text;
			} else {
				// The text is a regular expression, not a literal, and matches anywhere in the
				// name regardless of case; one that is no valid pattern is reported.
				try {
					q["name"] = new Regex(text, RegexOptions.IgnoreCase);
				} catch (ArgumentException err) {
					MessageBox.Show(err.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				// An empty type adds no objtype condition, so every object type whose name matches
				// is returned.
				if (what != "")
					q["objtype"] = what;
				tbCurDir.Text = "Custom query, Search for name: " + text;
			}
			var sort = new SortByDocument("name", 1);

			ExecuteFastQuery(q, sort);

			// The undo entry pushed above kept the earlier Back state, so undoing this search
			// restores it.
			tsbtBack.Enabled = false;
		}

		private void btFastSearch_Click(object sender, EventArgs e)
		{
			if (tbName.Text.Length == 0)
				return;
			FastSearch(tbName.Text, true);
		}

		private void tbName_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Character 13 is Enter; it runs the same general search as the button, and Handled
			// stops the text box from processing the key further.
			if (e.KeyChar == (char)13) {
				if (tbName.Text.Length > 0)
					FastSearch(tbName.Text, true);
				e.Handled = true;
			}
		}

		private void btKeyword_Click(object sender, EventArgs e)
		{
			if (tbName.Text.Length == 0)
				return;
			FastSearch(tbName.Text, false);
		}

		private void keywordsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (listView1.SelectedItems.Count > 0) {
				// Each row carries its BsonDocument in the Tag of its first subitem; only the
				// first selected row is opened here.
				var doc = (BsonDocument)listView1.SelectedItems[0].SubItems[0].Tag;
				minermoleGUIcs.Forms.Keywords f = new minermoleGUIcs.Forms.Keywords();
				f.Populate(doc);
				f.Show();
			}
		}

		private void btIcon_Click(object sender, EventArgs e)
		{
			// The view buttons call the menu handlers with null sender and arguments, so those
			// handlers must not depend on either.
			iconToolStripMenuItem_Click(null, null);
		}

		private void btList_Click(object sender, EventArgs e)
		{
			listToolStripMenuItem_Click(null, null);
		}

		private void btDetails_Click(object sender, EventArgs e)
		{
			detailsToolStripMenuItem_Click(null, null);
		}

		private void btThumb_Click(object sender, EventArgs e)
		{
			thumbnailsToolStripMenuItem_Click(null, null);
		}

		private void tsbtUndo_DropDownOpening_1(object sender, EventArgs e)
		{
			// Each entry's Tag is its position in the list GetItems returns, and the click handler
			// passes that position back to Pop.
			var items = Program._bl.undo.GetItems();
			tsbtUndo.DropDownItems.Clear();
			int i = 0;
			foreach (var text in items)
				tsbtUndo.DropDownItems.Add(text).Tag = i++;
		}

		private void tsbtUndo_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			int idx = (int)e.ClickedItem.Tag;
			// A null result means there was nothing to restore, and the undo button is then
			// disabled.
			var ret = Program._bl.undo.Pop(idx);
			if (ret != null) {
				// DoEvents lets the wait cursor paint before the slow query starts.
				this.Cursor = Cursors.WaitCursor;
				Application.DoEvents();

				// Group-by entries are recognised only by their text. The group name is the last
				// space-separated word: "Group by extension" yields " extension", and Trim removes
				// the leading space.
				if (ret.Text.Contains("Group by")) {
					var name = ret.Text.Substring(ret.Text.LastIndexOf(' ')).Trim();
					//do not use regular API, it will push into the undo buffer
					Program._bl.LastQuery = ret.Query; Program._bl.LastSort = ret.Sort;
					Program._bl.Limit = ret.Limit; Program._bl.LastPage = ret.Page;
					Program._view.LastImage = ret.Image; Program._bl.LastTag = ret.Tag;
					qb.Query = ret.Query; qb.Sort = ret.Sort;
					qb.Limit = ret.Limit; _page = ret.Page;
					// For group-by entries the saved Tag must be a QueryDocument, or this cast
					// throws.
					GroupByNoUndo(name, ret.Image, (QueryDocument)ret.Tag);
				} else {
					Program._bl.LastQuery = ret.Query; Program._bl.LastSort = ret.Sort;
					Program._bl.Limit = ret.Limit; Program._bl.LastPage = ret.Page;
					Program._bl.LastTag = ret.Tag;
					qb.Query = ret.Query; qb.Sort = ret.Sort;
					qb.Limit = ret.Limit; _page = ret.Page;
					// Reruns the stored query and shows the page that was saved with it.
					Program._view.DisplayQuery(this.Cursor, listView1, tslblStatus, tstbPage, imgListBase, imgListUsed,
						tsbtPrev, tsbtNext, tsbtRefresh, tsbtAll, ret.Page, true);
				}
				PopulateToolbar();
				PopulateLabels();
				tbCurDir.Text = ret.Text;
				// The button stays enabled while entries remain, so further clicks can step back
				// through them.
				if (Program._bl.undo.Empty)
					tsbtUndo.Enabled = false;
				// InFolder holds the Back state saved with the entry, so Back works again after
				// returning to a folder listing.
				tsbtBack.Enabled = ret.InFolder;
				this.Cursor = Cursors.Arrow;
			} else
				tsbtUndo.Enabled = false;
		}

		private void tsbtPref_Click(object sender, EventArgs e)
		{
			minermoleGUIcs.Forms.Pref f = new minermoleGUIcs.Forms.Pref();
			f.ShowDialog();
			// ShowDialog is modal, so the preferences are reloaded into the list only after the
			// window closes.
			Program._view.LoadPrefs(listView1);
			//We need to refresh GUI after coming back from preferences window
			tsbtRefresh_Click(null, null);
			EnableDisableIndexing();
		}

		/// <summary>
		/// On each tick the shell menu opens only while its menu item is enabled.
		/// </summary>
		private void timerRightClick_Tick(object sender, EventArgs e)
		{
			if (windowsShellMenuToolStripMenuItem.Enabled)
				windowsShellMenuToolStripMenuItem_Click(null, null);
		}

		private void minermole_Shown(object sender, EventArgs e)
		{
			ToolTip tooltip;

			// The splash has stayed up while the program started; the same form is the About box.
			if (Program._splash != null)
				Program._splash.Hide();

			// Each balloon is shown for 5000 ms at a fixed offset. An empty database points the
			// hint at the toolbar; otherwise it points at the name box.
			if (Program._bl.DBEmpty()) {
				tooltip = new ToolTip();
				tooltip.IsBalloon = true;
				tooltip.Show("Database empty.\nTry to index some files or folders.", toolStrip1, 500, -40, 5000);
			} else {
				tooltip = new ToolTip();
				tooltip.IsBalloon = true;
				tooltip.Show("In the 'Indexed' view you can search the whole database.", tbName, 10, -30, 5000);
			}
		}

		/// <summary>
		/// There are three cases. A single selected folder opens the Hasher in an IndexerControl
		/// dialog for that path. Any other selection is hashed item by item through StoreHash. In
		/// query mode the dialog opens without a path, with the parameter "Calculate query".
		/// </summary>
		private void calculateToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (_ctx4ListView) {
				if (listView1.SelectedItems.Count > 0) {
					this.Cursor = Cursors.WaitCursor;
					Application.DoEvents();
					var doc = (BsonDocument)listView1.SelectedItems[0].SubItems[0].Tag;
					// The folder check applies only to a single selection; a folder among several
					// selected items goes to StoreHash like the rest.
					if (listView1.SelectedItems.Count == 1 && (string)doc["objtype"] == "folder") {
						var ihasher = new minermoleGUIcs.Indexers.Hasher();
						ihasher.SetNotify(notifyIcon1);
						var form = new minermoleGUIcs.Forms.IndexerControl();
						form.Path = (string)doc["fullname"]; form.Indexer = ihasher; form.Text = "Hasher";
						form.Parameters = "Calculate"; form.ParametersVisible = false;
						form.Help = "Calculate MD5 hash for files in the selected folder.";
						form.ShowDialog();
					} else {
						foreach (ListViewItem l in listView1.SelectedItems) {
							doc = (BsonDocument)l.SubItems[0].Tag;
							try {
								Program._bl.StoreHash(doc);
							} catch (Exception exc) {
								// A failure shows its own message and the loop goes on with the
								// next item.
								MessageBox.Show(exc.Message + ": " + doc["name"].ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
							}
						}
					}
					this.Cursor = Cursors.Arrow;
				}
			} else { //Query
				this.Cursor = Cursors.WaitCursor;
				Application.DoEvents();
				var ihasher = new minermoleGUIcs.Indexers.Hasher();
				ihasher.SetNotify(notifyIcon1);
				var form = new minermoleGUIcs.Forms.IndexerControl();
				form.Indexer = ihasher; form.Text = "Hasher";
				form.Parameters = "Calculate query"; form.ParametersVisible = false;
				form.Help = "Calculate MD5 hash for files from the last search.";
				form.ShowDialog();
				this.Cursor = Cursors.Arrow;
			}
		}

		/// <summary>
		/// Uses the same three cases as the hash calculation, with CheckHash and the "Check"
		/// parameters.
		/// </summary>
		private void checkToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (_ctx4ListView) {
				if (listView1.SelectedItems.Count > 0) {
					this.Cursor = Cursors.WaitCursor;
					Application.DoEvents();
					var doc = (BsonDocument)listView1.SelectedItems[0].SubItems[0].Tag;
					if (listView1.SelectedItems.Count == 1 && (string)doc["objtype"] == "folder") {
						var ihasher = new minermoleGUIcs.Indexers.Hasher();
						ihasher.SetNotify(notifyIcon1);
						var form = new minermoleGUIcs.Forms.IndexerControl();
						form.Path = (string)doc["fullname"]; form.Indexer = ihasher; form.Text = "Hasher";
						form.Parameters = "Check"; form.ParametersVisible = false;
						form.Help = "Check for modified files in the selected folder.";
						form.ShowDialog();
					} else {
						int x = 0;
						foreach (ListViewItem l in listView1.SelectedItems) {
							doc = (BsonDocument)l.SubItems[0].Tag;
							try {
								Program._bl.CheckHash(doc);
								// x counts the items for which CheckHash did not throw. For
								// example, 5 selected items with 1 failure give "Hash OK for 4
								// from 5"; a single item updates no status.
								x++;
							} catch (Exception exc) {
								MessageBox.Show(exc.Message + ": " + doc["name"].ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
							}
						}
						if (listView1.SelectedItems.Count > 1)
							tslblStatus.Text = "Hash OK for " + x + " from " + listView1.SelectedItems.Count;
					}
					this.Cursor = Cursors.Arrow;
				}
			} else { //Query
				this.Cursor = Cursors.WaitCursor;
				Application.DoEvents();
				var ihasher = new minermoleGUIcs.Indexers.Hasher();
				ihasher.SetNotify(notifyIcon1);
				var form = new minermoleGUIcs.Forms.IndexerControl();
				form.Indexer = ihasher; form.Text = "Hasher";
				form.Parameters = "Check query"; form.ParametersVisible = false;
				form.Help = "Check for modified files from the last search.";
				form.ShowDialog();
				this.Cursor = Cursors.Arrow;
			}
		}

		private void btDoQuery_Click(object sender, EventArgs e)
		{
			// The menu opens at the button's location relative to tbCurDir. The flag then makes
			// its commands act on the last search instead of the selection.
			ctxtMenuListView.Show(tbCurDir, btDoQuery.Location);
			_ctx4ListView = false;
		}

		private void renameToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Renaming needs exactly one selected item; the SaveQuery dialog is reused as the name
			// prompt.
			if (listView1.SelectedItems.Count == 1) {
				this.Cursor = Cursors.WaitCursor;
				Application.DoEvents();
				var doc = (BsonDocument)listView1.SelectedItems[0].SubItems[0].Tag;
				if ((string)doc["objtype"] == "file" || (string)doc["objtype"] == "folder") {
					minermoleGUIcs.Forms.SaveQuery sq = new minermoleGUIcs.Forms.SaveQuery();
					sq.QueryName = (string)doc["name"];
					sq.BTName = "Rename";
					sq.Width = 400;
					// A false result from Rename is reported; a success refreshes the list so the
					// new name shows.
					if (sq.ShowDialog() == DialogResult.OK)
						if (!Program._bl.Rename(doc, sq.QueryName))
							MessageBox.Show("Rename failed for " + doc["name"].ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
						else
							tsbtRefresh_Click(null, null);
				} else
					MessageBox.Show("Only files and folders can be renamed!", "Error",
						MessageBoxButtons.OK, MessageBoxIcon.Error);
				this.Cursor = Cursors.Arrow;
			}
		}

		private void asExecutableToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// The indexer is created before branching because all three paths use it. In query
			// mode its dialog gets the path "query".
			Indexer_I i = new minermoleGUIcs.Indexers.PEIndexer();
			this.Cursor = Cursors.WaitCursor;
			Application.DoEvents();
			i.SetNotify(notifyIcon1);
			if (_ctx4ListView) {
				if (listView1.SelectedItems.Count > 0) {
					this.Cursor = Cursors.WaitCursor;
					Application.DoEvents();
					var doc = (BsonDocument)listView1.SelectedItems[0].SubItems[0].Tag;
					if (listView1.SelectedItems.Count == 1 && (string)doc["objtype"] == "folder") {
						var form = new minermoleGUIcs.Forms.IndexerControl();
						form.Path = (string)doc["fullname"]; form.Indexer = i;
						form.Help = "All files from the selected folder will be indexed as Executable.";
						form.ShowDialog();
					} else {
						foreach (ListViewItem l in listView1.SelectedItems) {
							doc = (BsonDocument)l.SubItems[0].Tag;
							// Items that are not a single folder are indexed one by one by full
							// name, here on the UI thread.
							i.Indexer(Program._bl.keys, Program._bl.things, null, (string)doc["fullname"]);
						}
					}
				}
			} else { //Query
				var form = new minermoleGUIcs.Forms.IndexerControl();
				form.Path = "query"; form.Indexer = i;
				form.Help = "All files from the last search will be indexed as Executable.";
				form.ShowDialog();
			}
			this.Cursor = Cursors.Arrow;
		}

		private void mountMinerMoleFilesystemToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Both mount commands share the one Program._fs. If it is already mounted, nothing
			// happens, even when it is mounted under the other drive letter.
			if (Program._fs == null) {
				Program._fs = new minermoleFSmain();
				Program._fs.Mount('R');
				// Mounted is checked only after a fixed half-second wait.
				Thread.Sleep(500);
				if (!Program._fs.Mounted)
					MessageBox.Show("Mounting failed. Check if Dokan driver is installed.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error); 
			} else {
				if (!Program._fs.Mounted) {
					Program._fs.Mount('R');
					Thread.Sleep(500);
					if (!Program._fs.Mounted)
						MessageBox.Show("Mounting failed. Check if Dokan driver is installed.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error); 
				}
			}
		}

		private void unMountToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Does nothing unless a filesystem exists and is mounted.
			if (Program._fs != null && Program._fs.Mounted)
				Program._fs.UnMount();
		}

		private void mountMMFSQueryToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (Program._fs == null) {
				Program._fs = new minermoleFSmain();
				Program._fs.Mount('Q');
				Thread.Sleep(500);
				if (!Program._fs.Mounted)
					MessageBox.Show("Mounting failed. Check if Dokan driver is installed.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			} else {
				if (!Program._fs.Mounted) {
					Program._fs.Mount('Q');
					Thread.Sleep(500);
					if (!Program._fs.Mounted)
						MessageBox.Show("Mounting failed. Check if Dokan driver is installed.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error); 
				}
			}
		}

		private void cloneToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (listView1.SelectedItems.Count == 1) {
				this.Cursor = Cursors.WaitCursor;
				Application.DoEvents();
				var doc = (BsonDocument)listView1.SelectedItems[0].SubItems[0].Tag;
				// Cloning works on exactly one selected item.
				Program._bl.Clone(doc);
				this.Cursor = Cursors.Arrow;
			}
		}

		private void saveListToCVSToolStripMenuItem_Click_1(object sender, EventArgs e)
		{
			SaveFileDialog sfd = new SaveFileDialog();
			sfd.Filter = "CSV (comma separated) files (*.csv)|*.csv";
			if (sfd.ShowDialog() == DialogResult.OK) {
				try {
					// False overwrites an existing file instead of appending to it.
					using (TextWriter tw = new StreamWriter(sfd.FileName, false)) {
						for (int i = 0; i < listView1.Items.Count; i++) {
							string st = "";
							for (int j = 0; j < listView1.Items[i].SubItems.Count; j++) {
								string cell = listView1.Items[i].SubItems[j].Text;
								// A cell with a comma, quote or line break is quoted, its quotes doubled.
								if (cell.IndexOfAny(new char[] { ',', '"', '\r', '\n' }) >= 0)
									cell = "\"" + cell.Replace("\"", "\"\"") + "\"";
								// Every cell, the last one included, is followed by a comma.
								st += cell + ",";
							}
							// Only the trailing separator is trimmed.
							tw.WriteLine(st.TrimEnd(new char[] { ',' }));
						}
					}
				} catch (Exception err) {
					// Any file or write error is shown and the export stops.
					MessageBox.Show(err.Message, "Error",
						MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>
		/// The move command calls this handler with its own sender, so a menu item whose text is
		/// "Move" selects moving; the sender must be a ToolStripMenuItem for the cast to work.
		/// </summary>
		private void copyToolStripMenuItem_Click(object sender, EventArgs e)
		{
			FolderBrowserDialog fb = new FolderBrowserDialog();
			fb.Description = "Select destination folder";
			if (fb.ShowDialog() != DialogResult.OK)
				return;

			if (_ctx4ListView) {
				if (listView1.SelectedItems.Count > 0) {
					this.Cursor = Cursors.WaitCursor;
					Application.DoEvents();
					var paths = new List<string>();
					foreach (ListViewItem l in listView1.SelectedItems) {
						var doc = (BsonDocument)l.SubItems[0].Tag;
						paths.Add((string)doc["fullname"]);
					}
					// Retry reruns the whole operation with the same paths; Abort and Ignore both
					// end the loop.
					while (true)
						try {
							Program._bl.FileOp(paths, fb.SelectedPath, ((ToolStripMenuItem)sender).Text == "Move");
							break;
						} catch (Exception exc) {
							DialogResult dr = MessageBox.Show(exc.Message, "Error", MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Exclamation);
							if (dr == DialogResult.Retry)
								continue;
							break;
						}
					this.Cursor = Cursors.Arrow;
				}
			} else { //Query
				this.Cursor = Cursors.WaitCursor;
				Application.DoEvents();
				while (true)
					try {
						// In query mode the files are those matched by the last stored query.
						Program._bl.FileOp4Q(Program._bl.LastQuery, fb.SelectedPath, ((ToolStripMenuItem)sender).Text == "Move");
						break;
					} catch (Exception exc) {
						DialogResult dr = MessageBox.Show(exc.Message, "Error", MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Exclamation);
						if (dr == DialogResult.Retry)
							continue;
						break;
					}
				this.Cursor = Cursors.Arrow;
			}
		}

		private void moveToolStripMenuItem_Click(object sender, EventArgs e)
		{
			copyToolStripMenuItem_Click(sender, e);
		}

		private void getSecurityAttributesToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Follows the same three paths as the executable indexing: a folder dialog, direct
			// indexing per item, or a query dialog.
			var isa = new minermoleGUIcs.Indexers.SecurityIndexer();
			this.Cursor = Cursors.WaitCursor;
			Application.DoEvents();
			isa.SetNotify(notifyIcon1);
			if (_ctx4ListView) {
				if (listView1.SelectedItems.Count > 0) {
					this.Cursor = Cursors.WaitCursor;
					Application.DoEvents();
					var doc = (BsonDocument)listView1.SelectedItems[0].SubItems[0].Tag;
					if (listView1.SelectedItems.Count == 1 && (string)doc["objtype"] == "folder") {
						var form = new minermoleGUIcs.Forms.IndexerControl();
						form.Path = (string)doc["fullname"]; form.Indexer = isa;
						form.Help = "Security attributes will be indexed for all files from the selected folder.";
						form.ShowDialog();
					} else {
						foreach (ListViewItem l in listView1.SelectedItems) {
							doc = (BsonDocument)l.SubItems[0].Tag;
							isa.Indexer(Program._bl.keys, Program._bl.things, null, (string)doc["fullname"]);
						}
					}
				}
			} else { //Query
				var form = new minermoleGUIcs.Forms.IndexerControl();
				form.Path = "query"; form.Indexer = isa;
				form.Help = "Security attributes will be indexed for all files from the last search.";
				form.ShowDialog();
			}
			this.Cursor = Cursors.Arrow;
		}

		private void watchForChangesToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (listView1.SelectedItems.Count > 0) {
				this.Cursor = Cursors.WaitCursor;
				Application.DoEvents();
				var doc = (BsonDocument)listView1.SelectedItems[0].SubItems[0].Tag;
				// Only a single selected folder is watched; any other selection just resets the
				// cursor.
				if (listView1.SelectedItems.Count == 1 && (string)doc["objtype"] == "folder")
					Program._bl.WatchFolder((string)doc["fullname"]);
				this.Cursor = Cursors.Arrow;
			}
		}

		/// <summary>
		/// The input must contain exactly one colon to be read as "prefix: value". "file: report"
		/// searches the type "file" for "report". An unknown prefix such as "ext: jpg" becomes a
		/// general field search. Text with no colon, or with several, such as "C:\a:b", is searched
		/// as a name with no type.
		/// </summary>
		private void DesktopSearch(string query)
		{
			if (query == "")
				return;
			string[] st = query.Split(':');
			if (st.Length == 2)
				switch (st[0].Trim().ToLower()) {
					case "user":
						FastSearch(st[1].Trim(), "user");
						break;
					case "file":
						FastSearch(st[1].Trim(), "file");
						break;
					case "folder":
						FastSearch(st[1].Trim(), "folder");
						break;
					case "email":
						FastSearch(st[1].Trim(), "email");
						break;
					case "computer":
						FastSearch(st[1].Trim(), "computer");
						break;
					default:
						FastSearch(st[1].Trim(), st[0].Trim(), true);
						break;
				}
			else
				FastSearch(query, "");
			Show(); //Make it visible again
			// Restoring the normal state and activating brings the window to the front to show the
			// results.
			WindowState = FormWindowState.Normal;
			Activate();
		}

		private void notifyIcon1_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
				return;
			// Only left clicks count. Each one opens a new search box at the bottom-right of the
			// primary screen's working area, wired to DesktopSearch.
			minermoleGUIcs.Forms.DSearch d = new minermoleGUIcs.Forms.DSearch();
			d.StartPosition = FormStartPosition.Manual;
			d.Location = new System.Drawing.Point(Screen.PrimaryScreen.WorkingArea.Right - d.Size.Width,
				Screen.PrimaryScreen.WorkingArea.Bottom - d.Size.Height);
			d.Search = new minermoleGUIcs.Forms.DSearch.SearchDelegate(DesktopSearch);
			d.Show();
			d.Focus();
			d.Activate();
		}

		/// <summary>
		/// Releases the designer-created components when disposing, then lets the base form release
		/// its own resources.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}
		
	}
}
