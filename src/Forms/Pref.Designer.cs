namespace minermoleGUIcs.Forms
{
    partial class Pref
    {
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Pref));
            this.btSave = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            this.btDetailUsers = new System.Windows.Forms.Button();
            this.btDetail = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.btBckColor = new System.Windows.Forms.Button();
            this.btTextColor = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.tbLDAPSrv = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.tbTextMiner = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.tbDBName = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.tbDBAddr = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tpView = new System.Windows.Forms.TabPage();
            this.btDetailEmail = new System.Windows.Forms.Button();
            this.cbEmailOutlook = new System.Windows.Forms.CheckBox();
            this.tbIndexers = new System.Windows.Forms.TabPage();
            this.cbEMailBody = new System.Windows.Forms.CheckBox();
            this.cbEMailKeyw = new System.Windows.Forms.CheckBox();
            this.cbLDAPall = new System.Windows.Forms.CheckBox();
            this.label9 = new System.Windows.Forms.Label();
            this.numDepth = new System.Windows.Forms.NumericUpDown();
            this.label8 = new System.Windows.Forms.Label();
            this.tbDB = new System.Windows.Forms.TabPage();
            this.label11 = new System.Windows.Forms.Label();
            this.tbBind = new System.Windows.Forms.TextBox();
            this.btRecon = new System.Windows.Forms.Button();
            this.btClear = new System.Windows.Forms.Button();
            this.tbFS = new System.Windows.Forms.TabPage();
            this.cbRoot = new System.Windows.Forms.ComboBox();
            this.label10 = new System.Windows.Forms.Label();
            this.cbPdfMeta = new System.Windows.Forms.CheckBox();
            this.tabControl1.SuspendLayout();
            this.tpView.SuspendLayout();
            this.tbIndexers.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numDepth)).BeginInit();
            this.tbDB.SuspendLayout();
            this.tbFS.SuspendLayout();
            this.SuspendLayout();
            // 
            // btSave
            // 
            this.btSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btSave.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btSave.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btSave.Location = new System.Drawing.Point(12, 256);
            this.btSave.Name = "btSave";
            this.btSave.Size = new System.Drawing.Size(75, 23);
            this.btSave.TabIndex = 0;
            this.btSave.Text = "OK";
            this.btSave.UseVisualStyleBackColor = true;
            this.btSave.Click += new System.EventHandler(this.btSave_Click);
            // 
            // btCancel
            // 
            this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btCancel.Location = new System.Drawing.Point(278, 256);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(75, 23);
            this.btCancel.TabIndex = 1;
            this.btCancel.Text = "Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            // 
            // btDetailUsers
            // 
            this.btDetailUsers.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btDetailUsers.Location = new System.Drawing.Point(37, 130);
            this.btDetailUsers.Name = "btDetailUsers";
            this.btDetailUsers.Size = new System.Drawing.Size(277, 23);
            this.btDetailUsers.TabIndex = 14;
            this.btDetailUsers.Text = "Select fields to view in Detailed View Users";
            this.btDetailUsers.UseVisualStyleBackColor = true;
            this.btDetailUsers.Click += new System.EventHandler(this.btDetailUsers_Click);
            // 
            // btDetail
            // 
            this.btDetail.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btDetail.Location = new System.Drawing.Point(37, 101);
            this.btDetail.Name = "btDetail";
            this.btDetail.Size = new System.Drawing.Size(277, 23);
            this.btDetail.TabIndex = 13;
            this.btDetail.Text = "Select fields to view in Detailed View Files";
            this.btDetail.UseVisualStyleBackColor = true;
            this.btDetail.Click += new System.EventHandler(this.btDetail_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(157, 13);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(94, 13);
            this.label2.TabIndex = 11;
            this.label2.Text = "Background color:";
            // 
            // btBckColor
            // 
            this.btBckColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btBckColor.Location = new System.Drawing.Point(257, 8);
            this.btBckColor.Name = "btBckColor";
            this.btBckColor.Size = new System.Drawing.Size(67, 23);
            this.btBckColor.TabIndex = 12;
            this.btBckColor.UseVisualStyleBackColor = true;
            this.btBckColor.Click += new System.EventHandler(this.btBckColor_Click);
            // 
            // btTextColor
            // 
            this.btTextColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btTextColor.Location = new System.Drawing.Point(84, 8);
            this.btTextColor.Name = "btTextColor";
            this.btTextColor.Size = new System.Drawing.Size(67, 23);
            this.btTextColor.TabIndex = 10;
            this.btTextColor.UseVisualStyleBackColor = true;
            this.btTextColor.Click += new System.EventHandler(this.btTextColor_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(21, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(57, 13);
            this.label1.TabIndex = 9;
            this.label1.Text = "Text color:";
            // 
            // tbLDAPSrv
            // 
            this.tbLDAPSrv.Location = new System.Drawing.Point(125, 55);
            this.tbLDAPSrv.Name = "tbLDAPSrv";
            this.tbLDAPSrv.Size = new System.Drawing.Size(199, 20);
            this.tbLDAPSrv.TabIndex = 18;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(6, 58);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(72, 13);
            this.label4.TabIndex = 17;
            this.label4.Text = "LDAP Server:";
            // 
            // tbTextMiner
            // 
            this.tbTextMiner.Location = new System.Drawing.Point(125, 29);
            this.tbTextMiner.Name = "tbTextMiner";
            this.tbTextMiner.Size = new System.Drawing.Size(199, 20);
            this.tbTextMiner.TabIndex = 16;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 32);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(113, 13);
            this.label3.TabIndex = 15;
            this.label3.Text = "Text miner application:";
            // 
            // tbDBName
            // 
            this.tbDBName.Location = new System.Drawing.Point(119, 57);
            this.tbDBName.Name = "tbDBName";
            this.tbDBName.Size = new System.Drawing.Size(199, 20);
            this.tbDBName.TabIndex = 22;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(17, 60);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(85, 13);
            this.label6.TabIndex = 21;
            this.label6.Text = "Database name:";
            // 
            // tbDBAddr
            // 
            this.tbDBAddr.Location = new System.Drawing.Point(119, 31);
            this.tbDBAddr.Name = "tbDBAddr";
            this.tbDBAddr.Size = new System.Drawing.Size(199, 20);
            this.tbDBAddr.TabIndex = 19;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(17, 34);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(96, 13);
            this.label5.TabIndex = 20;
            this.label5.Text = "Database address:";
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tpView);
            this.tabControl1.Controls.Add(this.tbIndexers);
            this.tabControl1.Controls.Add(this.tbDB);
            this.tabControl1.Controls.Add(this.tbFS);
            this.tabControl1.Location = new System.Drawing.Point(5, 5);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(358, 241);
            this.tabControl1.TabIndex = 23;
            // 
            // tpView
            // 
            this.tpView.Controls.Add(this.btDetailEmail);
            this.tpView.Controls.Add(this.cbEmailOutlook);
            this.tpView.Controls.Add(this.label1);
            this.tpView.Controls.Add(this.btTextColor);
            this.tpView.Controls.Add(this.label2);
            this.tpView.Controls.Add(this.btBckColor);
            this.tpView.Controls.Add(this.btDetail);
            this.tpView.Controls.Add(this.btDetailUsers);
            this.tpView.Location = new System.Drawing.Point(4, 22);
            this.tpView.Name = "tpView";
            this.tpView.Padding = new System.Windows.Forms.Padding(3);
            this.tpView.Size = new System.Drawing.Size(350, 215);
            this.tpView.TabIndex = 0;
            this.tpView.Text = "View";
            this.tpView.UseVisualStyleBackColor = true;
            // 
            // btDetailEmail
            // 
            this.btDetailEmail.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btDetailEmail.Location = new System.Drawing.Point(37, 159);
            this.btDetailEmail.Name = "btDetailEmail";
            this.btDetailEmail.Size = new System.Drawing.Size(277, 23);
            this.btDetailEmail.TabIndex = 16;
            this.btDetailEmail.Text = "Select fields to view in Detailed View EMails";
            this.btDetailEmail.UseVisualStyleBackColor = true;
            this.btDetailEmail.Click += new System.EventHandler(this.btDetailEmail_Click);
            // 
            // cbEmailOutlook
            // 
            this.cbEmailOutlook.AutoSize = true;
            this.cbEmailOutlook.Location = new System.Drawing.Point(24, 52);
            this.cbEmailOutlook.Name = "cbEmailOutlook";
            this.cbEmailOutlook.Size = new System.Drawing.Size(143, 17);
            this.cbEmailOutlook.TabIndex = 15;
            this.cbEmailOutlook.Text = "Open EMail with Outlook";
            this.cbEmailOutlook.UseVisualStyleBackColor = true;
            // 
            // tbIndexers
            // 
            this.tbIndexers.Controls.Add(this.cbPdfMeta);
            this.tbIndexers.Controls.Add(this.cbEMailBody);
            this.tbIndexers.Controls.Add(this.cbEMailKeyw);
            this.tbIndexers.Controls.Add(this.cbLDAPall);
            this.tbIndexers.Controls.Add(this.label9);
            this.tbIndexers.Controls.Add(this.numDepth);
            this.tbIndexers.Controls.Add(this.label8);
            this.tbIndexers.Controls.Add(this.label3);
            this.tbIndexers.Controls.Add(this.tbTextMiner);
            this.tbIndexers.Controls.Add(this.label4);
            this.tbIndexers.Controls.Add(this.tbLDAPSrv);
            this.tbIndexers.Location = new System.Drawing.Point(4, 22);
            this.tbIndexers.Name = "tbIndexers";
            this.tbIndexers.Padding = new System.Windows.Forms.Padding(3);
            this.tbIndexers.Size = new System.Drawing.Size(350, 215);
            this.tbIndexers.TabIndex = 1;
            this.tbIndexers.Text = "Indexers";
            this.tbIndexers.UseVisualStyleBackColor = true;
            // 
            // cbEMailBody
            // 
            this.cbEMailBody.AutoSize = true;
            this.cbEMailBody.Location = new System.Drawing.Point(9, 134);
            this.cbEMailBody.Name = "cbEMailBody";
            this.cbEMailBody.Size = new System.Drawing.Size(104, 17);
            this.cbEMailBody.TabIndex = 26;
            this.cbEMailBody.Text = "EMail store body";
            this.cbEMailBody.UseVisualStyleBackColor = true;
            // 
            // cbEMailKeyw
            // 
            this.cbEMailKeyw.AutoSize = true;
            this.cbEMailKeyw.Location = new System.Drawing.Point(9, 111);
            this.cbEMailKeyw.Name = "cbEMailKeyw";
            this.cbEMailKeyw.Size = new System.Drawing.Size(135, 17);
            this.cbEMailKeyw.TabIndex = 25;
            this.cbEMailKeyw.Text = "EMail extract keywords";
            this.cbEMailKeyw.UseVisualStyleBackColor = true;
            // 
            // cbLDAPall
            // 
            this.cbLDAPall.AutoSize = true;
            this.cbLDAPall.Location = new System.Drawing.Point(9, 88);
            this.cbLDAPall.Name = "cbLDAPall";
            this.cbLDAPall.Size = new System.Drawing.Size(94, 17);
            this.cbLDAPall.TabIndex = 24;
            this.cbLDAPall.Text = "LDAP all fields";
            this.cbLDAPall.UseVisualStyleBackColor = true;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(212, 182);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(58, 13);
            this.label9.TabIndex = 23;
            this.label9.Text = "(-1 disable)";
            // 
            // numDepth
            // 
            this.numDepth.Location = new System.Drawing.Point(138, 180);
            this.numDepth.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.numDepth.Name = "numDepth";
            this.numDepth.Size = new System.Drawing.Size(68, 20);
            this.numDepth.TabIndex = 22;
            this.numDepth.Value = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(6, 182);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(126, 13);
            this.label8.TabIndex = 21;
            this.label8.Text = "Maximum indexing depth:";
            // 
            // tbDB
            // 
            this.tbDB.Controls.Add(this.label11);
            this.tbDB.Controls.Add(this.tbBind);
            this.tbDB.Controls.Add(this.btRecon);
            this.tbDB.Controls.Add(this.btClear);
            this.tbDB.Controls.Add(this.label5);
            this.tbDB.Controls.Add(this.tbDBName);
            this.tbDB.Controls.Add(this.tbDBAddr);
            this.tbDB.Controls.Add(this.label6);
            this.tbDB.Location = new System.Drawing.Point(4, 22);
            this.tbDB.Name = "tbDB";
            this.tbDB.Size = new System.Drawing.Size(350, 215);
            this.tbDB.TabIndex = 2;
            this.tbDB.Text = "Database";
            this.tbDB.UseVisualStyleBackColor = true;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(17, 86);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(43, 13);
            this.label11.TabIndex = 26;
            this.label11.Text = "Bind to:";
            // 
            // tbBind
            // 
            this.tbBind.Location = new System.Drawing.Point(119, 83);
            this.tbBind.Name = "tbBind";
            this.tbBind.Size = new System.Drawing.Size(199, 20);
            this.tbBind.TabIndex = 25;
            // 
            // btRecon
            // 
            this.btRecon.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btRecon.Location = new System.Drawing.Point(20, 168);
            this.btRecon.Name = "btRecon";
            this.btRecon.Size = new System.Drawing.Size(309, 23);
            this.btRecon.TabIndex = 24;
            this.btRecon.Text = "Reconnect";
            this.btRecon.UseVisualStyleBackColor = true;
            this.btRecon.Click += new System.EventHandler(this.btRecon_Click);
            // 
            // btClear
            // 
            this.btClear.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btClear.Location = new System.Drawing.Point(20, 129);
            this.btClear.Name = "btClear";
            this.btClear.Size = new System.Drawing.Size(309, 23);
            this.btClear.TabIndex = 23;
            this.btClear.Text = "Clear database";
            this.btClear.UseVisualStyleBackColor = true;
            this.btClear.Click += new System.EventHandler(this.btClear_Click);
            // 
            // tbFS
            // 
            this.tbFS.Controls.Add(this.cbRoot);
            this.tbFS.Controls.Add(this.label10);
            this.tbFS.Location = new System.Drawing.Point(4, 22);
            this.tbFS.Name = "tbFS";
            this.tbFS.Size = new System.Drawing.Size(350, 215);
            this.tbFS.TabIndex = 3;
            this.tbFS.Text = "Filesystem";
            this.tbFS.UseVisualStyleBackColor = true;
            // 
            // cbRoot
            // 
            this.cbRoot.FormattingEnabled = true;
            this.cbRoot.Location = new System.Drawing.Point(88, 16);
            this.cbRoot.Name = "cbRoot";
            this.cbRoot.Size = new System.Drawing.Size(52, 21);
            this.cbRoot.TabIndex = 2;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(21, 19);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(61, 13);
            this.label10.TabIndex = 0;
            this.label10.Text = "Drive letter:";
            // 
            // cbPdfMeta
            // 
            this.cbPdfMeta.AutoSize = true;
            this.cbPdfMeta.Location = new System.Drawing.Point(9, 157);
            this.cbPdfMeta.Name = "cbPdfMeta";
            this.cbPdfMeta.Size = new System.Drawing.Size(127, 17);
            this.cbPdfMeta.TabIndex = 27;
            this.cbPdfMeta.Text = "Only meta from PDF's";
            this.cbPdfMeta.UseVisualStyleBackColor = true;
            // 
            // Pref
            // 
            this.AcceptButton = this.btSave;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(365, 291);
            this.ControlBox = false;
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btSave);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Pref";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Preferences";
            this.tabControl1.ResumeLayout(false);
            this.tpView.ResumeLayout(false);
            this.tpView.PerformLayout();
            this.tbIndexers.ResumeLayout(false);
            this.tbIndexers.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numDepth)).EndInit();
            this.tbDB.ResumeLayout(false);
            this.tbDB.PerformLayout();
            this.tbFS.ResumeLayout(false);
            this.tbFS.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button btSave;
        private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.ColorDialog colorDialog1;
        private System.Windows.Forms.Button btDetailUsers;
        private System.Windows.Forms.Button btDetail;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btBckColor;
        private System.Windows.Forms.Button btTextColor;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox tbLDAPSrv;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox tbTextMiner;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox tbDBName;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox tbDBAddr;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tpView;
        private System.Windows.Forms.TabPage tbIndexers;
        private System.Windows.Forms.TabPage tbDB;
        private System.Windows.Forms.Button btClear;
        private System.Windows.Forms.Button btRecon;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.NumericUpDown numDepth;
        private System.Windows.Forms.TabPage tbFS;
        private System.Windows.Forms.ComboBox cbRoot;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox tbBind;
        private System.Windows.Forms.CheckBox cbEMailKeyw;
        private System.Windows.Forms.CheckBox cbLDAPall;
        private System.Windows.Forms.CheckBox cbEMailBody;
        private System.Windows.Forms.CheckBox cbEmailOutlook;
        private System.Windows.Forms.Button btDetailEmail;
        private System.Windows.Forms.CheckBox cbPdfMeta;
    }
}
