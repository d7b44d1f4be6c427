using System;
using System.Windows.Forms;

namespace minermoleGUIcs.Forms
{
    /// <summary>
    /// The desktop search box opened from the tray icon: Enter hands the text to Search and closes
    /// the box, Escape or leaving it closes it.
    /// </summary>
    public partial class DSearch : Form
    {
        public delegate void SearchDelegate(string query);
        public SearchDelegate Search;

        private bool _closing;

        public DSearch()
        {
            InitializeComponent();
        }

        private void tbSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                string text = tbSearch.Text;
                CloseOnce();
                if (Search != null)
                    Search(text);
            }
            else if (e.KeyCode == Keys.Escape)
            {
                e.SuppressKeyPress = true;
                CloseOnce();
            }
        }

        private void DSearch_Deactivate(object sender, EventArgs e)
        {
            CloseOnce();
        }

        private void CloseOnce()
        {
            if (_closing)
                return;
            _closing = true;
            Close();
        }
    }
}
