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
        /// Placeholder: the [window] issue lays out and wires the controls.
        /// </summary>
        private void InitializeComponent()
        {
        }

        #endregion

        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.TextBox tbCurDir;
        private System.Windows.Forms.TextBox tbName;
        private System.Windows.Forms.TextBox tbSearch;
        private System.Windows.Forms.CheckBox cbCopyPaste;
        private System.Windows.Forms.Button btDoQuery;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripStatusLabel tslblStatus;
        private System.Windows.Forms.ToolStripTextBox tstbPage;
        private System.Windows.Forms.ToolStripButton tsbtPrev;
        private System.Windows.Forms.ToolStripButton tsbtNext;
        private System.Windows.Forms.ToolStripButton tsbtRefresh;
        private System.Windows.Forms.ToolStripButton tsbtAll;
        private System.Windows.Forms.ToolStripButton tsbtBack;
        private System.Windows.Forms.ToolStripSplitButton tsbtUndo;
        private System.Windows.Forms.ImageList imgListBase;
        private System.Windows.Forms.ImageList imgListUsed;
        private System.Windows.Forms.NotifyIcon notifyIcon1;
        private System.Windows.Forms.ContextMenuStrip ctxtMenuListView;
        private System.Windows.Forms.ToolStripMenuItem windowsShellMenuToolStripMenuItem;
        private System.Windows.Forms.Timer timerRightClick;
    }
}
