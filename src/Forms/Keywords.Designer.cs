namespace minermoleGUIcs.Forms
{
    partial class Keywords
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
            this.lvKeywords = new System.Windows.Forms.ListView();
            this.chWord = new System.Windows.Forms.ColumnHeader();
            this.chCount = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // lvKeywords
            // 
            this.lvKeywords.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chWord,
            this.chCount});
            this.lvKeywords.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvKeywords.FullRowSelect = true;
            this.lvKeywords.Location = new System.Drawing.Point(0, 0);
            this.lvKeywords.Name = "lvKeywords";
            this.lvKeywords.Size = new System.Drawing.Size(284, 262);
            this.lvKeywords.TabIndex = 0;
            this.lvKeywords.UseCompatibleStateImageBehavior = false;
            this.lvKeywords.View = System.Windows.Forms.View.Details;
            // 
            // chWord
            // 
            this.chWord.Text = "Word";
            this.chWord.Width = 180;
            // 
            // chCount
            // 
            this.chCount.Text = "Count";
            this.chCount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.chCount.Width = 70;
            // 
            // Keywords
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.Controls.Add(this.lvKeywords);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "Keywords";
            this.ShowInTaskbar = false;
            this.Text = "Keywords";
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.ListView lvKeywords;
        private System.Windows.Forms.ColumnHeader chWord;
        private System.Windows.Forms.ColumnHeader chCount;
    }
}
