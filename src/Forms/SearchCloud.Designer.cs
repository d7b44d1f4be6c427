using System;
using System.Drawing;
using System.IO;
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
        private System.ComponentModel.IContainer components=null;

        /// <summary>
        /// Invoked with the filter, the sort and the clicked item's text as caption. While it is
        /// null, plain filter, sort and Modify items do nothing on double-click.
        /// </summary>
        public delegate void ExecuteQueryDelegate(QueryDocument query, SortByDocument sort, string name);

        public ExecuteQueryDelegate ExecuteQuery;

        /// <summary>
        /// Receives the map and reduce JavaScript, an optional filter, a caption and the item's
        /// image.
        /// </summary>
        public delegate void MapReduceDelegate(string map, string reduce, QueryDocument query, string text, Image img);

        public MapReduceDelegate MapReduce;

        /// <summary>
        /// Receives the field to group on, the item's image and a filter over the grouped results.
        /// </summary>
        public delegate void GroupByDelegate(string key, Image img, QueryDocument fqry);

        public GroupByDelegate GroupBy;

        /// <summary>
        /// components owns imageList1, so the images are released here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SearchCloud));
            btClose = new System.Windows.Forms.Button();
            toolStrip1 = new System.Windows.Forms.ToolStrip();
            tsbtWhat = new System.Windows.Forms.ToolStripButton();
            toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            tsbtType = new System.Windows.Forms.ToolStripButton();
            tsbtDate = new System.Windows.Forms.ToolStripButton();
            tsbtAttribute = new System.Windows.Forms.ToolStripButton();
            toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            tsbtSort = new System.Windows.Forms.ToolStripButton();
            tsbtGroupBy = new System.Windows.Forms.ToolStripButton();
            tsbtCalculus = new System.Windows.Forms.ToolStripButton();
            toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            tsbtMusic = new System.Windows.Forms.ToolStripButton();
            tsbtPhotos = new System.Windows.Forms.ToolStripButton();
            lvCloud = new ListView();
            imageList1 = new System.Windows.Forms.ImageList(this.components);
            label1 = new Label();
            tsbtEMails = new System.Windows.Forms.ToolStripButton();
            toolStrip1.SuspendLayout ();
            SuspendLayout ();
            // 
            // btClose
            // 
            btClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            btClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            btClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btClose.Location = new System.Drawing.Point(498, 295);
            btClose.Name = "btClose";
            btClose.Size = new System.Drawing.Size(87, 36);
            btClose.TabIndex = 2;
            btClose.Text = "Close";
            btClose.UseVisualStyleBackColor = true;
            btClose.Click += new System.EventHandler(this.btClose_Click);
            // 
            // toolStrip1
            // 
            toolStrip1.Font = new System.Drawing.Font("Times New Roman", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbtWhat,
            this.toolStripSeparator1,
            this.tsbtType,
            this.tsbtDate,
            this.tsbtAttribute,
            this.toolStripSeparator2,
            this.tsbtSort,
            this.tsbtGroupBy,
            this.tsbtCalculus,
            this.toolStripSeparator3,
            this.tsbtMusic,
            this.tsbtPhotos,
            this.tsbtEMails});
            toolStrip1.Location = new System.Drawing.Point(0, 0);
            toolStrip1.Name = "toolStrip1";
            toolStrip1.Size = new System.Drawing.Size(597, 25);
            toolStrip1.TabIndex = 3;
            toolStrip1.Text = "toolStrip1";
            // 
            // tsbtWhat
            // 
            this.tsbtWhat.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbtWhat.Image = ((System.Drawing.Image)
                       (resources.GetObject("tsbtWhat.Image")));
            this.tsbtWhat.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtWhat.Name = "tsbtWhat";
            this.tsbtWhat.Size = new System.Drawing.Size(39, 22);
            this.tsbtWhat.Text = "What";
            this.tsbtWhat.Click += new System.EventHandler(this.tsbtWhat_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbtType
            // 
            this.tsbtType.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbtType.Image = ((System.Drawing.Image)
                        (resources.GetObject("tsbtType.Image")));
            this.tsbtType.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtType.Name = "tsbtType";
            this.tsbtType.Size = new System.Drawing.Size(37, 22);
            this.tsbtType.Text = "Type";
            this.tsbtType.Click += new System.EventHandler(this.tsbtType_Click);
            // 
            // tsbtDate
            // 
            this.tsbtDate.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbtDate.Image = ((System.Drawing.Image)
                        (resources.GetObject("tsbtDate.Image")));
            this.tsbtDate.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtDate.Name = "tsbtDate";
            this.tsbtDate.Size = new System.Drawing.Size(36, 22);
            this.tsbtDate.Text = "Date";
            this.tsbtDate.Click += new System.EventHandler(this.tsbtDate_Click);
            // 
            // tsbtAttribute
            // 
            this.tsbtAttribute.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbtAttribute.Image = ((System.Drawing.Image)
                         (resources.GetObject("tsbtAttribute.Image")));
            this.tsbtAttribute.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtAttribute.Name = "tsbtAttribute";
            this.tsbtAttribute.Size = new System.Drawing.Size(83, 22);
            this.tsbtAttribute.Text = "File Attribute";
            this.tsbtAttribute.Click += new System.EventHandler(this.tsbtAttribute_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbtSort
            // 
            this.tsbtSort.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbtSort.Image = ((System.Drawing.Image)
                      (resources.GetObject("tsbtSort.Image")));
            this.tsbtSort.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtSort.Name = "tsbtSort";
            this.tsbtSort.Size = new System.Drawing.Size(49, 22);
            this.tsbtSort.Text = "Sort by";
            this.tsbtSort.Click += new System.EventHandler(this.tsbtSort_Click);
            // 
            // tsbtGroupBy
            // 
            this.tsbtGroupBy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbtGroupBy.Image = ((System.Drawing.Image)
                      (resources.GetObject("tsbtGroupBy.Image")));
            this.tsbtGroupBy.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtGroupBy.Name = "tsbtGroupBy";
            this.tsbtGroupBy.Size = new System.Drawing.Size(59, 22);
            this.tsbtGroupBy.Text = "Group by";
            this.tsbtGroupBy.Click += new System.EventHandler(this.tsbtGroupBy_Click);
            // 
            // tsbtCalculus
            // 
            this.tsbtCalculus.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbtCalculus.Image = ((System.Drawing.Image)
                        (resources.GetObject("tsbtCalculus.Image")));
            this.tsbtCalculus.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtCalculus.Name = "tsbtCalculus";
            this.tsbtCalculus.Size = new System.Drawing.Size(44, 22);
            this.tsbtCalculus.Text = "Totals";
            this.tsbtCalculus.Click += new System.EventHandler(this.tsbtCalculus_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbtMusic
            // 
            this.tsbtMusic.Image = ((System.Drawing.Image)
                   (resources.GetObject("tsbtMusic.Image")));
            this.tsbtMusic.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtMusic.Name = "tsbtMusic";
            this.tsbtMusic.Size = new System.Drawing.Size(59, 22);
            this.tsbtMusic.Text = "Music";
            this.tsbtMusic.Click += new System.EventHandler(this.tsbtMusic_Click);
            // 
            // tsbtPhotos
            // 
            this.tsbtPhotos.Image = ((System.Drawing.Image)
                     (resources.GetObject("tsbtPhotos.Image")));
            this.tsbtPhotos.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtPhotos.Name = "tsbtPhotos";
            this.tsbtPhotos.Size = new System.Drawing.Size(62, 22);
            this.tsbtPhotos.Text = "Photos";
            this.tsbtPhotos.Click += new System.EventHandler(this.tsbtPhotos_Click);

            // 
            // lvCloud
            // 
            lvCloud.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            lvCloud.Font = new System.Drawing.Font("Times New Roman", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            lvCloud.LargeImageList = this.imageList1;
            lvCloud.Location = new System.Drawing.Point(0, 28);
            lvCloud.MultiSelect = false;
            lvCloud.Name = "lvCloud";
            lvCloud.Size = new System.Drawing.Size(597, 261);
            lvCloud.TabIndex = 4;
            lvCloud.UseCompatibleStateImageBehavior = false;
            lvCloud.View = System.Windows.Forms.View.Tile;
            lvCloud.DoubleClick += new System.EventHandler(this.lvCloud_DoubleClick);
            lvCloud.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.lvCloud_ItemDrag);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "1277105824_jpg.png");
            this.imageList1.Images.SetKeyName(1, "1275299092_folder.png");
            this.imageList1.Images.SetKeyName(2, "1275297842_unknown.png");
            this.imageList1.Images.SetKeyName(3, "1276593312_personal.png");
            this.imageList1.Images.SetKeyName(4, "1275298530_iPhoto.png");
            this.imageList1.Images.SetKeyName(5, "1277106256_application-x-ms-dos-executable.png");
            this.imageList1.Images.SetKeyName(6, "1277106317_page_white_word.png");
            this.imageList1.Images.SetKeyName(7, "1277106336_page_white_excel.png");
            this.imageList1.Images.SetKeyName(8, "1276866143_Archive.png");
            this.imageList1.Images.SetKeyName(9, "1275298755_audio-x-generic.png");
            this.imageList1.Images.SetKeyName(10, "1277106399_page_white_acrobat.png");
            this.imageList1.Images.SetKeyName(11, "1277106532_mp3.png");
            this.imageList1.Images.SetKeyName(12, "1275299245_redhat-sound_video.png");
            this.imageList1.Images.SetKeyName(13, "1276869491_page_white_zip.png");
            this.imageList1.Images.SetKeyName(14, "1277106792_1day.png");
            this.imageList1.Images.SetKeyName(15, "1277107839_7days.png");
            this.imageList1.Images.SetKeyName(16, "1277107901_month.png");
            this.imageList1.Images.SetKeyName(17, "1277108569_kservices.png");
            this.imageList1.Images.SetKeyName(18, "1277108617_Filetype.png");
            this.imageList1.Images.SetKeyName(19, "1277108772_stock_calendar-view-year.png");
            this.imageList1.Images.SetKeyName(20, "1277108827_size_both_32.png");
            this.imageList1.Images.SetKeyName(21, "1277108858_size_width_32.png");
            this.imageList1.Images.SetKeyName(22, "1277108922_company.png");
            this.imageList1.Images.SetKeyName(23, "1277108934_Department.png");
            this.imageList1.Images.SetKeyName(24, "1277111845_gnome-mime-applciation-vnd.stardivision.writer.png");
            this.imageList1.Images.SetKeyName(25, "1277111875_filetypes.png");
            this.imageList1.Images.SetKeyName(26, "1277112031_Text Document.png");
            this.imageList1.Images.SetKeyName(27, "1277112430_page_white_powerpoint.png");
            this.imageList1.Images.SetKeyName(28, "1277113149_toggle_log.png");
            this.imageList1.Images.SetKeyName(29, "1277114182_gtk-sort-descending.png");
            this.imageList1.Images.SetKeyName(30, "1277114190_sort-ascend.png");
            this.imageList1.Images.SetKeyName(31, "1277114194_sort-descend.png");
            this.imageList1.Images.SetKeyName(32, "1277114297_view-sort-ascending.png");
            this.imageList1.Images.SetKeyName(33, "1277114291_view-sort-descending.png");
            this.imageList1.Images.SetKeyName(34, "1277114725_server_database.png");
            this.imageList1.Images.SetKeyName(35, "1277117322_christmas_7.png");
            this.imageList1.Images.SetKeyName(36, "sun_lrg.gif");
            this.imageList1.Images.SetKeyName(37, "Red-bird-icon.png");
            this.imageList1.Images.SetKeyName(38, "new11.gif");
            this.imageList1.Images.SetKeyName(39, "1277193839_folder_download.png");
            this.imageList1.Images.SetKeyName(40, "1277194046_folder_apollon.png");
            this.imageList1.Images.SetKeyName(41, "1277194094_application-x-kgetlist.png");
            this.imageList1.Images.SetKeyName(42, "1277194150_Folder.png");
            this.imageList1.Images.SetKeyName(43, "1277470443_Rename Document.png");
            this.imageList1.Images.SetKeyName(44, "1277470484_path_32.png");
            this.imageList1.Images.SetKeyName(45, "1277542153_guitar.png");
            this.imageList1.Images.SetKeyName(46, "1277541977_folder_music.png");
            this.imageList1.Images.SetKeyName(47, "1277542018_network.png");
            this.imageList1.Images.SetKeyName(48, "1277562909_barcode.png");
            this.imageList1.Images.SetKeyName(49, "1277564621_camera.png");
            this.imageList1.Images.SetKeyName(50, "1277564721_flash_32.png");
            this.imageList1.Images.SetKeyName(51, "1277564828_view_orientation.png");
            this.imageList1.Images.SetKeyName(52, "1277821049_stock_insert_index_marker.png");
            this.imageList1.Images.SetKeyName(53, "1277976860_editcopy.png");
            this.imageList1.Images.SetKeyName(54, "1278510313_server.png");
            this.imageList1.Images.SetKeyName(55, "1292417006_mail.png");
            // 
            // label1
            // 
            label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            label1.Font = new System.Drawing.Font("Times New Roman", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label1.ForeColor = Color.RoyalBlue;
            label1.Location = new System.Drawing.Point(12, 295);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(408, 39);
            label1.TabIndex = 5;
            label1.Text = "Double click to search and display or\r\ndrag items to Query Builder \"Search for\" " +
    "list !";

            // 
            // tsbtEMails
            // 
            this.tsbtEMails.Image = ((System.Drawing.Image)
                     (resources.GetObject("tsbtEMails.Image")));
            this.tsbtEMails.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtEMails.Name = "tsbtEMails";
            this.tsbtEMails.Size = new System.Drawing.Size(64, 22);
            this.tsbtEMails.Text = "EMails";
            this.tsbtEMails.Click += new System.EventHandler(this.tsbtEMails_Click);

            // 
            // SearchCloud
            // 
            AcceptButton = btClose;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = btClose;
            ClientSize = new System.Drawing.Size(597, 343);
            ControlBox = false;
            Controls.Add(label1);
            Controls.Add(lvCloud);
            Controls.Add(toolStrip1);
            Controls.Add(btClose);
            Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            MaximizeBox = false;
            Name = "SearchCloud";
            Text = "Search for ...";
            this.Load += new System.EventHandler(this.SearchCloud_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SearchCloud_FormClosing);
            toolStrip1.ResumeLayout (false);
            toolStrip1.PerformLayout ();
            ResumeLayout (false);
            PerformLayout ();

        }

        private System.Windows.Forms.Button btClose;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ListView lvCloud;
        private ToolStripButton tsbtType;
        private ToolStripButton tsbtDate;
        private ToolStripButton tsbtAttribute;
        private Label label1;
        private ToolStripButton tsbtCalculus;
        private ToolStripButton tsbtGroupBy;
        /// <summary>
        /// Item image indices in the category lists are positions in this list, so reordering it
        /// changes every item's icon.
        /// </summary>
        private System.Windows.Forms.ImageList imageList1;
        private ToolStripButton tsbtWhat;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton tsbtSort;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripButton tsbtMusic;
        private ToolStripButton tsbtPhotos;
        private ToolStripButton tsbtEMails;
    }
}
