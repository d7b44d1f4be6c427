namespace minermoleGUIcs.Forms
{
    partial class EmailIndexer
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EmailIndexer));
            this.btPST = new System.Windows.Forms.Button();
            this.btOutlook = new System.Windows.Forms.Button();
            this.rbtnNewScan = new System.Windows.Forms.RadioButton();
            this.rbtnRefresh = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            //
            // btPST
            //
            this.btPST.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btPST.Location = new System.Drawing.Point(12, 12);
            this.btPST.Name = "btPST";
            this.btPST.Size = new System.Drawing.Size(95, 43);
            this.btPST.TabIndex = 0;
            this.btPST.Text = "Index .PST file";
            this.btPST.UseVisualStyleBackColor = true;
            this.btPST.Click += new System.EventHandler(this.btPST_Click);
            //
            // btOutlook
            //
            this.btOutlook.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btOutlook.Location = new System.Drawing.Point(130, 12);
            this.btOutlook.Name = "btOutlook";
            this.btOutlook.Size = new System.Drawing.Size(120, 43);
            this.btOutlook.TabIndex = 2;
            this.btOutlook.Text = "Index Outlook folder";
            this.btOutlook.UseVisualStyleBackColor = true;
            this.btOutlook.Click += new System.EventHandler(this.btOutlook_Click);
            //
            // rbtnNewScan
            //
            this.rbtnNewScan.AutoSize = true;
            this.rbtnNewScan.Checked = true;
            this.rbtnNewScan.Location = new System.Drawing.Point(12, 65);
            this.rbtnNewScan.Name = "rbtnNewScan";
            this.rbtnNewScan.Size = new System.Drawing.Size(73, 17);
            this.rbtnNewScan.TabIndex = 3;
            this.rbtnNewScan.TabStop = true;
            this.rbtnNewScan.Text = "New scan";
            this.rbtnNewScan.UseVisualStyleBackColor = true;
            //
            // rbtnRefresh
            //
            this.rbtnRefresh.AutoSize = true;
            this.rbtnRefresh.Location = new System.Drawing.Point(130, 65);
            this.rbtnRefresh.Name = "rbtnRefresh";
            this.rbtnRefresh.Size = new System.Drawing.Size(62, 17);
            this.rbtnRefresh.TabIndex = 4;
            this.rbtnRefresh.Text = "Refresh";
            this.rbtnRefresh.UseVisualStyleBackColor = true;
            //
            // label1
            //
            this.label1.ForeColor = System.Drawing.Color.DarkRed;
            this.label1.Location = new System.Drawing.Point(9, 85);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(237, 48);
            this.label1.TabIndex = 5;
            this.label1.Text = "Password protected .PST files can not pe indexed directly, first open it in MS Ou" +
                "tlook then select \"Index Outlook folder\"";
            //
            // EmailIndexer
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(261, 142);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.rbtnRefresh);
            this.Controls.Add(this.rbtnNewScan);
            this.Controls.Add(this.btOutlook);
            this.Controls.Add(this.btPST);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EmailIndexer";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Email indexer";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btPST;
        private System.Windows.Forms.Button btOutlook;
        private System.Windows.Forms.RadioButton rbtnNewScan;
        private System.Windows.Forms.RadioButton rbtnRefresh;
        private System.Windows.Forms.Label label1;
    }
}
