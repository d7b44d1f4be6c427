namespace minermoleGUIcs
{
    partial class minermole
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(minermole));
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.indexToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.indexADToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.indexNetworkToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.indexEMailsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteByQueryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.mountMinerMoleFilesystemToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mountMMFSQueryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.unMountToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.openMongoShellToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showDBConsoleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.tsbtRefresh = new System.Windows.Forms.ToolStripButton();
            this.tsbtBack = new System.Windows.Forms.ToolStripButton();
            this.tsbtUndo = new System.Windows.Forms.ToolStripSplitButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbtPrev = new System.Windows.Forms.ToolStripButton();
            this.tstbPage = new System.Windows.Forms.ToolStripTextBox();
            this.tsbtNext = new System.Windows.Forms.ToolStripButton();
            this.tsbtAll = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbtSearchCloud = new System.Windows.Forms.ToolStripButton();
            this.tsbtQueryBuilder = new System.Windows.Forms.ToolStripButton();
            this.tsddLabels = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbtPref = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.tsIndexed = new System.Windows.Forms.ToolStrip();
            this.panelTop = new System.Windows.Forms.Panel();
            this.tbCurDir = new System.Windows.Forms.TextBox();
            this.btDoQuery = new System.Windows.Forms.Button();
            this.tbName = new System.Windows.Forms.TextBox();
            this.btFastSearch = new System.Windows.Forms.Button();
            this.btKeyword = new System.Windows.Forms.Button();
            this.btIcon = new System.Windows.Forms.Button();
            this.btList = new System.Windows.Forms.Button();
            this.btDetails = new System.Windows.Forms.Button();
            this.btThumb = new System.Windows.Forms.Button();
            this.cbCopyPaste = new System.Windows.Forms.CheckBox();
            this.listView1 = new System.Windows.Forms.ListView();
            this.ctxtMenuListView = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.labelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.gotoFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.gotoParentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.gotoParentToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.iconToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.listToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.detailsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.thumbnailsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.refreshToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.indexAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.asImageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.asMediaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.asTextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.asArchiveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.asExecutableToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.getSecurityAttributesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.hashToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.calculateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.checkToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.gridFSToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.savetoGridToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToLocalFSToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsToLocalFSToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.watchForChangesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.createFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.renameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.moveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cloneToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteOnlyDToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.keywordsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sendEmailToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveListToCVSToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.windowsShellMenuToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imgListUsed = new System.Windows.Forms.ImageList(this.components);
            this.tbSearch = new System.Windows.Forms.TextBox();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.tslblStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.imgListBase = new System.Windows.Forms.ImageList(this.components);
            this.timerRightClick = new System.Windows.Forms.Timer(this.components);
            this.menuStrip1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.panelTop.SuspendLayout();
            this.ctxtMenuListView.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.indexToolStripMenuItem,
            this.toolsToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(900, 24);
            this.menuStrip1.TabIndex = 0;
            // 
            // indexToolStripMenuItem
            // 
            this.indexToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.indexADToolStripMenuItem,
            this.indexNetworkToolStripMenuItem,
            this.indexEMailsToolStripMenuItem});
            this.indexToolStripMenuItem.Name = "indexToolStripMenuItem";
            this.indexToolStripMenuItem.Text = "Index";
            // 
            // indexADToolStripMenuItem
            // 
            this.indexADToolStripMenuItem.Name = "indexADToolStripMenuItem";
            this.indexADToolStripMenuItem.Text = "Directory users...";
            this.indexADToolStripMenuItem.Click += new System.EventHandler(this.indexADToolStripMenuItem_Click);
            // 
            // indexNetworkToolStripMenuItem
            // 
            this.indexNetworkToolStripMenuItem.Name = "indexNetworkToolStripMenuItem";
            this.indexNetworkToolStripMenuItem.Text = "Network computers...";
            this.indexNetworkToolStripMenuItem.Click += new System.EventHandler(this.indexNetworkToolStripMenuItem_Click);
            // 
            // indexEMailsToolStripMenuItem
            // 
            this.indexEMailsToolStripMenuItem.Name = "indexEMailsToolStripMenuItem";
            this.indexEMailsToolStripMenuItem.Text = "E-mails...";
            this.indexEMailsToolStripMenuItem.Click += new System.EventHandler(this.indexEMailsToolStripMenuItem_Click);
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deleteByQueryToolStripMenuItem,
            this.toolStripSeparator5,
            this.mountMinerMoleFilesystemToolStripMenuItem,
            this.mountMMFSQueryToolStripMenuItem,
            this.unMountToolStripMenuItem,
            this.toolStripSeparator6,
            this.openMongoShellToolStripMenuItem,
            this.showDBConsoleToolStripMenuItem});
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            this.toolsToolStripMenuItem.Text = "Tools";
            // 
            // deleteByQueryToolStripMenuItem
            // 
            this.deleteByQueryToolStripMenuItem.Name = "deleteByQueryToolStripMenuItem";
            this.deleteByQueryToolStripMenuItem.Text = "Delete all found by the query...";
            this.deleteByQueryToolStripMenuItem.Click += new System.EventHandler(this.deleteByQueryToolStripMenuItem_Click);
            // 
            // mountMinerMoleFilesystemToolStripMenuItem
            // 
            this.mountMinerMoleFilesystemToolStripMenuItem.Name = "mountMinerMoleFilesystemToolStripMenuItem";
            this.mountMinerMoleFilesystemToolStripMenuItem.Text = "Mount Miner Mole filesystem";
            this.mountMinerMoleFilesystemToolStripMenuItem.Click += new System.EventHandler(this.mountMinerMoleFilesystemToolStripMenuItem_Click);
            // 
            // mountMMFSQueryToolStripMenuItem
            // 
            this.mountMMFSQueryToolStripMenuItem.Name = "mountMMFSQueryToolStripMenuItem";
            this.mountMMFSQueryToolStripMenuItem.Text = "Mount the last query";
            this.mountMMFSQueryToolStripMenuItem.Click += new System.EventHandler(this.mountMMFSQueryToolStripMenuItem_Click);
            // 
            // unMountToolStripMenuItem
            // 
            this.unMountToolStripMenuItem.Name = "unMountToolStripMenuItem";
            this.unMountToolStripMenuItem.Text = "Unmount";
            this.unMountToolStripMenuItem.Click += new System.EventHandler(this.unMountToolStripMenuItem_Click);
            // 
            // openMongoShellToolStripMenuItem
            // 
            this.openMongoShellToolStripMenuItem.Name = "openMongoShellToolStripMenuItem";
            this.openMongoShellToolStripMenuItem.Text = "Open Mongo shell";
            this.openMongoShellToolStripMenuItem.Click += new System.EventHandler(this.openMongoShellToolStripMenuItem_Click);
            // 
            // showDBConsoleToolStripMenuItem
            // 
            this.showDBConsoleToolStripMenuItem.Name = "showDBConsoleToolStripMenuItem";
            this.showDBConsoleToolStripMenuItem.Text = "Show DB console";
            this.showDBConsoleToolStripMenuItem.Click += new System.EventHandler(this.showDBConsoleToolStripMenuItem_Click);
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbtRefresh,
            this.tsbtBack,
            this.tsbtUndo,
            this.toolStripSeparator1,
            this.tsbtPrev,
            this.tstbPage,
            this.tsbtNext,
            this.tsbtAll,
            this.toolStripSeparator2,
            this.tsbtSearchCloud,
            this.tsbtQueryBuilder,
            this.tsddLabels,
            this.toolStripSeparator3,
            this.tsbtPref,
            this.toolStripButton1});
            this.toolStrip1.Location = new System.Drawing.Point(0, 24);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(900, 25);
            this.toolStrip1.TabIndex = 1;
            // 
            // tsbtRefresh
            // 
            this.tsbtRefresh.Image = ((System.Drawing.Image)(resources.GetObject("tsbtRefresh.Image")));
            this.tsbtRefresh.Name = "tsbtRefresh";
            this.tsbtRefresh.Text = "Refresh";
            this.tsbtRefresh.Click += new System.EventHandler(this.tsbtRefresh_Click);
            // 
            // tsbtBack
            // 
            this.tsbtBack.Enabled = false;
            this.tsbtBack.Image = ((System.Drawing.Image)(resources.GetObject("tsbtBack.Image")));
            this.tsbtBack.Name = "tsbtBack";
            this.tsbtBack.Text = "Back";
            this.tsbtBack.Click += new System.EventHandler(this.tsbtBack_Click);
            // 
            // tsbtUndo
            // 
            this.tsbtUndo.Enabled = false;
            this.tsbtUndo.Image = ((System.Drawing.Image)(resources.GetObject("tsbtUndo.Image")));
            this.tsbtUndo.Name = "tsbtUndo";
            this.tsbtUndo.Text = "Undo";
            this.tsbtUndo.ButtonClick += new System.EventHandler(this.tsbtUndo_Click);
            this.tsbtUndo.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.tsbtUndo_DropDownItemClicked);
            this.tsbtUndo.DropDownOpening += new System.EventHandler(this.tsbtUndo_DropDownOpening_1);
            // 
            // tsbtPrev
            // 
            this.tsbtPrev.Enabled = false;
            this.tsbtPrev.Image = ((System.Drawing.Image)(resources.GetObject("tsbtPrev.Image")));
            this.tsbtPrev.Name = "tsbtPrev";
            this.tsbtPrev.Text = "Prev";
            this.tsbtPrev.Click += new System.EventHandler(this.tsbtPrev_Click);
            // 
            // tstbPage
            // 
            this.tstbPage.Name = "tstbPage";
            this.tstbPage.Size = new System.Drawing.Size(50, 25);
            this.tstbPage.TextBox.MinimumSize = new System.Drawing.Size(50, 0);
            this.tstbPage.ToolTipText = "Page; type a page number and press Enter";
            this.tstbPage.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tstbPage_KeyPress);
            // 
            // tsbtNext
            // 
            this.tsbtNext.Enabled = false;
            this.tsbtNext.Image = ((System.Drawing.Image)(resources.GetObject("tsbtNext.Image")));
            this.tsbtNext.Name = "tsbtNext";
            this.tsbtNext.Text = "Next";
            this.tsbtNext.Click += new System.EventHandler(this.tsbtNext_Click);
            // 
            // tsbtAll
            // 
            this.tsbtAll.Enabled = false;
            this.tsbtAll.Image = ((System.Drawing.Image)(resources.GetObject("tsbtAll.Image")));
            this.tsbtAll.Name = "tsbtAll";
            this.tsbtAll.Text = "Show all";
            this.tsbtAll.Click += new System.EventHandler(this.tsbtAll_Click);
            // 
            // tsbtSearchCloud
            // 
            this.tsbtSearchCloud.Image = ((System.Drawing.Image)(resources.GetObject("tsbtSearchCloud.Image")));
            this.tsbtSearchCloud.Name = "tsbtSearchCloud";
            this.tsbtSearchCloud.Text = "Search cloud";
            this.tsbtSearchCloud.Click += new System.EventHandler(this.tsbtSearchCloud_Click);
            // 
            // tsbtQueryBuilder
            // 
            this.tsbtQueryBuilder.Image = ((System.Drawing.Image)(resources.GetObject("tsbtQueryBuilder.Image")));
            this.tsbtQueryBuilder.Name = "tsbtQueryBuilder";
            this.tsbtQueryBuilder.Text = "Query builder";
            this.tsbtQueryBuilder.Click += new System.EventHandler(this.tsbtQueryBuilder_Click);
            // 
            // tsddLabels
            // 
            this.tsddLabels.Image = ((System.Drawing.Image)(resources.GetObject("tsddLabels.Image")));
            this.tsddLabels.Name = "tsddLabels";
            this.tsddLabels.Text = "Labels";
            // 
            // tsbtPref
            // 
            this.tsbtPref.Image = ((System.Drawing.Image)(resources.GetObject("tsbtPref.Image")));
            this.tsbtPref.Name = "tsbtPref";
            this.tsbtPref.Text = "Preferences";
            this.tsbtPref.Click += new System.EventHandler(this.tsbtPref_Click);
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton1.Image")));
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Text = "About";
            this.toolStripButton1.Click += new System.EventHandler(this.toolStripButton1_Click);
            // 
            // tsIndexed
            // 
            this.tsIndexed.Location = new System.Drawing.Point(0, 49);
            this.tsIndexed.Name = "tsIndexed";
            this.tsIndexed.Size = new System.Drawing.Size(900, 25);
            this.tsIndexed.TabIndex = 2;
            // 
            // panelTop
            // 
            this.panelTop.Controls.Add(this.tbCurDir);
            this.panelTop.Controls.Add(this.btDoQuery);
            this.panelTop.Controls.Add(this.tbName);
            this.panelTop.Controls.Add(this.btFastSearch);
            this.panelTop.Controls.Add(this.btKeyword);
            this.panelTop.Controls.Add(this.btIcon);
            this.panelTop.Controls.Add(this.btList);
            this.panelTop.Controls.Add(this.btDetails);
            this.panelTop.Controls.Add(this.btThumb);
            this.panelTop.Controls.Add(this.cbCopyPaste);
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.Location = new System.Drawing.Point(0, 74);
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new System.Drawing.Size(900, 60);
            this.panelTop.TabIndex = 3;
            // 
            // tbCurDir
            // 
            this.tbCurDir.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbCurDir.Location = new System.Drawing.Point(4, 4);
            this.tbCurDir.Name = "tbCurDir";
            this.tbCurDir.ReadOnly = true;
            this.tbCurDir.Size = new System.Drawing.Size(812, 20);
            this.tbCurDir.TabIndex = 0;
            this.tbCurDir.TabStop = false;
            // 
            // btDoQuery
            // 
            this.btDoQuery.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btDoQuery.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btDoQuery.Location = new System.Drawing.Point(820, 3);
            this.btDoQuery.Name = "btDoQuery";
            this.btDoQuery.Size = new System.Drawing.Size(76, 22);
            this.btDoQuery.TabIndex = 1;
            this.btDoQuery.Text = "Query...";
            this.btDoQuery.UseVisualStyleBackColor = true;
            this.btDoQuery.Click += new System.EventHandler(this.btDoQuery_Click);
            // 
            // tbName
            // 
            this.tbName.Location = new System.Drawing.Point(4, 32);
            this.tbName.Name = "tbName";
            this.tbName.Size = new System.Drawing.Size(220, 20);
            this.tbName.TabIndex = 2;
            this.tbName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbName_KeyPress);
            // 
            // btFastSearch
            // 
            this.btFastSearch.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btFastSearch.Location = new System.Drawing.Point(228, 31);
            this.btFastSearch.Name = "btFastSearch";
            this.btFastSearch.Size = new System.Drawing.Size(60, 22);
            this.btFastSearch.TabIndex = 3;
            this.btFastSearch.Text = "Name";
            this.btFastSearch.UseVisualStyleBackColor = true;
            this.btFastSearch.Click += new System.EventHandler(this.btFastSearch_Click);
            // 
            // btKeyword
            // 
            this.btKeyword.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btKeyword.Location = new System.Drawing.Point(292, 31);
            this.btKeyword.Name = "btKeyword";
            this.btKeyword.Size = new System.Drawing.Size(70, 22);
            this.btKeyword.TabIndex = 4;
            this.btKeyword.Text = "Keyword";
            this.btKeyword.UseVisualStyleBackColor = true;
            this.btKeyword.Click += new System.EventHandler(this.btKeyword_Click);
            // 
            // btIcon
            // 
            this.btIcon.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btIcon.Location = new System.Drawing.Point(390, 31);
            this.btIcon.Name = "btIcon";
            this.btIcon.Size = new System.Drawing.Size(60, 22);
            this.btIcon.TabIndex = 5;
            this.btIcon.Text = "Icons";
            this.btIcon.UseVisualStyleBackColor = true;
            this.btIcon.Click += new System.EventHandler(this.btIcon_Click);
            // 
            // btList
            // 
            this.btList.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btList.Location = new System.Drawing.Point(454, 31);
            this.btList.Name = "btList";
            this.btList.Size = new System.Drawing.Size(60, 22);
            this.btList.TabIndex = 6;
            this.btList.Text = "List";
            this.btList.UseVisualStyleBackColor = true;
            this.btList.Click += new System.EventHandler(this.btList_Click);
            // 
            // btDetails
            // 
            this.btDetails.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btDetails.Location = new System.Drawing.Point(518, 31);
            this.btDetails.Name = "btDetails";
            this.btDetails.Size = new System.Drawing.Size(60, 22);
            this.btDetails.TabIndex = 7;
            this.btDetails.Text = "Details";
            this.btDetails.UseVisualStyleBackColor = true;
            this.btDetails.Click += new System.EventHandler(this.btDetails_Click);
            // 
            // btThumb
            // 
            this.btThumb.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btThumb.Location = new System.Drawing.Point(582, 31);
            this.btThumb.Name = "btThumb";
            this.btThumb.Size = new System.Drawing.Size(80, 22);
            this.btThumb.TabIndex = 8;
            this.btThumb.Text = "Thumbnails";
            this.btThumb.UseVisualStyleBackColor = true;
            this.btThumb.Click += new System.EventHandler(this.btThumb_Click);
            // 
            // cbCopyPaste
            // 
            this.cbCopyPaste.AutoSize = true;
            this.cbCopyPaste.Location = new System.Drawing.Point(690, 34);
            this.cbCopyPaste.Name = "cbCopyPaste";
            this.cbCopyPaste.Size = new System.Drawing.Size(80, 17);
            this.cbCopyPaste.TabIndex = 9;
            this.cbCopyPaste.Text = "Copy-paste";
            this.cbCopyPaste.UseVisualStyleBackColor = true;
            // 
            // listView1
            // 
            this.listView1.AllowDrop = true;
            this.listView1.ContextMenuStrip = this.ctxtMenuListView;
            this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView1.FullRowSelect = true;
            this.listView1.HideSelection = false;
            this.listView1.LargeImageList = this.imgListUsed;
            this.listView1.Location = new System.Drawing.Point(0, 134);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(900, 444);
            this.listView1.SmallImageList = this.imgListUsed;
            this.listView1.TabIndex = 4;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listView1_ColumnClick);
            this.listView1.DragDrop += new System.Windows.Forms.DragEventHandler(this.listView1_DragDrop);
            this.listView1.DragEnter += new System.Windows.Forms.DragEventHandler(this.listView1_DragEnter);
            this.listView1.DoubleClick += new System.EventHandler(this.listView1_DoubleClick);
            this.listView1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.listView1_KeyPress);
            this.listView1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listView1_MouseDown);
            this.listView1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.timerRightClick_Stop);
            // 
            // ctxtMenuListView
            // 
            this.ctxtMenuListView.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.labelToolStripMenuItem,
            this.gotoFolderToolStripMenuItem,
            this.gotoParentToolStripMenuItem,
            this.gotoParentToolStripMenuItem1,
            this.viewToolStripMenuItem,
            this.toolStripSeparator7,
            this.refreshToolStripMenuItem,
            this.indexAsToolStripMenuItem,
            this.hashToolStripMenuItem,
            this.gridFSToolStripMenuItem,
            this.watchForChangesToolStripMenuItem,
            this.toolStripSeparator8,
            this.createFolderToolStripMenuItem,
            this.renameToolStripMenuItem,
            this.copyToolStripMenuItem,
            this.moveToolStripMenuItem,
            this.cloneToolStripMenuItem,
            this.deleteToolStripMenuItem1,
            this.deleteOnlyDToolStripMenuItem,
            this.toolStripSeparator9,
            this.keywordsToolStripMenuItem,
            this.sendEmailToolStripMenuItem,
            this.saveListToCVSToolStripMenuItem,
            this.windowsShellMenuToolStripMenuItem});
            this.ctxtMenuListView.Name = "ctxtMenuListView";
            this.ctxtMenuListView.Opening += new System.ComponentModel.CancelEventHandler(this.ctxtMenuListView_Opening);
            // 
            // labelToolStripMenuItem
            // 
            this.labelToolStripMenuItem.Name = "labelToolStripMenuItem";
            this.labelToolStripMenuItem.Text = "Label...";
            this.labelToolStripMenuItem.Click += new System.EventHandler(this.labelToolStripMenuItem_Click);
            // 
            // gotoFolderToolStripMenuItem
            // 
            this.gotoFolderToolStripMenuItem.Name = "gotoFolderToolStripMenuItem";
            this.gotoFolderToolStripMenuItem.Text = "Go to folder";
            this.gotoFolderToolStripMenuItem.Click += new System.EventHandler(this.gotoFolderToolStripMenuItem_Click);
            // 
            // gotoParentToolStripMenuItem
            // 
            this.gotoParentToolStripMenuItem.Name = "gotoParentToolStripMenuItem";
            this.gotoParentToolStripMenuItem.Text = "Go to parent";
            this.gotoParentToolStripMenuItem.Click += new System.EventHandler(this.gotoParentToolStripMenuItem_Click);
            // 
            // gotoParentToolStripMenuItem1
            // 
            this.gotoParentToolStripMenuItem1.Name = "gotoParentToolStripMenuItem1";
            this.gotoParentToolStripMenuItem1.Text = "Go to parent's parent";
            this.gotoParentToolStripMenuItem1.Click += new System.EventHandler(this.gotoParentToolStripMenuItem1_Click);
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.iconToolStripMenuItem,
            this.listToolStripMenuItem,
            this.detailsToolStripMenuItem,
            this.thumbnailsToolStripMenuItem});
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            this.viewToolStripMenuItem.Text = "View";
            // 
            // iconToolStripMenuItem
            // 
            this.iconToolStripMenuItem.Name = "iconToolStripMenuItem";
            this.iconToolStripMenuItem.Text = "Icons";
            this.iconToolStripMenuItem.Click += new System.EventHandler(this.iconToolStripMenuItem_Click);
            // 
            // listToolStripMenuItem
            // 
            this.listToolStripMenuItem.Name = "listToolStripMenuItem";
            this.listToolStripMenuItem.Text = "List";
            this.listToolStripMenuItem.Click += new System.EventHandler(this.listToolStripMenuItem_Click);
            // 
            // detailsToolStripMenuItem
            // 
            this.detailsToolStripMenuItem.Name = "detailsToolStripMenuItem";
            this.detailsToolStripMenuItem.Text = "Details";
            this.detailsToolStripMenuItem.Click += new System.EventHandler(this.detailsToolStripMenuItem_Click);
            // 
            // thumbnailsToolStripMenuItem
            // 
            this.thumbnailsToolStripMenuItem.Name = "thumbnailsToolStripMenuItem";
            this.thumbnailsToolStripMenuItem.Text = "Thumbnails";
            this.thumbnailsToolStripMenuItem.Click += new System.EventHandler(this.thumbnailsToolStripMenuItem_Click);
            // 
            // refreshToolStripMenuItem
            // 
            this.refreshToolStripMenuItem.Name = "refreshToolStripMenuItem";
            this.refreshToolStripMenuItem.Text = "Refresh (re-index)";
            this.refreshToolStripMenuItem.Click += new System.EventHandler(this.refreshToolStripMenuItem_Click);
            // 
            // indexAsToolStripMenuItem
            // 
            this.indexAsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.asImageToolStripMenuItem,
            this.asMediaToolStripMenuItem,
            this.asTextToolStripMenuItem,
            this.asArchiveToolStripMenuItem,
            this.asExecutableToolStripMenuItem,
            this.getSecurityAttributesToolStripMenuItem});
            this.indexAsToolStripMenuItem.Name = "indexAsToolStripMenuItem";
            this.indexAsToolStripMenuItem.Text = "Index";
            // 
            // asImageToolStripMenuItem
            // 
            this.asImageToolStripMenuItem.Name = "asImageToolStripMenuItem";
            this.asImageToolStripMenuItem.Text = "As image";
            this.asImageToolStripMenuItem.Click += new System.EventHandler(this.asImageToolStripMenuItem_Click);
            // 
            // asMediaToolStripMenuItem
            // 
            this.asMediaToolStripMenuItem.Name = "asMediaToolStripMenuItem";
            this.asMediaToolStripMenuItem.Text = "As media";
            this.asMediaToolStripMenuItem.Click += new System.EventHandler(this.asMediaToolStripMenuItem_Click);
            // 
            // asTextToolStripMenuItem
            // 
            this.asTextToolStripMenuItem.Name = "asTextToolStripMenuItem";
            this.asTextToolStripMenuItem.Text = "As text";
            this.asTextToolStripMenuItem.Click += new System.EventHandler(this.asTextToolStripMenuItem_Click);
            // 
            // asArchiveToolStripMenuItem
            // 
            this.asArchiveToolStripMenuItem.Name = "asArchiveToolStripMenuItem";
            this.asArchiveToolStripMenuItem.Text = "As archive";
            this.asArchiveToolStripMenuItem.Click += new System.EventHandler(this.asArchiveToolStripMenuItem_Click);
            // 
            // asExecutableToolStripMenuItem
            // 
            this.asExecutableToolStripMenuItem.Name = "asExecutableToolStripMenuItem";
            this.asExecutableToolStripMenuItem.Text = "As executable";
            this.asExecutableToolStripMenuItem.Click += new System.EventHandler(this.asExecutableToolStripMenuItem_Click);
            // 
            // getSecurityAttributesToolStripMenuItem
            // 
            this.getSecurityAttributesToolStripMenuItem.Name = "getSecurityAttributesToolStripMenuItem";
            this.getSecurityAttributesToolStripMenuItem.Text = "Security attributes";
            this.getSecurityAttributesToolStripMenuItem.Click += new System.EventHandler(this.getSecurityAttributesToolStripMenuItem_Click);
            // 
            // hashToolStripMenuItem
            // 
            this.hashToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.calculateToolStripMenuItem,
            this.checkToolStripMenuItem});
            this.hashToolStripMenuItem.Name = "hashToolStripMenuItem";
            this.hashToolStripMenuItem.Text = "MD5 hash";
            // 
            // calculateToolStripMenuItem
            // 
            this.calculateToolStripMenuItem.Name = "calculateToolStripMenuItem";
            this.calculateToolStripMenuItem.Text = "Calculate";
            this.calculateToolStripMenuItem.Click += new System.EventHandler(this.calculateToolStripMenuItem_Click);
            // 
            // checkToolStripMenuItem
            // 
            this.checkToolStripMenuItem.Name = "checkToolStripMenuItem";
            this.checkToolStripMenuItem.Text = "Check";
            this.checkToolStripMenuItem.Click += new System.EventHandler(this.checkToolStripMenuItem_Click);
            // 
            // gridFSToolStripMenuItem
            // 
            this.gridFSToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.savetoGridToolStripMenuItem,
            this.openToolStripMenuItem1,
            this.saveToLocalFSToolStripMenuItem,
            this.saveAsToLocalFSToolStripMenuItem,
            this.deleteToolStripMenuItem});
            this.gridFSToolStripMenuItem.Name = "gridFSToolStripMenuItem";
            this.gridFSToolStripMenuItem.Text = "Keep in database";
            // 
            // savetoGridToolStripMenuItem
            // 
            this.savetoGridToolStripMenuItem.Name = "savetoGridToolStripMenuItem";
            this.savetoGridToolStripMenuItem.Text = "Save to DB";
            this.savetoGridToolStripMenuItem.Click += new System.EventHandler(this.savetoGridToolStripMenuItem_Click);
            // 
            // openToolStripMenuItem1
            // 
            this.openToolStripMenuItem1.Name = "openToolStripMenuItem1";
            this.openToolStripMenuItem1.Text = "Open from DB";
            this.openToolStripMenuItem1.Click += new System.EventHandler(this.openToolStripMenuItem1_Click);
            // 
            // saveToLocalFSToolStripMenuItem
            // 
            this.saveToLocalFSToolStripMenuItem.Name = "saveToLocalFSToolStripMenuItem";
            this.saveToLocalFSToolStripMenuItem.Text = "Save back to disk";
            this.saveToLocalFSToolStripMenuItem.Click += new System.EventHandler(this.saveToLocalFSToolStripMenuItem_Click);
            // 
            // saveAsToLocalFSToolStripMenuItem
            // 
            this.saveAsToLocalFSToolStripMenuItem.Name = "saveAsToLocalFSToolStripMenuItem";
            this.saveAsToLocalFSToolStripMenuItem.Text = "Save as...";
            this.saveAsToLocalFSToolStripMenuItem.Click += new System.EventHandler(this.saveAsToLocalFSToolStripMenuItem_Click);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.Text = "Delete from DB";
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // watchForChangesToolStripMenuItem
            // 
            this.watchForChangesToolStripMenuItem.Name = "watchForChangesToolStripMenuItem";
            this.watchForChangesToolStripMenuItem.Text = "Watch for changes";
            this.watchForChangesToolStripMenuItem.Click += new System.EventHandler(this.watchForChangesToolStripMenuItem_Click);
            // 
            // createFolderToolStripMenuItem
            // 
            this.createFolderToolStripMenuItem.Name = "createFolderToolStripMenuItem";
            this.createFolderToolStripMenuItem.Text = "Create folder...";
            this.createFolderToolStripMenuItem.Click += new System.EventHandler(this.createFolderToolStripMenuItem_Click);
            // 
            // renameToolStripMenuItem
            // 
            this.renameToolStripMenuItem.Name = "renameToolStripMenuItem";
            this.renameToolStripMenuItem.Text = "Rename...";
            this.renameToolStripMenuItem.Click += new System.EventHandler(this.renameToolStripMenuItem_Click);
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.Text = "Copy";
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // moveToolStripMenuItem
            // 
            this.moveToolStripMenuItem.Name = "moveToolStripMenuItem";
            this.moveToolStripMenuItem.Text = "Move";
            this.moveToolStripMenuItem.Click += new System.EventHandler(this.moveToolStripMenuItem_Click);
            // 
            // cloneToolStripMenuItem
            // 
            this.cloneToolStripMenuItem.Name = "cloneToolStripMenuItem";
            this.cloneToolStripMenuItem.Text = "Clone";
            this.cloneToolStripMenuItem.Click += new System.EventHandler(this.cloneToolStripMenuItem_Click);
            // 
            // deleteToolStripMenuItem1
            // 
            this.deleteToolStripMenuItem1.Name = "deleteToolStripMenuItem1";
            this.deleteToolStripMenuItem1.Text = "Delete";
            this.deleteToolStripMenuItem1.Click += new System.EventHandler(this.deleteToolStripMenuItem1_Click);
            // 
            // deleteOnlyDToolStripMenuItem
            // 
            this.deleteOnlyDToolStripMenuItem.Name = "deleteOnlyDToolStripMenuItem";
            this.deleteOnlyDToolStripMenuItem.Text = "Delete only from index";
            this.deleteOnlyDToolStripMenuItem.Click += new System.EventHandler(this.deleteOnlyDToolStripMenuItem_Click);
            // 
            // keywordsToolStripMenuItem
            // 
            this.keywordsToolStripMenuItem.Name = "keywordsToolStripMenuItem";
            this.keywordsToolStripMenuItem.Text = "Keywords";
            this.keywordsToolStripMenuItem.Click += new System.EventHandler(this.keywordsToolStripMenuItem_Click);
            // 
            // sendEmailToolStripMenuItem
            // 
            this.sendEmailToolStripMenuItem.Name = "sendEmailToolStripMenuItem";
            this.sendEmailToolStripMenuItem.Text = "Send e-mail";
            this.sendEmailToolStripMenuItem.Click += new System.EventHandler(this.sendEmailToolStripMenuItem_Click);
            // 
            // saveListToCVSToolStripMenuItem
            // 
            this.saveListToCVSToolStripMenuItem.Name = "saveListToCVSToolStripMenuItem";
            this.saveListToCVSToolStripMenuItem.Text = "Save list to CSV...";
            this.saveListToCVSToolStripMenuItem.Click += new System.EventHandler(this.saveListToCVSToolStripMenuItem_Click_1);
            // 
            // windowsShellMenuToolStripMenuItem
            // 
            this.windowsShellMenuToolStripMenuItem.Name = "windowsShellMenuToolStripMenuItem";
            this.windowsShellMenuToolStripMenuItem.Text = "Windows shell menu";
            this.windowsShellMenuToolStripMenuItem.Click += new System.EventHandler(this.windowsShellMenuToolStripMenuItem_Click);
            // 
            // imgListUsed
            // 
            this.imgListUsed.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imgListUsed.ImageSize = new System.Drawing.Size(16, 16);
            this.imgListUsed.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // tbSearch
            // 
            this.tbSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.tbSearch.Location = new System.Drawing.Point(696, 552);
            this.tbSearch.Name = "tbSearch";
            this.tbSearch.Size = new System.Drawing.Size(200, 20);
            this.tbSearch.TabIndex = 5;
            this.tbSearch.Visible = false;
            this.tbSearch.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbSearch_KeyPress);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tslblStatus});
            this.statusStrip1.Location = new System.Drawing.Point(0, 578);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(900, 22);
            this.statusStrip1.TabIndex = 6;
            // 
            // tslblStatus
            // 
            this.tslblStatus.Name = "tslblStatus";
            this.tslblStatus.Size = new System.Drawing.Size(885, 17);
            this.tslblStatus.Spring = true;
            this.tslblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
            this.notifyIcon1.Text = "Miner Mole";
            this.notifyIcon1.Visible = true;
            this.notifyIcon1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon1_MouseClick);
            // 
            // imgListBase
            // 
            this.imgListBase.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgListBase.ImageStream")));
            this.imgListBase.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // timerRightClick
            // 
            this.timerRightClick.Interval = 1000;
            this.timerRightClick.Tick += new System.EventHandler(this.timerRightClick_Stop);
            this.timerRightClick.Tick += new System.EventHandler(this.timerRightClick_Tick);
            // 
            // minermole
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(900, 600);
            this.Controls.Add(this.tbSearch);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.panelTop);
            this.Controls.Add(this.tsIndexed);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "minermole";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Miner Mole";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.minermole_FormClosed);
            this.Shown += new System.EventHandler(this.minermole_Shown);
            this.SizeChanged += new System.EventHandler(this.minermole_SizeChanged);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            this.ctxtMenuListView.ResumeLayout(false);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem indexToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem indexADToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem indexNetworkToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem indexEMailsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteByQueryToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem mountMinerMoleFilesystemToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mountMMFSQueryToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem unMountToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem openMongoShellToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem showDBConsoleToolStripMenuItem;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton tsbtRefresh;
        private System.Windows.Forms.ToolStripButton tsbtBack;
        private System.Windows.Forms.ToolStripSplitButton tsbtUndo;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton tsbtPrev;
        private System.Windows.Forms.ToolStripTextBox tstbPage;
        private System.Windows.Forms.ToolStripButton tsbtNext;
        private System.Windows.Forms.ToolStripButton tsbtAll;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton tsbtSearchCloud;
        private System.Windows.Forms.ToolStripButton tsbtQueryBuilder;
        private System.Windows.Forms.ToolStripDropDownButton tsddLabels;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton tsbtPref;
        private System.Windows.Forms.ToolStripButton toolStripButton1;
        private System.Windows.Forms.ToolStrip tsIndexed;
        private System.Windows.Forms.Panel panelTop;
        private System.Windows.Forms.TextBox tbCurDir;
        private System.Windows.Forms.Button btDoQuery;
        private System.Windows.Forms.TextBox tbName;
        private System.Windows.Forms.Button btFastSearch;
        private System.Windows.Forms.Button btKeyword;
        private System.Windows.Forms.Button btIcon;
        private System.Windows.Forms.Button btList;
        private System.Windows.Forms.Button btDetails;
        private System.Windows.Forms.Button btThumb;
        private System.Windows.Forms.CheckBox cbCopyPaste;
        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.ContextMenuStrip ctxtMenuListView;
        private System.Windows.Forms.ToolStripMenuItem labelToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem gotoFolderToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem gotoParentToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem gotoParentToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem iconToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem listToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem detailsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem thumbnailsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripMenuItem refreshToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem indexAsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem asImageToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem asMediaToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem asTextToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem asArchiveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem asExecutableToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem getSecurityAttributesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem hashToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem calculateToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem checkToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem gridFSToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem savetoGridToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem saveToLocalFSToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveAsToLocalFSToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem watchForChangesToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripMenuItem createFolderToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem renameToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem moveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cloneToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem deleteOnlyDToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
        private System.Windows.Forms.ToolStripMenuItem keywordsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sendEmailToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveListToCVSToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem windowsShellMenuToolStripMenuItem;
        private System.Windows.Forms.ImageList imgListUsed;
        private System.Windows.Forms.TextBox tbSearch;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel tslblStatus;
        private System.Windows.Forms.NotifyIcon notifyIcon1;
        private System.Windows.Forms.ImageList imgListBase;
        private System.Windows.Forms.Timer timerRightClick;
    }
}
