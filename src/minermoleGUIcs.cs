/*
 * Fills a WinForms ListView with MongoDB query results held as MMobj wrappers, and picks each
 * row's icon. DisplayQuery runs the last stored query through Program._bl, then calls
 * PopulateListView and then MakeImagesListView, in that order. PopulateListView can rebuild the
 * columns with CreateHeader, sets the paging buttons and status text, and adds one row per result
 * using the row builder that fits the result type. Column layouts come from comma-separated
 * "key/width" settings that GetFields resolves against the known keys. Every row keeps its source
 * BsonDocument in SubItems[0].Tag, which MakeImagesListView reads back to choose icons and
 * thumbnails. The instance also remembers the sort column, sort direction, thumbnail mode and
 * current image between calls.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Security.Cryptography;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices.ComTypes;
using minermoleGUIcs.Properties;
using MongoDB.Driver;
using MongoDB.Bson;
using MongoDB.Driver.Builders;
using minermoleGUIcs.Data;
using minermoleVW;


namespace minermoleGUIcs
{
    /// <summary>
    /// Exception type with only the two base constructors and no members of its own.
    /// </summary>
    public class ShellContextMenuException : Exception
    {
        public ShellContextMenuException() : base() { }
        public ShellContextMenuException(string message) : base(message) { }
    }


    /// <summary>
    /// Event data for a hook callback: the hook code plus the raw WPARAM and LPARAM values passed
    /// to it.
    /// </summary>
    public class HookEventArgs : EventArgs
    {
        public int HookCode;    // Hook code
        public IntPtr wParam;   // WPARAM argument value
        public IntPtr lParam;   // LPARAM argument value
    }

    /// <summary>Provides some internal helper methods used by <see cref="ShellContextMenu"/>.</summary>
    static class ShellHelper
    {


        /// <summary>Returns the high word from the given pointer.</summary>
        public static uint HiWord(IntPtr ptr)
        {
            // Both branches shift the value as a 32-bit unsigned number, so the result is its
            // upper 16 bits and never exceeds 0xFFFF; for example 0x12345678 gives 0x1234 and
            // 0x87654321 gives 0x8765.
            if (((uint)ptr & 0x80000000) == 0x80000000)
                return ((uint)ptr >> 16);
            else
                return ((uint)ptr >> 16) & 0xffff;
        }

        /// <summary>Returns the low word from the given pointer.</summary>
        public static uint LoWord(IntPtr ptr)
        {
            // Masks off the upper 16 bits; for example 0x12345678 gives 0x5678.
            return ((uint)ptr & 0xffff);
        }
    }



    /// <summary>
    /// Holds the result-list display logic and the view state (sort column and direction, thumbnail
    /// mode, current image) that persists from one repopulation to the next.
    /// </summary>
    class minermoleView
    {

        /// <summary>
        /// One configured column: the display caption, the document key it shows, and the column
        /// width in pixels.
        /// </summary>
        public struct DetailField
        {

            public string name;
            public string key;
            public int length;

        }

        /// <summary>
        /// Turns a setting such as "name/200,size" into columns, in the order given. Each name
        /// before the slash must match the Name of a key from Program._bl.GetKeys(), and the
        /// caption is that key's Description. Unknown names are dropped. A missing or non-numeric
        /// width becomes 100, so "size" with no slash gets width 100. A missing setting gives an
        /// empty list.
        /// </summary>
        public List<DetailField> GetFields(string type)
        {

            string flds = ConfigEditor.ReadSetting(type);

            List<DetailField> fields = new List<DetailField>();

            if (flds != null)
            {
                string[] f = flds.Split(',');

                // The key list is fetched once per call and searched linearly for every entry, so
                // the first key with a matching Name wins.
                ArrayList a = Program._bl.GetKeys();

                Key k = null;

                foreach (string fc in f)
                {

                    string[] l = fc.Split('/');

                    // Reset for every entry so that a failed lookup does not reuse the key found
                    // for the previous entry.
                    k = null;

                    foreach (Key key in a)
                    {
                        if (key.Name == l[0])
                        {
                            k = key;
                            break;
                        }
                    }

                    if (k != null)
                    {
                        DetailField df = new DetailField();
                        df.name = k.Description;
                        df.key = k.Name;

                        try
                        {
                            // For an entry with no slash, l[1] is out of range; that exception is
                            // caught in the same way as a parse failure.
                            df.length = int.Parse(l[1]);
                        }
                        catch
                        {
                            df.length = 100;
                        }
                        fields.Add(df);
                    }

                }

            }

            return fields;

         }


        /// <summary>
        /// When set, large-icon and tile views use 80x60 thumbnail slots, and images are decoded
        /// outside Details view.
        /// </summary>
        bool _Thumbnail;

        public bool Thumbnail
        {
            get { return _Thumbnail; }
            set { _Thumbnail = value; }
        }
        Image _lastImage;

        public Image LastImage
        {
            get { return _lastImage; }
            set { _lastImage = value; }
        }

        /// <summary>
        /// Index of the column the list is sorted by; -1 means no sort is reapplied after
        /// repopulating.
        /// </summary>
        int _lastCol = -1;

        public int LastCol
        {
            get { return _lastCol; }
            set { _lastCol = value; }
        }


        bool _sortAsc = true;

        public bool SortAsc
        {
            get { return _sortAsc; }
            set { _sortAsc = value; }
        }


        /// <summary>
        /// Image last passed to the four-argument MakeImagesListView. The three-argument overload
        /// reuses it, and it is also what decides whether MapReduce rows get category icons.
        /// </summary>
        Image _curImage;

        /// <summary>
        /// Colors are stored as packed ARGB integers and are unpacked with Color.FromArgb.
        /// </summary>
        public void LoadPrefs(ListView listView1)
        {
            listView1.ForeColor = Color.FromArgb(ConfigEditor.ReadSettingInt("textcolor"));
            listView1.BackColor = Color.FromArgb(ConfigEditor.ReadSettingInt("backcolor"));
        }


        /// <summary>
        /// Builds the columns from the first result. Find and other columns carry their document key
        /// in Tag, which the row builders and the sorter depend on; MapReduce and Distinct get
        /// display-only columns.
        /// </summary>
        public void CreateHeader(ListView listView1, MMobj obj)
        {
            // Only the first result is inspected, so every later row has to fit the column set
            // chosen here.
            BsonDocument doc = obj.Data;
            string objtype = "";
            if (doc.Names.Contains("objtype"))
            {
                objtype = (string)doc["objtype"];
            }
            switch (obj.Type)
            {
                case MMobjType.Find:
                    
                    // This is a substring test on the literal, so an empty objtype, used when the
                    // document has none, also matches and gets the file/folder layout.
                    if ("file,folder".Contains(objtype))
                    {
                        List<DetailField> fields = GetFields("detailview");

                        foreach (DetailField df in fields)
                        {
                            ColumnHeader ch = listView1.Columns.Add(df.name, df.length);
                            ch.Tag = df.key;
                        }
                    }
                    else if(objtype == "user")
                    {
                        List<DetailField> fields = GetFields("detailviewUsers");

                        foreach (DetailField df in fields)
                        {
                            ColumnHeader ch = listView1.Columns.Add(df.name, df.length);
                            ch.Tag = df.key;
                        }
                    }
                    else if (objtype == "computer")
                    {
                        List<DetailField> fields = GetFields("detailviewComputer");

                        foreach (DetailField df in fields)
                        {
                            ColumnHeader ch = listView1.Columns.Add(df.name, df.length);
                            ch.Tag = df.key;
                        }
                    }
                    else if (objtype == "email")
                    {
                        List<DetailField> fields = GetFields("detailviewEMail");

                        foreach (DetailField df in fields)
                        {
                            ColumnHeader ch = listView1.Columns.Add(df.name, df.length);
                            ch.Tag = df.key;
                        }
                    }
                    else
                    {


                        List<DetailField> fields = GetFields("detailviewCustom");

                        foreach (DetailField df in fields)
                        {
                            ColumnHeader ch = listView1.Columns.Add(df.name, df.length);
                            ch.Tag = df.key;
                        }
                    }
                    break;
                case MMobjType.MapReduce:
                    // If the first result has no "value" field, no columns are created for
                    // MapReduce.
                    if (doc.Contains("value"))
                    {
                        listView1.Columns.Add("Name", 100);
                        if (doc["value"] is BsonDocument)
                        {


                            BsonDocument d = (BsonDocument)doc["value"];


                            // The field names of the first result's value document become the
                            // columns, with their first letter capitalized; "count" becomes
                            // "Count". PopulateListView adds the value fields in the same order.
                            foreach (String v in d.Names)
                            {
                            
                                listView1.Columns.Add(v.Substring(0, 1).ToUpper() + v.Substring(1), 100);
                            }
                        }
                        else
                        {
                            listView1.Columns.Add("Value", 200);
                        }
                    }
                    break;
                case MMobjType.Distinct:
                    listView1.Columns.Add("Name", 200);
                    listView1.Columns.Add("Count", 100);
                    listView1.Columns.Add("Size", 150);
                    break;
                // Each field of the first document becomes a column titled with its name
                // capitalized, and the raw name goes in Tag. The Any rows in PopulateListView read
                // their values back through that Tag.
                default:
                    Program._bl.GetKeys();

                    foreach (string k in obj.Data.Names)
                    {
                        ColumnHeader ch = listView1.Columns.Add(k.Substring(0, 1).ToUpper() + k.Substring(1), 150);
                        ch.Tag = k;
                    }

                    break;
            }
        }

        public void MakeImagesListView(ListView listView1, ImageList ilbase, ImageList il)
        {
            // Reuses the image stored by the last four-argument call, which may be null.
            MakeImagesListView(listView1, ilbase, il, _curImage);
        }

        public void MakeImagesListView(ListView listView1, ImageList ilbase, ImageList il, Image imag)
        {
            int imgidx = 0;
            int imgcounter = 0;


            // The image list is rebuilt from scratch on every call, so thumbnail indices from an
            // earlier pass are never reused.
            listView1.SuspendLayout();
            il.Images.Clear();
            _curImage = imag;

            switch (listView1.View)
            {
                case View.Details:
                case View.List:
                    // Image sizes are set on the empty list before any image is added, so every
                    // copied icon and thumbnail is scaled to the current view's slot size.
                    il.ImageSize = new Size(16, 16);
                    break;
                case View.LargeIcon:
                case View.Tile:
                    il.ImageSize = Thumbnail ? new Size(80, 60) : new Size(32, 32);
                    break;
                case View.SmallIcon:
                    il.ImageSize = new Size(32, 32);
                    break;
            }

            // The first 16 base icons are copied to indices 0-15, so the fixed indices used below
            // refer to them: 0 folder, 1 generic, 2 image, 3 audio, 4 video, 5 user, 6 archive, 7
            // zipped file, 8 zipped folder, 9 text, 10 doc, 11 xls, 12 pdf, 13 ppt, 14 computer,
            // 15 email. imgcounter finishes at 16, where per-row images begin.
            for (int i = 0; i < 16; i++)
            {
                il.Images.Add(ilbase.Images[imgcounter++]);
            }

            // A row that matches no branch gets the generic icon.
            foreach (ListViewItem li in listView1.Items)
            {
                imgidx = 1;

                // Every row builder puts the row's source document in the first subitem's Tag;
                // icons are chosen from that document only.
                BsonDocument doc = (BsonDocument)li.SubItems[0].Tag;

                if (doc != null)
                {
                    // Branch order matters: a zipped entry gets the zipped icon even when it also
                    // has EXIF data, and a zipped document whose objtype is neither file nor
                    // folder keeps the generic icon.
                    if (doc.Names.Contains("zipped") && (bool)doc["zipped"])
                    {
                        if (doc.Names.Contains("objtype"))
                        {
                            if ((string)doc["objtype"] == "file")
                            {
                                
                                imgidx = 7;
                            }
                            else if ((string)doc["objtype"] == "folder")
                            {
                                imgidx = 8;
                            }
                        }

                    }
                    else if ((doc.Names.Contains("EXIF") || doc.Names.Contains("Image")) && (listView1.View == View.Details || Thumbnail))
                    {
                        BsonDocument exif = null;


                        // Without an embedded thumbnail under EXIF, Image's is shown.
                        if (doc.Names.Contains("EXIF") && ((BsonDocument)doc["EXIF"]).Contains("Thumbnail"))
                        {
                            exif = (BsonDocument)doc["EXIF"];
                        }
                        else if (doc.Names.Contains("Image"))
                        {
                            exif = (BsonDocument)doc["Image"];
                        }

                        // Only the chosen sub-document is checked for Thumbnail, so when Image is
                        // used but has no thumbnail, the row gets the plain image icon.
                        string b64 = exif != null && exif.Contains("Thumbnail") ? (string)exif["Thumbnail"] : null;

                        if (b64 != null)
                        {
                            try
                            {
                                byte[] bytes = Convert.FromBase64String(b64);
                                var stream = new System.IO.MemoryStream(bytes);
                                Image img = Image.FromStream(stream);
                                il.Images.Add(img);
                                // Each decoded thumbnail is added as its own image, so with three
                                // image rows they take indices 16, 17 and 18.
                                imgidx = imgcounter++;

                            }
                            catch
                            {
                                imgidx = 2;
                            }
                        }
                        else
                        {
                            imgidx = 2;
                        }

                    }
                    else if (doc.Names.Contains("objtype"))
                    {
                        if ((string)doc["objtype"] == "file")
                        {
                            // These are substring tests on the extension, so for example ".tif" or
                            // ".mp" also match a group; a file without an extension gets the generic
                            // icon.
                            if (((string)doc["type"]) == "")
                            {
                                imgidx = 1;
                            }
                            else if (".jpg.gif.bmp.jpeg.tiff.png".Contains((string)doc["type"]))
                            {
                                imgidx = 2;
                            }
                            else if (".mp3.wav.flac.ogg".Contains((string)doc["type"]))
                            {
                                imgidx = 3;
                            }
                            else if (".avi.mpg.mpeg.wmv.divx".Contains((string)doc["type"]))
                            {
                                imgidx = 4;
                            }
                            else if (".zip.rar.tar.tgz.gz".Contains((string)doc["type"]))
                            {
                                imgidx = 6;
                            }
                            else if (((string)doc["type"]) == ".txt")
                            {
                                imgidx = 9;
                            }
                            else if (((string)doc["type"]) == ".doc")
                            {
                                imgidx = 10;
                            }
                            else if (((string)doc["type"]) == ".xls")
                            {
                                imgidx = 11;
                            }
                            else if (((string)doc["type"]) == ".pdf")
                            {
                                imgidx = 12;

                            }
                            else if (((string)doc["type"]) == ".ppt")
                            {
                                imgidx = 13;

                            }
                            else
                            {
                                imgidx = 1;
                            }

                        }
                        else if ((string)doc["objtype"] == "folder")
                        {

                            imgidx = 0;
                        }
                        else if ((string)doc["objtype"] == "user")
                        {

                            imgidx = 5;
                        }
                        else if ((string)doc["objtype"] == "computer")
                        {

                            imgidx = 14;
                        }
                        else if ((string)doc["objtype"] == "email")
                        {

                            imgidx = 15;
                        }
                    }
                    else if (doc.Names.Contains("value") && _curImage == null)
                    {

                        string txt = doc["_id"].ToString();

                        switch (txt)
                        {
                            case "Images":
                                imgidx = 2;
                                break;
                            case "Music":
                                imgidx = 3;
                                break;
                            case "Movies":
                                imgidx = 4;
                                break;
                            default:
                                imgidx = 1;
                                break;
                        }
                    }
                    else if (_curImage != null)
                    {
                        // Every remaining row appends its own copy of the current image and takes
                        // its new index, so the image list grows by one entry per such row.
                        il.Images.Add(_curImage);
                        imgidx = imgcounter++;
                    }

                    // Rows with no document in Tag are left with their previous icon.
                    li.ImageIndex = imgidx;
                }
            }
            listView1.ResumeLayout();
            listView1.Refresh();
        }


        /// <summary>
        /// Builds one file or folder row from the "detailview" columns, the same setting
        /// CreateHeader used, so cells line up with the headers. For files the name loses its
        /// extension and the type comes from the "type" field. Folders get an empty type. Size is
        /// shown as the raw number followed by its formatted form, for example "1536  (" +
        /// FormatNumber(1536) + ")".
        /// </summary>
        void AddFileToListView(ListView listView1, BsonDocument doc, string ot)
        {

            string type = "";
            string size = "";
            string name = "";
            ListViewItem lviw = null;

            if (ot == "file")
            {
                type = doc["type"].ToString();
                size = doc["size"].ToString();

                // long.Parse throws on a size that is not an integer. PopulateListView catches
                // anything thrown here and moves on, and an item already added before the
                // exception stays in the list.
                size = size + "  (" + Program._bl.FormatNumber(long.Parse(size)) + ")";

                name = Path.GetFileNameWithoutExtension(doc["name"].ToString());
            }
            else
            {
                type = "";
                size = doc["size"].ToString();
                size = size + "  (" + Program._bl.FormatNumber(long.Parse(size)) + ")";

                name = doc["name"].ToString();

            }

            // If the setting yields no fields, the loop does not run and no row is added.
            List<DetailField> fields = GetFields("detailview");

            bool first = true;
            // Index of the next subitem. Index 0 is the item text, so the first added subitem is
            // 1.
            int counter = 1;

            foreach (DetailField df in fields)
            {

                // The first configured field becomes the item's own text; every later field is
                // appended as a subitem.
                if (first)
                {


                    if (doc.Names.Contains("name") && df.key == "name")
                    {
                        lviw = listView1.Items.Add(name);
                    }
                    else if (doc.Names.Contains("type") && df.key == "type")
                    {
                        lviw = listView1.Items.Add(type);
                    }
                    else if (doc.Names.Contains("size") && df.key == "size")
                    {
                        lviw = listView1.Items.Add(size);
                    }
                    else if (df.key.Contains("."))
                    {

                        // Only one level of nesting is followed: "EXIF.Make" reads
                        // doc["EXIF"]["Make"], and in "a.b.c" anything after the second part is
                        // ignored. The parent must be a BsonDocument or the cast throws.
                        string[] temp = df.key.Split('.');

                        // A dotted key whose parent is missing gives an empty item.
                        if (doc.Names.Contains(temp[0]))
                        {
                            BsonDocument bs = (BsonDocument)doc[temp[0]];

                            if (bs.Names.Contains(temp[1]))
                            {
                                lviw = listView1.Items.Add(bs[temp[1]].ToString());
                            }
                            else
                            {
                                lviw = listView1.Items.Add("");
                            }

                        }
                        else
                        {
                            lviw = listView1.Items.Add("");
                        }

                    }
                    else if (doc.Names.Contains(df.key))
                    {
                        lviw = listView1.Items.Add(doc[df.key].ToString());
                    }
                    else
                    {
                        lviw = listView1.Items.Add("");
                    }

                    // MakeImagesListView and the icon logic read the whole document back from
                    // here.
                    lviw.SubItems[0].Tag = doc;
                    first = false;
                }
                else
                {
                    if (doc.Names.Contains("name") && df.key == "name")
                    {
                        lviw.SubItems.Add(name);
                        // Each subitem's Tag holds a value beside its display text: the name or
                        // type string, or the size as Int64 rather than the formatted string.
                        lviw.SubItems[(counter++)].Tag = name;
                    }
                    else if (doc.Names.Contains("name") && df.key == "type")
                    {
                        lviw.SubItems.Add(type);
                        lviw.SubItems[(counter++)].Tag = type;
                    }
                    else if (doc.Names.Contains("name") && df.key == "size")
                    {
                        lviw.SubItems.Add(size);
                        lviw.SubItems[(counter++)].Tag = doc["size"].ToInt64();
                    }
                    else if (df.key.Contains("."))
                    {

                        string[] temp = df.key.Split('.');

                        if (doc.Names.Contains(temp[0]))
                        {
                            BsonDocument bs = (BsonDocument)doc[temp[0]];

                            if (bs.Names.Contains(temp[1]))
                            {

                                // The BSON value is unwrapped to a CLR date, int, long, string or
                                // double where possible, so the Tag holds a typed value instead of
                                // the display text.
                                object val = ProcessBsonValue(bs[temp[1]]);

                                lviw.SubItems.Add(val.ToString());
                                lviw.SubItems[(counter++)].Tag = val;
                            }
                            else
                            {
                                // A missing dotted field leaves a null Tag, while a missing plain
                                // field below gets an empty-string Tag.
                                lviw.SubItems.Add("");
                                lviw.SubItems[(counter++)].Tag = null;
                            }

                        }
                        else
                        {
                            lviw.SubItems.Add("");
                            lviw.SubItems[(counter++)].Tag = null;
                        }

                    }
                    else if (doc.Names.Contains(df.key))
                    {
                        object val = ProcessBsonValue(doc[df.key]);
                        lviw.SubItems.Add(val.ToString());
                        lviw.SubItems[(counter++)].Tag = val;
                    }
                    else
                    {
                        lviw.SubItems.Add("");
                        lviw.SubItems[(counter++)].Tag = "";
                    }

                }
            }

        }

        /// <summary>
        /// Builds a user row from the "detailviewUsers" columns. It follows the generic path of
        /// AddFileToListView without the name, type and size special cases, so every cell is the
        /// field's own value.
        /// </summary>
        void AddUserToListView(ListView listView1, BsonDocument doc, string ot)
        {

            ListViewItem lviw = null;


            List<DetailField> fields = GetFields("detailviewUsers");

            bool first = true;
            int counter = 1;

            foreach (DetailField df in fields)
            {

                if (first)
                {



                    if (df.key.Contains("."))
                    {

                        string[] temp = df.key.Split('.');

                        if (doc.Names.Contains(temp[0]))
                        {
                            BsonDocument bs = (BsonDocument)doc[temp[0]];

                            if (bs.Names.Contains(temp[1]))
                            {
                                lviw = listView1.Items.Add(bs[temp[1]].ToString());
                            }
                            else
                            {
                                lviw = listView1.Items.Add("");
                            }

                        }
                        else
                        {
                            lviw = listView1.Items.Add("");
                        }

                    }
                    else if (doc.Names.Contains(df.key))
                    {
                        lviw = listView1.Items.Add(doc[df.key].ToString());
                    }
                    else
                    {
                        lviw = listView1.Items.Add("");
                    }

                    // Same contract as the file rows: the first subitem's Tag holds the source
                    // document for icon selection.
                    lviw.SubItems[0].Tag = doc;
                    first = false;
                }
                else
                {


                    // Same one-level dotted-key lookup as the first column; it yields an empty
                    // cell with a null Tag when the parent or child field is absent.
                    if (df.key.Contains("."))
                    {

                        string[] temp = df.key.Split('.');

                        if (doc.Names.Contains(temp[0]))
                        {
                            BsonDocument bs = (BsonDocument)doc[temp[0]];

                            if (bs.Names.Contains(temp[1]))
                            {

                                object val = ProcessBsonValue(bs[temp[1]]);

                                lviw.SubItems.Add(val.ToString());
                                lviw.SubItems[(counter++)].Tag = val;
                            }
                            else
                            {
                                lviw.SubItems.Add("");
                                lviw.SubItems[(counter++)].Tag = null;
                            }

                        }
                        else
                        {
                            lviw.SubItems.Add("");
                            lviw.SubItems[(counter++)].Tag = null;
                        }

                    }
                    else if (doc.Names.Contains(df.key))
                    {
                        object val = ProcessBsonValue(doc[df.key]);
                        lviw.SubItems.Add(val.ToString());
                        lviw.SubItems[(counter++)].Tag = val;
                    }
                    else
                    {
                        lviw.SubItems.Add("");
                        lviw.SubItems[(counter++)].Tag = "";
                    }

                }
            }

        }

        /// <summary>
        /// Replaces the list contents with the results in al for the given zero-based page. When
        /// header is true, it also rebuilds the columns from the first result. Paging controls
        /// apply only to Find results, and the last sort column is reapplied at the end.
        /// </summary>
        public void PopulateListView(ListView listView1,
        ToolStripStatusLabel tslblStatus,
        ToolStripTextBox tstbPage, ImageList ilbase,
        ImageList il, ToolStripButton left,
        ToolStripButton right, ToolStripButton refr, ToolStripButton all, ArrayList al, int page, bool header)
        {
            // The sorter is removed first so that items are not sorted while they are being added.
            // It is reassigned after the loop if a sort column is set.
            listView1.ListViewItemSorter = null;

            listView1.Items.Clear();

            if (header)
                listView1.Columns.Clear();

            ListViewItem lviw = null;

            //First time the columns need to get created
            if (al != null && al.Count > 0)
            {


                MMobj Mm = (MMobj)al[0];

                if (header)
                    CreateHeader(listView1, Mm);

                // Program._bl.Count is the total number of matches, while al holds only the
                // current page.
                tslblStatus.Text = "Found " + Program._bl.Count;
                if (Mm.Type == MMobjType.Find)
                {
                    if (al.Count < Program._bl.Count)
                        tslblStatus.Text += " showing " + Program._bl.Limit;

                    long pagecount = 1;
                    // Ceiling division: Count 250 with Limit 100 gives (250 + 99) / 100 = 3 pages.
                    // When Count equals Limit the result is set to 1 directly.
                    if (Program._bl.Count != Program._bl.Limit)
                        pagecount = (Program._bl.Count + Program._bl.Limit - 1) / Program._bl.Limit;

                    tstbPage.Text = (page + 1) + "/" + pagecount.ToString();
                    refr.Enabled = true;

                    // Button states by position: the first of several pages enables only next and
                    // all, a single page disables all three, and the last page disables next.
                    if (page == 0 && pagecount > 1)
                    {
                        left.Enabled = false;
                        right.Enabled = true;
                        all.Enabled = true;
                    }
                    else if (page == 0)
                    {
                        right.Enabled = false;
                        left.Enabled = false;
                        all.Enabled = false;
                    }
                    else if (page + 1 == pagecount)
                    {
                        right.Enabled = false;
                        left.Enabled = true;
                        all.Enabled = true;
                    }
                    else
                    {
                        right.Enabled = true;
                        left.Enabled = true;
                        all.Enabled = true;
                    }
                }
                else
                {
                    right.Enabled = false;
                    left.Enabled = false;
                    all.Enabled = false;
                    refr.Enabled = false;
                    tstbPage.Text = "1/1";
                }
            }
            else
            {
                // With no results the list is left empty and the method returns before the sort
                // restoration and layout calls below.
                tslblStatus.Text = "Nothing found";
                tstbPage.Text = "";
                right.Enabled = false;
                left.Enabled = false;
                refr.Enabled = false;
                all.Enabled = false;
                return;
            }
            int counter = 0;
            listView1.SuspendLayout();

            foreach (MMobj mmobj in al)
            {

                BsonDocument doc = mmobj.Data;
                // An error document from the query becomes a single row with its message, and no
                // later results are shown.
                if (doc.Names.Contains("$err"))
                {
                    listView1.Items.Add((string)doc["$err"]).SubItems[0].Tag = doc;
                    break;
                }

                // Counts only non-error results; Any rows use it as their 1-based row number.
                counter++;
                switch (mmobj.Type)
                {
                    case MMobjType.MapReduce:

                        lviw = listView1.Items.Add(doc["_id"].ToString());

                        lviw.SubItems[0].Tag = doc;

                        if (doc.Names.Contains("value"))
                        {
                            if (doc["value"].IsDouble)
                            {

                                // Numeric values are shown as a single subitem. The row's _id
                                // decides how it is shown: "Size" gets a formatted byte count and
                                // "Duration" gets a time span.
                                ListViewItem.ListViewSubItem lvsi = new ListViewItem.ListViewSubItem(lviw, doc["value"].ToString());

                                if (lviw.Text == "Size")
                                {

                                    try
                                    {
                                        // A fraction is rounded; NaN or infinity falls back
                                        // to 0.
                                        lvsi.Tag = Convert.ToInt64(doc["value"].AsDouble);
                                    }
                                    catch
                                    {
                                        lvsi.Tag = 0L;
                                    }


                                    lvsi.Text += " (" + Program._bl.FormatNumber((long)lvsi.Tag) + ")";
                                }
                                else if (lviw.Text == "Duration")
                                {

                                    try
                                    {
                                        lvsi.Tag = Convert.ToInt64(doc["value"].AsDouble);
                                    }
                                    catch
                                    {
                                        lvsi.Tag = 0L;
                                    }

                                    // The rounded value is taken as seconds, so 3725 is shown as
                                    // "01:02:05".
                                    TimeSpan t = TimeSpan.FromSeconds((long)lvsi.Tag);
                                    lvsi.Text = t.ToString();
                                }
                                else
                                {
                                    lvsi.Tag = ProcessBsonValue(doc["value"]);
                                }
                                lviw.SubItems.Add(lvsi);
                            }
                            else if (doc["value"].IsString)
                            {
                                ListViewItem.ListViewSubItem lvsi = new ListViewItem.ListViewSubItem(lviw, doc["value"].ToString());
                                lviw.SubItems.Add(lvsi);
                            }
                            else if (doc["value"] is BsonDocument)
                            {
                                BsonDocument d = (BsonDocument)doc["value"];

                                // Values are added in the document's field order, matching the
                                // columns CreateHeader built from the first result; a result with
                                // a different shape shifts its cells.
                                foreach (object v in d.Values)
                                {
                                    ListViewItem.ListViewSubItem lvsi = new ListViewItem.ListViewSubItem(lviw, v.ToString());
                                    lvsi.Tag = ProcessBsonValue(v);
                                    lviw.SubItems.Add(lvsi);
                                }
                            }
                        }

                        break;


                    case MMobjType.Find:
                        if (doc.Names.Contains("objtype"))
                        {
                            string objtype = (string)doc["objtype"];
                            if (objtype == "file" || objtype == "folder")
                            {
                                // An exception from the file row builder is swallowed and only
                                // that row is affected; user rows have no such guard, so an error
                                // there reaches DisplayQuery's handler.
                                try
                                {
                                    AddFileToListView(listView1, doc, objtype);
                                }
                                catch
                                {

                                }
                            }
                            else if (objtype == "user")
                            {
                                AddUserToListView(listView1, doc, objtype);
                            }
                            else
                            {

                                //Generic
                                bool first = true;

                                // Other object types are matched to columns by the key stored in
                                // each column's Tag, so any column order works.
                                for (int i = 0; i < listView1.Columns.Count; i++)
                                {
                                    // Column Tag holds the document key, which CreateHeader sets
                                    // on Find columns. A column without a Tag would throw here.
                                    if (doc.Contains(listView1.Columns[i].Tag.ToString()))
                                    {
                                        object val = doc[listView1.Columns[i].Tag.ToString()];
                                        val = ProcessBsonValue(val);

                                        // The first present value becomes the item text and holds
                                        // the document in Tag. Later values become subitems whose
                                        // Tag holds the unwrapped value.
                                        if (val == null)
                                        {
                                            lviw.SubItems.Add("");
                                        }
                                        else
                                        {


                                            string oval = val.ToString();

                                            if (first)
                                            {
                                                lviw = listView1.Items.Add(oval);
                                                lviw.SubItems[0].Tag = doc;
                                                first = false;
                                            }
                                            else
                                            {
                                                lviw.SubItems.Add(oval);
                                                if (doc.Contains(listView1.Columns[i].Tag.ToString())) {

                                                    // Each column adds one subitem, so the Tag goes
                                                    // at column index i.
                                                    lviw.SubItems[i].Tag = val;
                                                }

                                            }

                                        }




                                    }
                                    else if (first)
                                    {
                                        lviw = listView1.Items.Add("");
                                        lviw.SubItems[0].Tag = doc;
                                        first = false;
                                    }
                                    else
                                    {
                                        lviw.SubItems.Add("");
                                    }
                                }

                            }
                        }
                        break;

                    case MMobjType.Distinct:
                        // Distinct rows are keyed by _id, with a "value" document holding count
                        // and size that fill the Count and Size columns CreateHeader made.
                        lviw = listView1.Items.Add(doc["_id"].ToString());
                        lviw.SubItems[0].Tag = doc;

                        if (doc.Names.Contains("value"))
                        {

                            BsonDocument d = (BsonDocument)doc["value"];

                            ListViewItem.ListViewSubItem lvsi = new ListViewItem.ListViewSubItem(lviw, d["count"].ToString());

                            lvsi.Tag = ProcessBsonValue(d["count"]);

                            lviw.SubItems.Add(lvsi);

                            lvsi = new ListViewItem.ListViewSubItem(lviw, d["size"].ToString());

                            try
                            {
                                // The size is parsed from its text form; a value that does not
                                // parse as an integer gives 0.
                                lvsi.Tag = long.Parse(d["size"].ToString());
                            }
                            catch
                            {
                                lvsi.Tag = 0L;
                            }

                            lvsi.Text += " (" + Program._bl.FormatNumber((long)lvsi.Tag) + ")";

                            lviw.SubItems.Add(lvsi);
                        }
                        break;

                    case MMobjType.Any:

                        // The item text and Tag are the 1-based result number instead of the
                        // document, so these rows carry no document for icon selection.
                        lviw = listView1.Items.Add(counter.ToString());
                        lviw.SubItems[0].Tag = counter;
                        for (int i = 0; i < listView1.Columns.Count - 1; i++)
                        {


                            Object o = doc[listView1.Columns[i].Tag.ToString()];


                            string text = "";

                            if (o.ToString().Contains("Collection"))
                            {
                                foreach (object t in (List<object>)o)
                                {

                                    text += t.ToString();

                                }
                            }
                            else
                            {
                                text = o.ToString();
                            }



                            lviw.SubItems.Add(text);
                            // Subitem i+1 corresponds to column i, because subitem 0 is the row
                            // number; the Tag keeps the raw BsonValue.
                            lviw.SubItems[i + 1].Tag = doc[listView1.Columns[i].Tag.ToString()];






                        }

                        break;
                }


            }

            // Assigning the comparer sorts the freshly added rows by the remembered column and
            // direction.
            if (_lastCol >= 0)
            {

                listView1.ListViewItemSorter = new ListViewItemComparer(_lastCol, _sortAsc);

                // Trailing spaces and earlier arrow marks are stripped first, so repeated
                // repopulation does not pile up markers on the caption.
                listView1.Columns[_lastCol].Text = listView1.Columns[_lastCol].Text.TrimEnd(' ', ' ', ' ', 'ˆ', 'ˇ');
                // The arrow follows Program._view.SortAsc, while the comparer above was built from
                // this instance's _sortAsc.
                if (Program._view.SortAsc)
                {
                    listView1.Columns[_lastCol].Text += "   ˆ";
                }
                else
                {
                    listView1.Columns[_lastCol].Text += "   ˇ";
                }
            }
            listView1.ResumeLayout();
        }

        /// <summary>
        /// Unwraps a BsonValue into its CLR value when it is a date, Int32, Int64, string or
        /// double; a BsonInt32 holding 5, for instance, comes back as a boxed int 5. Anything else,
        /// including documents, arrays, booleans, ObjectIds and non-BSON objects, is returned
        /// unchanged.
        /// </summary>
        object ProcessBsonValue(object val)
        {
            if (val is BsonValue)
            {

                if (((BsonValue)val).IsDateTime)
                {
                    return ((BsonValue)val).AsDateTime;
                }
                else if (((BsonValue)val).IsInt32)
                {
                    return ((BsonValue)val).AsInt32;
                }
                else if (((BsonValue)val).IsInt64)
                {
                    return ((BsonValue)val).AsInt64;
                }
                else if (((BsonValue)val).IsString)
                {
                    return ((BsonValue)val).AsString;
                }
                else if (((BsonValue)val).IsDouble)
                {
                    return ((BsonValue)val).AsDouble;
                }
            }

            return val;
        }

        /// <summary>
        /// Re-runs the query and sort last stored on Program._bl for a zero-based page and redraws
        /// the list. Nothing happens unless the query or the sort has at least one element.
        /// </summary>
        public void DisplayQuery(Cursor cursor, ListView listView1,
            ToolStripStatusLabel tslblStatus, ToolStripTextBox tstbPage, ImageList ilbase,
            ImageList il, ToolStripButton left, ToolStripButton right, ToolStripButton refr, ToolStripButton tsbtAll, int page, bool header)
        {
            QueryDocument qc = Program._bl.LastQuery;
            SortByDocument sd = Program._bl.LastSort;
            if (qc != null && qc.ElementCount > 0 || (sd != null && sd.ElementCount > 0))
            {


                // DoEvents lets the window repaint before the database call blocks the UI thread.
                cursor = Cursors.WaitCursor;
                Application.DoEvents();
                try
                {
                    // The skip count is the page times the page size, so page 2 with Limit 100
                    // starts at result 200.
                    ArrayList al = Program._bl.DBFind(qc, sd, page * Program._bl.Limit);
                    Application.DoEvents();

                    // Rows must be built before icons are assigned, because MakeImagesListView
                    // reads each row's document from its Tag.
                    Program._view.PopulateListView(listView1, tslblStatus, tstbPage, ilbase, il, left, right, refr, tsbtAll, al, page, header);

                    Program._view.MakeImagesListView(listView1, ilbase, il);

                }
                catch (System.Exception ex)
                {
                    // Any failure while fetching or building the list is shown as a message box
                    // instead of propagating to the caller.
                    System.Windows.Forms.MessageBox.Show(ex.Message, "Error",
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Error);
                }

                cursor = Cursors.Arrow;
            }

        }

    }






}
