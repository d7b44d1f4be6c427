/*
 * Builds lists of preset search items, one list per toolbar button, and tags each item with a Key.
 * A double-click turns the item's Key into a call on one of the public ExecuteQuery, MapReduce or
 * GroupBy delegates, which the owner must assign; an item whose delegate is unassigned does
 * nothing. Most items start from a copy of the program's last query and change one field, so they
 * refine the previous search rather than start a new one. Items can also be dragged out with their
 * Key as the drag data. Closing is cancelled, so the form is only ever hidden and can be reused.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using MongoDB.Bson;
using MongoDB.Driver;
using MongoDB.Driver.Builders;
using minermoleGUIcs.Data;

namespace minermoleGUIcs.Forms
{
    public partial class SearchCloud : Form
    {
        #region Private members

        /// <summary>
        /// Dispatches on the Key type: MapReduce keys run a map/reduce, Modify keys rewrite a
        /// path-bound copy of the last query, GroupBy keys run a grouping, and every other type
        /// runs a query or a sort.
        /// </summary>
        private void lvCloud_DoubleClick(object sender, EventArgs e)
        {
            // MultiSelect is off, so index 0 is the only possible selection.
            if (lvCloud.SelectedItems.Count == 0)
                return;
            // Every item added by the toolbar handlers has a Key as its Tag, so this cast holds
            // for all of them.
            Key k = (Key)lvCloud.SelectedItems[0].Tag;
            // For MapReduce keys, Name holds the map function and Description the reduce function;
            // both are JavaScript strings built by the Totals and Group by lists.
            if (k.Type == KeyType.MapReduce)
            {
                if (MapReduce != null)
                {
                    // Application.DoEvents lets the wait cursor appear before the map/reduce
                    // blocks the UI thread.
                    this.Cursor = Cursors.WaitCursor;
                    Application.DoEvents();
                    // The label passed on depends on the item's visible text, so renaming "Used
                    // DLLs" in the Group by list would make it fall back to "Total".
                    if (lvCloud.SelectedItems[0].Text == "Used DLLs")
                        MapReduce(k.Name, k.Description, (QueryDocument)k.Value,"Custom query, Map by PE.impdlls", imageList1.Images[lvCloud.SelectedItems[0].ImageIndex]);
                    else
                        MapReduce(k.Name, k.Description, (QueryDocument)k.Value, "Total", imageList1.Images[lvCloud.SelectedItems[0].ImageIndex]);
                    this.Cursor = Cursors.Arrow;
                }
            }
            else
                if (k.Type==KeyType.Modify)
                {
                    // The last query is cloned so that the edits below change only this new query
                    // and leave the stored one as it was.
                    QueryDocument query = new QueryDocument((BsonDocument)Program._bl.LastQuery.Clone());
                    // Only a last query that contains a fullpath condition is modified; without
                    // one, double-clicking a Modify item does nothing.
                    if (query!=null&&query.Names.Contains("fullpath"))
                    {
                        // indexedroot is dropped so that the fullpath condition alone limits the
                        // result to the folder tree.
                        if(query.Names.Contains("indexedroot"))
                            query.Remove("indexedroot");
                        BsonValue o=query["fullpath"];
                        // A plain path becomes an anchored regex with its metacharacters escaped. For
                        // example, C:\Data becomes ^C:\\Data($|[\\/]), which matches C:\Data and
                        // everything below it, but not C:\Data2.
                        if(o.IsString)
                        {
                            query["fullpath"] = new Regex(minermoleBL.AtOrBelow((string)o));
                        }
                        // A non-null Description sets the field, and a null Description removes
                        // it. For example, "All Files" sets objtype to "file", while "All Files
                        // and Folders" removes objtype so that both kinds match.
                        if (k.Description != null)
                            query[k.Name] = k.Description;
                        else
                            query.Remove(k.Name);
                        // The item's icon is stored on the shared view before the query runs, so
                        // the results can show it.
                        Program._view.LastImage=imageList1.Images[lvCloud.SelectedItems[0].ImageIndex];
                        if (ExecuteQuery != null)
                            ExecuteQuery(query, Program._bl.LastSort,lvCloud.SelectedItems[0].Text);
                    }
                }
                else
                    if (k.Type == KeyType.GroupBy)
                    {
                         // For GroupBy keys, Name is the field to group on. Description "dupl"
                         // marks a duplicate search.
                         if(GroupBy != null)
                         {
                             this.Cursor = Cursors.WaitCursor;
                             Application.DoEvents();
                             QueryDocument query = new QueryDocument();
                             // For a duplicate search, the filter passed to GroupBy keeps only
                             // entries whose value.count is above 1, meaning values that occur at
                             // least twice, such as two files with the same Hash.
                             if (k.Description == "dupl")
                                query["value.count"]=new BsonDocument().Add("$gt",1);
                             GroupBy(k.Name,imageList1.Images[lvCloud.SelectedItems[0].ImageIndex],query);
                             this.Cursor = Cursors.Arrow;
                         }
                    }
                    else
                        if (ExecuteQuery != null)
                        {
                             // NewQuery keys, such as "All MP3s" and "All EMails", start from an
                             // empty query. All other types start from a clone of the last query.
                             QueryDocument query=new QueryDocument();
                             if(k.Type!=KeyType.NewQuery)
                                query=new QueryDocument((BsonDocument)Program._bl.LastQuery.Clone());
                             // indexedroot is removed so the refined query is not tied to one
                             // indexed root.
                             if (query.Names.Contains("indexedroot"))
                                 query.Remove("indexedroot");
                             // An int Value is a sort direction (1 ascending, -1 descending) on
                             // the field in Name. The query itself is left unchanged, so "Size
                             // descending" re-runs the last search sorted by size, largest first.
                             if(k.Value is int)
                                 ExecuteQuery(query,new SortByDocument(k.Name,(int)k.Value),lvCloud.SelectedItems[0].Text);
                             else
                             {
                                    // The old condition on the field is removed first, so Add does
                                    // not meet an existing element of that name. For example,
                                    // "Jpegs" on a last query with type ".doc" replaces that
                                    // condition with type ".jpg".
                                    if(query.Names.Contains(k.Name))
                                       query.Remove(k.Name);
                                    query.Add(k.Name,BsonValue.Create(k.Value));
                                    // Filter results are always sorted by name, ascending.
                                    ExecuteQuery(query,new SortByDocument("name",1), lvCloud.SelectedItems[0].Text);
                             }
                        }
        }

        /// <summary>
        /// Hides instead of closing, so the delegates and the current list survive for the next
        /// time the form is shown.
        /// </summary>
        private void btClose_Click(object sender, EventArgs e)
        {
            Hide();
        }

        /// <summary>
        /// Every close request is cancelled, so the form object is never disposed through closing.
        /// </summary>
        private void SearchCloud_FormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel=true;
        }

        /// <summary>
        /// The What list is the one shown first.
        /// </summary>
        private void Populate()
        {
            tsbtWhat_Click(null,null);
        }

        private void SearchCloud_Load(object sender, EventArgs e)
        {
            Populate();
        }

        /// <summary>
        /// lvCloud.Clear removes items and columns before each list is built. The number after each
        /// text is an index into imageList1.
        /// </summary>
        private void tsbtWhat_Click(object sender, EventArgs e)
        {
            lvCloud.Clear();
            // String, Bool and Int keys all take the general branch of the double-click handler,
            // which sets field Name to Value on a copy of the last query.
            lvCloud.Items.Add("Files", 2).Tag = new Key(KeyType.String, "objtype", "Type", "file");
            lvCloud.Items.Add("All Files", 41).Tag = new Key(KeyType.Modify, "objtype", "file", null);
            lvCloud.Items.Add("Folders", 1).Tag = new Key(KeyType.String,"objtype", "Type", "folder");
            lvCloud.Items.Add("All Folders", 40).Tag = new Key(KeyType.Modify, "objtype", "folder", null);
            // A QueryDocument value becomes a $in condition, so "Files and Folders" matches
            // objtype "file" or "folder".
            lvCloud.Items.Add("Files and Folders", 42).Tag=new Key(KeyType.String,"objtype","Type",new QueryDocument("$in",new BsonArray().Add("file").Add("folder")));
            // Name objtype with a null Description makes the Modify branch remove the objtype
            // condition.
            lvCloud.Items.Add("All Files and Folders", 39).Tag = new Key(KeyType.Modify, "objtype",null, null);
            lvCloud.Items.Add("Users", 3).Tag = new Key(KeyType.String, "objtype", "Type", "user");
            lvCloud.Items.Add("Computers", 54).Tag = new Key(KeyType.String, "objtype", "Type", "computer");
            // Matches documents whose InGrid field is true.
            lvCloud.Items.Add("In Database", 34).Tag = new Key(KeyType.Bool, "InGrid", "InGrid", true);
            lvCloud.Items.Add("EMails", 55).Tag = new Key(KeyType.String, "objtype", "Type", "email");
        }

        private void tsbtType_Click(object sender, EventArgs e)
        {
            // A single extension is an exact match, and an extension group uses $in. "Source code"
            // reuses icon 26, the same icon as "Text documents".
            lvCloud.Clear();
            lvCloud.Items.Add("Word Documents", 6).Tag = new Key(KeyType.String, "type", "File extension", ".doc");
            lvCloud.Items.Add("Excel sheets", 7).Tag = new Key(KeyType.String, "type", "File extension", ".xls");
            lvCloud.Items.Add("Adobe Acrobat", 10).Tag = new Key(KeyType.String, "type", "File extension", ".pdf");
            lvCloud.Items.Add("Jpegs", 0).Tag = new Key(KeyType.String, "type", "File extension", ".jpg");
            lvCloud.Items.Add("MP3s", 11).Tag = new Key(KeyType.String, "type", "File extension", ".mp3");
            lvCloud.Items.Add("Images", 4).Tag = new Key(KeyType.String, "type", "File extension", new QueryDocument("$in",new BsonArray().Add(".jpg").Add(".gif").Add(".bmp").Add(".tiff").Add(".png")));
            lvCloud.Items.Add("Movies", 12).Tag = new Key(KeyType.String, "type", "File extension", new QueryDocument("$in", new BsonArray().Add(".avi").Add(".wmv").Add(".mpg").Add(".flv").Add(".mpeg").Add(".mp4")));
            lvCloud.Items.Add("Audio files", 9).Tag = new Key(KeyType.String, "type", "File extension", new QueryDocument("$in", new BsonArray().Add(".mp3").Add(".flac").Add(".ogg").Add(".wav")));
            lvCloud.Items.Add("Microsoft Visio", 24).Tag = new Key(KeyType.String, "type", "File extension", ".vsd");
            lvCloud.Items.Add("Powerpoint", 27).Tag = new Key(KeyType.String, "type", "File extension", ".ppt");
            lvCloud.Items.Add("Text documents", 26).Tag = new Key(KeyType.String, "type", "File extension", ".txt");
            lvCloud.Items.Add("Applications", 5).Tag = new Key(KeyType.String, "type", "File extension", ".exe");
            lvCloud.Items.Add("DLLs", 25).Tag = new Key(KeyType.String, "type", "File extension", ".dll");
            lvCloud.Items.Add("Source code", 26).Tag = new Key(KeyType.String, "type", "File extension", new QueryDocument("$in", new BsonArray().Add(".c").Add(".cpp").Add(".cs").Add(".h").Add(".pas").Add(".java")));
            lvCloud.Items.Add("Archives", 8).Tag = new Key(KeyType.String, "type", "File extension", new QueryDocument("$in", new BsonArray().Add(".zip").Add(".rar").Add(".7z").Add(".tgz").Add(".tar").Add(".gz").Add(".arj")));
            // zipped is a bool field. True selects entries stored inside an archive and false
            // selects entries that are not.
            lvCloud.Items.Add("In archive", 13).Tag = new Key(KeyType.Bool, "zipped","In archive", true);
            lvCloud.Items.Add("Not in archive", 2).Tag = new Key(KeyType.Bool, "zipped", "In archive", false);
        }

        private void tsbtDate_Click(object sender, EventArgs e)
        {
            lvCloud.Clear();
            // The cutoff is computed from DateTime.Now when this list is built, not when an item
            // is double-clicked, so a list left open for a long time keeps its old cutoff.
            lvCloud.Items.Add("Created last day", 14).Tag = new Key(KeyType.Datetime, "timesfull.ctime", "Creation time", new QueryDocument("$gte", DateTime.Now.Subtract(new TimeSpan(1, 0, 0, 0))));
            lvCloud.Items.Add("Modified last day", 14).Tag = new Key(KeyType.Datetime, "timesfull.mtime", "Last modify time", new QueryDocument("$gte", DateTime.Now.Subtract(new TimeSpan(1, 0, 0, 0))));
            lvCloud.Items.Add("Created last week", 15).Tag = new Key(KeyType.Datetime, "timesfull.ctime", "Creation time", new QueryDocument("$gte", DateTime.Now.Subtract(new TimeSpan(7, 0, 0, 0))));
            lvCloud.Items.Add("Modified last week", 15).Tag = new Key(KeyType.Datetime, "timesfull.mtime", "Last modify time", new QueryDocument("$gte", DateTime.Now.Subtract(new TimeSpan(7, 0, 0, 0))));
            // A month is taken as a fixed 30 days.
            lvCloud.Items.Add("Created last month", 16).Tag = new Key(KeyType.Datetime, "timesfull.ctime", "Creation time", new QueryDocument("$gte", DateTime.Now.Subtract(new TimeSpan(30, 0, 0, 0))));
            lvCloud.Items.Add("Modified last month", 16).Tag = new Key(KeyType.Datetime, "timesfull.mtime", "Last modify time", new QueryDocument("$gte", DateTime.Now.Subtract(new TimeSpan(30, 0, 0, 0))));
            // Seasons match the creation month number. Winter is 12, 1 and 2, so a file created in
            // January matches Winter.
            lvCloud.Items.Add("Winter", 35).Tag = new Key(KeyType.Int, "timessplit.cmonth", "Creation month", new QueryDocument("$in",new BsonArray().Add(12).Add(1).Add(2)));
            lvCloud.Items.Add("Spring", 37).Tag = new Key(KeyType.Int, "timessplit.cmonth", "Creation month", new QueryDocument("$in", new BsonArray().Add(3).Add(4).Add(5)));
            lvCloud.Items.Add("Summer", 36).Tag = new Key(KeyType.Int, "timessplit.cmonth", "Creation month", new QueryDocument("$in", new BsonArray().Add(6).Add(7).Add(8)));
            lvCloud.Items.Add("Fall", 38).Tag = new Key(KeyType.Int, "timessplit.cmonth", "Creation month", new QueryDocument("$in", new BsonArray().Add(9).Add(10).Add(11)));
        }

        private void tsbtAttribute_Click(object sender, EventArgs e)
        {
            lvCloud.Clear();
            // "Hidden" is added without an image index. Both items match attr by regex, so any
            // attribute string that contains the word matches.
            lvCloud.Items.Add("Hidden").Tag = new Key(KeyType.String, "attr", "Attribute", new Regex("Hidden"));
            lvCloud.Items.Add("System",17).Tag = new Key(KeyType.String,"attr","Attribute",new Regex("System"));
        }
        #endregion
        #region Public members
        /// <summary>
        /// All controls and event hookups come from InitializeComponent. The list is first filled
        /// by the Load handler, not here.
        /// </summary>
        public SearchCloud()
        {
            InitializeComponent();
        }
        #endregion

        /// <summary>
        /// e.Item can be null, so there is a guard. The Key itself is passed as the drag data, and
        /// the drop target reads the field, label and value from it.
        /// </summary>
        private void lvCloud_ItemDrag(object sender, ItemDragEventArgs e)
        {
            if (e.Item == null)
                return;
            ListViewItem lvi = (ListViewItem)e.Item;
            Key k = (Key)lvi.Tag;
            lvCloud.DoDragDrop(k, DragDropEffects.Move | DragDropEffects.Copy);
        }

        private void tsbtCalculus_Click(object sender, EventArgs e)
        {
            lvCloud.Clear();
            // Each file emits its size under the single key 'Size', and the reduce sums them.
            // Three files of 10, 20 and 30 give Size = 60. Summing works however the values are
            // split into batches, because a reduce may be applied again to its own output.
            lvCloud.Items.Add("Total size", 20).Tag = new Key(
                KeyType.MapReduce,
                @"function(){ 
                                        emit('Size',this.size);
                                    }",
                @"function(k,v){
                                        var t = 0;
                                        v.forEach(function (d) {t += d;});
                                        return t;
                                    }"
                , null);
            // Only documents with a Media field emit, so files without media data add nothing to
            // the total.
            lvCloud.Items.Add("Total duration", 21).Tag = new Key(KeyType.MapReduce,
                @"function(){ 
                                        if(this.Media)emit('Duration',this.Media.DurationSeconds);
                                    }",
@"function(k,v){
                                        var t = 0;
                                        v.forEach(function (d) {t += d;});
                                        return t;
                                    }"
                , null);
        }

        private void tsbtGroupBy_Click(object sender, EventArgs e)
        {
            lvCloud.Clear();
            // Each file whose extension is in one of the lists emits {size, count:1} under a
            // category name. Files with other extensions emit nothing. The reduce returns the same
            // {count, size} shape it receives, which MongoDB needs because the reduce output can
            // be fed back into the reduce.
            lvCloud.Items.Add("Type", 53).Tag = new Key(KeyType.MapReduce,
                @"function(){ if(this.type)
                                                {
                                                    if(this.type=="".jpg"" || this.type=="".gif"" || this.type=="".bmp""|| this.type=="".png""|| this.type=="".tiff"")
                                                        emit(""Images"",{size:this.size,count:1});
                                                    if(this.type=="".mp3"" || this.type=="".ogg"" || this.type=="".flac""|| this.type=="".wav"")
                                                        emit(""Music"",{size:this.size,count:1});
                                                    if(this.type=="".avi"" || this.type=="".wmv"" || this.type=="".mpg"" || this.type=="".mpeg"" || this.type=="".mp4"" || this.type=="".flv"")
                                                        emit(""Movies"",{size:this.size,count:1});
                                                    if(this.type=="".doc"" || this.type=="".xls"" || this.type=="".ppt"")
                                                        emit(""Office"",{size:this.size,count:1});
                                                    if(this.type=="".exe"" )
                                                        emit(""Applications"",{size:this.size,count:1});
                                                    if(this.type=="".c"" || this.type=="".cpp"" || this.type=="".cs""|| this.type=="".h""|| this.type=="".pas""|| this.type=="".java"")
                                                        emit(""Source code"",{size:this.size,count:1});
                                                }
                                    }",
@"function(k,v){
                                    var cnt = 0;
                                    var tot = 0;
                                    v.forEach(function (d) {tot+=d.size; cnt+=d.count;});
                                    return {count:cnt,size:tot};
                                }"
                , null);
            // These GroupBy items group on the field in Name. Description is passed on only for
            // the "dupl" check.
            lvCloud.Items.Add("Folder", 1).Tag = new Key(KeyType.GroupBy,"parent", "Folder", null);
            lvCloud.Items.Add("File extension", 18).Tag = new Key(KeyType.GroupBy,"type", "Type", null);
            lvCloud.Items.Add("Path (count files in folders)", 44).Tag = new Key(KeyType.GroupBy, "fullpath", "Path", null);
            lvCloud.Items.Add("Performers", 47).Tag = new Key(KeyType.GroupBy, "Media.Performers", "Performers", null);
            lvCloud.Items.Add("Album", 46).Tag = new Key(KeyType.GroupBy, "Media.Album", "Album", null);
            lvCloud.Items.Add("Genre", 45).Tag = new Key(KeyType.GroupBy, "Media.Genres", "Genres", null);
            lvCloud.Items.Add("Company", 22).Tag = new Key(KeyType.GroupBy, "company", "Type", null);
            lvCloud.Items.Add("Department", 23).Tag = new Key(KeyType.GroupBy, "department", "Type", null);
            lvCloud.Items.Add("Camera Model", 49).Tag = new Key(KeyType.GroupBy, "EXIF.Model", "Model", null);
            lvCloud.Items.Add("Flash", 50).Tag = new Key(KeyType.GroupBy, "EXIF.Flash", "Flash", null);
            lvCloud.Items.Add("Orientation", 51).Tag = new Key(KeyType.GroupBy, "EXIF.Orientation", "Orientation", null);
            // Description "dupl" adds the value.count > 1 filter. With the same Hash this lists
            // identical content stored under different paths.
            lvCloud.Items.Add("Hash, find duplicates", 48).Tag = new Key(KeyType.GroupBy, "Hash", "dupl", null);
            // Description is "Hash", not "dupl", so no count filter is added and every group on
            // the modified field is returned.
            lvCloud.Items.Add("Hash, find modified", 48).Tag = new Key(KeyType.GroupBy, "modified", "Hash", null);
            lvCloud.Items.Add("Name, find duplicates", 43).Tag = new Key(KeyType.GroupBy, "name", "dupl", null);
            lvCloud.Items.Add("Size, find duplicates", 20).Tag = new Key(KeyType.GroupBy, "size", "dupl", null);
            lvCloud.Items.Add("Executable type", 5).Tag=new Key(KeyType.GroupBy,"PE.Subsystem", "Subsystem", null);
            // Each import DLL name in a PE document emits 1, so the sum for each DLL name is the
            // number of files that import it.
            lvCloud.Items.Add("Used DLLs", 25).Tag = new Key(KeyType.MapReduce, @"function(){
	                                        if(this.PE)
	                                        {
		                                        this.PE.impdlls.forEach(function(d){ emit(d,1);});
	                                        }
                                        }",@"function(k,v){
                                            var t = 0;
                                            v.forEach(function (d) {t += d;});
                                            return t;
                                    }"
                , null);
        }

        private void tsbtSort_Click(object sender, EventArgs e)
        {
            lvCloud.Clear();
            // The Datetime type is not checked in the general branch. The int Value alone makes
            // these items sorts, and -1 puts the newest first.
            lvCloud.Items.Add("Last accessed",29).Tag = new Key(KeyType.Datetime, "timesfull.atime", "Access time", -1);
            lvCloud.Items.Add("Modified", 29).Tag = new Key(KeyType.Datetime, "timesfull.mtime", "Modify time", -1);
            lvCloud.Items.Add("Created", 29).Tag = new Key(KeyType.Datetime, "timesfull.ctime", "Create time", -1);
            lvCloud.Items.Add("Indexed", 52).Tag = new Key(KeyType.Datetime, "indexedtime", "Indexed time", -1);
            // Name and size sorts use the same Datetime-typed Key. Only the int direction matters.
            lvCloud.Items.Add("Name ascending", 30).Tag = new Key(KeyType.Datetime, "name", "Name", 1);
            lvCloud.Items.Add("Name descending", 31).Tag = new Key(KeyType.Datetime, "name", "Name", -1);
            lvCloud.Items.Add("Size ascending", 32).Tag = new Key(KeyType.Datetime, "size", "Size", 1);
            lvCloud.Items.Add("Size descending", 33).Tag = new Key(KeyType.Datetime, "size", "Size", -1);
        }

        private void tsbtMusic_Click(object sender, EventArgs e)
        {
            lvCloud.Clear();
            // The BsonDocument type also takes the general branch, so "All music" replaces the
            // type condition in the last query with the audio $in list.
            lvCloud.Items.Add("All music", 9).Tag = new Key(KeyType.BsonDocument, "type", "File extension", new QueryDocument("$in", new BsonArray().Add(".mp3").Add(".flac").Add(".ogg").Add(".wav")));
            // NewQuery drops the last query. The result is all .mp3 files, whatever was searched
            // before.
            lvCloud.Items.Add("All MP3s", 11).Tag = new Key(KeyType.NewQuery, "type", "File extension", ".mp3");
            lvCloud.Items.Add("Group by Performers", 47).Tag = new Key(KeyType.GroupBy, "Media.Performers", "Performers", null);
            lvCloud.Items.Add("Group by Album", 46).Tag = new Key(KeyType.GroupBy, "Media.Album", "Album", null);
            lvCloud.Items.Add("Group by Genre", 45).Tag = new Key(KeyType.GroupBy, "Media.Genres", "Genres", null);
        }

        private void tsbtPhotos_Click(object sender, EventArgs e)
        {
            lvCloud.Clear();
            // Replaces the type condition of the last query with the image extension list.
            lvCloud.Items.Add("All photos", 4).Tag = new Key(KeyType.BsonDocument, "type", "File extension", new QueryDocument("$in", new BsonArray().Add(".jpg").Add(".gif").Add(".bmp").Add(".tiff").Add(".png")));
            lvCloud.Items.Add("Group by Folder", 1).Tag = new Key(KeyType.GroupBy, "parent", "Folder", null);
            lvCloud.Items.Add("Group by Camera Model", 49).Tag = new Key(KeyType.GroupBy, "EXIF.Model", "Model", null);
            lvCloud.Items.Add("Group by Flash", 50).Tag = new Key(KeyType.GroupBy, "EXIF.Flash", "Flash", null);
            lvCloud.Items.Add("Group by Orientation", 51).Tag = new Key(KeyType.GroupBy, "EXIF.Orientation", "Orientation", null);
        }

        private void tsbtEMails_Click(object sender, EventArgs e)
        {
            lvCloud.Clear();
            // A NewQuery key, so this lists every email without keeping earlier conditions.
            lvCloud.Items.Add("All EMails", 55).Tag = new Key(KeyType.NewQuery, "objtype", "Type","email");
            lvCloud.Items.Add("Group by From", 43).Tag = new Key(KeyType.GroupBy, "from", "From", null);
            lvCloud.Items.Add("Group by To", 43).Tag = new Key(KeyType.GroupBy, "to", "To", null);
        }
    }
}
