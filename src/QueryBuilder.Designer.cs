namespace minermoleGUIcs
{
    partial class QueryBuilder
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
            this.gbSearch = new System.Windows.Forms.GroupBox();
            this.lblField = new System.Windows.Forms.Label();
            this.cbField = new System.Windows.Forms.ComboBox();
            this.lblOperator = new System.Windows.Forms.Label();
            this.cbOperator = new System.Windows.Forms.ComboBox();
            this.lblValue = new System.Windows.Forms.Label();
            this.tbValue = new System.Windows.Forms.TextBox();
            this.btAdd = new System.Windows.Forms.Button();
            this.lblDescription = new System.Windows.Forms.Label();
            this.lvQuery = new System.Windows.Forms.ListView();
            this.chField = new System.Windows.Forms.ColumnHeader();
            this.chOperator = new System.Windows.Forms.ColumnHeader();
            this.chValue = new System.Windows.Forms.ColumnHeader();
            this.btRemove = new System.Windows.Forms.Button();
            this.btClear = new System.Windows.Forms.Button();
            this.gbSort = new System.Windows.Forms.GroupBox();
            this.cbSort = new System.Windows.Forms.ComboBox();
            this.cbSortDir = new System.Windows.Forms.ComboBox();
            this.lblLimit = new System.Windows.Forms.Label();
            this.numLimit = new System.Windows.Forms.NumericUpDown();
            this.btSearch = new System.Windows.Forms.Button();
            this.btSave = new System.Windows.Forms.Button();
            this.btClose = new System.Windows.Forms.Button();
            this.gbSearch.SuspendLayout();
            this.gbSort.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numLimit)).BeginInit();
            this.SuspendLayout();
            // 
            // gbSearch
            // 
            this.gbSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbSearch.Controls.Add(this.lblField);
            this.gbSearch.Controls.Add(this.cbField);
            this.gbSearch.Controls.Add(this.lblOperator);
            this.gbSearch.Controls.Add(this.cbOperator);
            this.gbSearch.Controls.Add(this.lblValue);
            this.gbSearch.Controls.Add(this.tbValue);
            this.gbSearch.Controls.Add(this.btAdd);
            this.gbSearch.Controls.Add(this.lblDescription);
            this.gbSearch.Controls.Add(this.lvQuery);
            this.gbSearch.Controls.Add(this.btRemove);
            this.gbSearch.Controls.Add(this.btClear);
            this.gbSearch.Location = new System.Drawing.Point(12, 12);
            this.gbSearch.Name = "gbSearch";
            this.gbSearch.Size = new System.Drawing.Size(496, 270);
            this.gbSearch.TabIndex = 0;
            this.gbSearch.TabStop = false;
            this.gbSearch.Text = "Search for";
            // 
            // lblField
            // 
            this.lblField.AutoSize = true;
            this.lblField.Location = new System.Drawing.Point(6, 20);
            this.lblField.Name = "lblField";
            this.lblField.Size = new System.Drawing.Size(32, 13);
            this.lblField.TabIndex = 0;
            this.lblField.Text = "Field:";
            // 
            // cbField
            // 
            this.cbField.Location = new System.Drawing.Point(6, 36);
            this.cbField.Name = "cbField";
            this.cbField.Size = new System.Drawing.Size(160, 21);
            this.cbField.TabIndex = 1;
            this.cbField.TextChanged += new System.EventHandler(this.cbField_TextChanged);
            // 
            // lblOperator
            // 
            this.lblOperator.AutoSize = true;
            this.lblOperator.Location = new System.Drawing.Point(172, 20);
            this.lblOperator.Name = "lblOperator";
            this.lblOperator.Size = new System.Drawing.Size(51, 13);
            this.lblOperator.TabIndex = 2;
            this.lblOperator.Text = "Operator:";
            // 
            // cbOperator
            // 
            this.cbOperator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbOperator.Location = new System.Drawing.Point(172, 36);
            this.cbOperator.Name = "cbOperator";
            this.cbOperator.Size = new System.Drawing.Size(70, 21);
            this.cbOperator.TabIndex = 3;
            // 
            // lblValue
            // 
            this.lblValue.AutoSize = true;
            this.lblValue.Location = new System.Drawing.Point(248, 20);
            this.lblValue.Name = "lblValue";
            this.lblValue.Size = new System.Drawing.Size(37, 13);
            this.lblValue.TabIndex = 4;
            this.lblValue.Text = "Value:";
            // 
            // tbValue
            // 
            this.tbValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbValue.Location = new System.Drawing.Point(248, 36);
            this.tbValue.Name = "tbValue";
            this.tbValue.Size = new System.Drawing.Size(160, 20);
            this.tbValue.TabIndex = 5;
            this.tbValue.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbValue_KeyDown);
            // 
            // btAdd
            // 
            this.btAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btAdd.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btAdd.Location = new System.Drawing.Point(414, 34);
            this.btAdd.Name = "btAdd";
            this.btAdd.Size = new System.Drawing.Size(75, 23);
            this.btAdd.TabIndex = 6;
            this.btAdd.Text = "Add";
            this.btAdd.UseVisualStyleBackColor = true;
            this.btAdd.Click += new System.EventHandler(this.btAdd_Click);
            // 
            // lblDescription
            // 
            this.lblDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDescription.Location = new System.Drawing.Point(6, 61);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(483, 15);
            this.lblDescription.TabIndex = 7;
            // 
            // lvQuery
            // 
            this.lvQuery.AllowDrop = true;
            this.lvQuery.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvQuery.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chField,
            this.chOperator,
            this.chValue});
            this.lvQuery.FullRowSelect = true;
            this.lvQuery.HideSelection = false;
            this.lvQuery.Location = new System.Drawing.Point(6, 79);
            this.lvQuery.Name = "lvQuery";
            this.lvQuery.Size = new System.Drawing.Size(483, 153);
            this.lvQuery.TabIndex = 8;
            this.lvQuery.UseCompatibleStateImageBehavior = false;
            this.lvQuery.View = System.Windows.Forms.View.Details;
            this.lvQuery.SelectedIndexChanged += new System.EventHandler(this.lvQuery_SelectedIndexChanged);
            this.lvQuery.DragDrop += new System.Windows.Forms.DragEventHandler(this.lvQuery_DragDrop);
            this.lvQuery.DragEnter += new System.Windows.Forms.DragEventHandler(this.lvQuery_DragEnter);
            // 
            // chField
            // 
            this.chField.Text = "Field";
            this.chField.Width = 150;
            // 
            // chOperator
            // 
            this.chOperator.Text = "Operator";
            this.chOperator.Width = 70;
            // 
            // chValue
            // 
            this.chValue.Text = "Value";
            this.chValue.Width = 240;
            // 
            // btRemove
            // 
            this.btRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btRemove.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btRemove.Location = new System.Drawing.Point(6, 238);
            this.btRemove.Name = "btRemove";
            this.btRemove.Size = new System.Drawing.Size(75, 23);
            this.btRemove.TabIndex = 9;
            this.btRemove.Text = "Remove";
            this.btRemove.UseVisualStyleBackColor = true;
            this.btRemove.Click += new System.EventHandler(this.btRemove_Click);
            // 
            // btClear
            // 
            this.btClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btClear.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btClear.Location = new System.Drawing.Point(87, 238);
            this.btClear.Name = "btClear";
            this.btClear.Size = new System.Drawing.Size(75, 23);
            this.btClear.TabIndex = 10;
            this.btClear.Text = "Clear";
            this.btClear.UseVisualStyleBackColor = true;
            this.btClear.Click += new System.EventHandler(this.btClear_Click);
            // 
            // gbSort
            // 
            this.gbSort.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.gbSort.Controls.Add(this.cbSort);
            this.gbSort.Controls.Add(this.cbSortDir);
            this.gbSort.Location = new System.Drawing.Point(12, 288);
            this.gbSort.Name = "gbSort";
            this.gbSort.Size = new System.Drawing.Size(320, 50);
            this.gbSort.TabIndex = 1;
            this.gbSort.TabStop = false;
            this.gbSort.Text = "Sort by";
            // 
            // cbSort
            // 
            this.cbSort.Location = new System.Drawing.Point(6, 19);
            this.cbSort.Name = "cbSort";
            this.cbSort.Size = new System.Drawing.Size(196, 21);
            this.cbSort.TabIndex = 0;
            this.cbSort.TextChanged += new System.EventHandler(this.Sort_Changed);
            // 
            // cbSortDir
            // 
            this.cbSortDir.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSortDir.Items.AddRange(new object[] {
            "ascending",
            "descending"});
            this.cbSortDir.Location = new System.Drawing.Point(208, 19);
            this.cbSortDir.Name = "cbSortDir";
            this.cbSortDir.Size = new System.Drawing.Size(100, 21);
            this.cbSortDir.TabIndex = 1;
            this.cbSortDir.SelectedIndexChanged += new System.EventHandler(this.Sort_Changed);
            // 
            // lblLimit
            // 
            this.lblLimit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblLimit.AutoSize = true;
            this.lblLimit.Location = new System.Drawing.Point(371, 310);
            this.lblLimit.Name = "lblLimit";
            this.lblLimit.Size = new System.Drawing.Size(31, 13);
            this.lblLimit.TabIndex = 2;
            this.lblLimit.Text = "Limit:";
            // 
            // numLimit
            // 
            this.numLimit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.numLimit.Location = new System.Drawing.Point(408, 307);
            this.numLimit.Maximum = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
            this.numLimit.Name = "numLimit";
            this.numLimit.Size = new System.Drawing.Size(100, 20);
            this.numLimit.TabIndex = 3;
            this.numLimit.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // btSearch
            // 
            this.btSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btSearch.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btSearch.Location = new System.Drawing.Point(12, 350);
            this.btSearch.Name = "btSearch";
            this.btSearch.Size = new System.Drawing.Size(75, 23);
            this.btSearch.TabIndex = 4;
            this.btSearch.Text = "Search";
            this.btSearch.UseVisualStyleBackColor = true;
            this.btSearch.Click += new System.EventHandler(this.btSearch_Click);
            // 
            // btSave
            // 
            this.btSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btSave.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btSave.Location = new System.Drawing.Point(93, 350);
            this.btSave.Name = "btSave";
            this.btSave.Size = new System.Drawing.Size(75, 23);
            this.btSave.TabIndex = 5;
            this.btSave.Text = "Save...";
            this.btSave.UseVisualStyleBackColor = true;
            this.btSave.Click += new System.EventHandler(this.btSave_Click);
            // 
            // btClose
            // 
            this.btClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btClose.Location = new System.Drawing.Point(433, 350);
            this.btClose.Name = "btClose";
            this.btClose.Size = new System.Drawing.Size(75, 23);
            this.btClose.TabIndex = 6;
            this.btClose.Text = "Close";
            this.btClose.UseVisualStyleBackColor = true;
            this.btClose.Click += new System.EventHandler(this.btClose_Click);
            // 
            // QueryBuilder
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(520, 385);
            this.Controls.Add(this.gbSearch);
            this.Controls.Add(this.gbSort);
            this.Controls.Add(this.lblLimit);
            this.Controls.Add(this.numLimit);
            this.Controls.Add(this.btSearch);
            this.Controls.Add(this.btSave);
            this.Controls.Add(this.btClose);
            this.MinimumSize = new System.Drawing.Size(460, 360);
            this.Name = "QueryBuilder";
            this.Text = "Query Builder";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.QueryBuilder_FormClosing);
            this.gbSearch.ResumeLayout(false);
            this.gbSearch.PerformLayout();
            this.gbSort.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numLimit)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.GroupBox gbSearch;
        private System.Windows.Forms.Label lblField;
        private System.Windows.Forms.ComboBox cbField;
        private System.Windows.Forms.Label lblOperator;
        private System.Windows.Forms.ComboBox cbOperator;
        private System.Windows.Forms.Label lblValue;
        private System.Windows.Forms.TextBox tbValue;
        private System.Windows.Forms.Button btAdd;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.ListView lvQuery;
        private System.Windows.Forms.ColumnHeader chField;
        private System.Windows.Forms.ColumnHeader chOperator;
        private System.Windows.Forms.ColumnHeader chValue;
        private System.Windows.Forms.Button btRemove;
        private System.Windows.Forms.Button btClear;
        private System.Windows.Forms.GroupBox gbSort;
        private System.Windows.Forms.ComboBox cbSort;
        private System.Windows.Forms.ComboBox cbSortDir;
        private System.Windows.Forms.Label lblLimit;
        private System.Windows.Forms.NumericUpDown numLimit;
        private System.Windows.Forms.Button btSearch;
        private System.Windows.Forms.Button btSave;
        private System.Windows.Forms.Button btClose;
    }
}
