using System;
using System.Windows.Forms;
using MongoDB.Driver;

namespace minermoleGUIcs
{
    /// <summary>
    /// The main window's constructor and the methods that its handlers call.
    /// Placeholder: the [window] issue gives them their behaviour.
    /// </summary>
    public partial class minermole : Form
    {
        private bool _ctx4ListView;
        private int _page;
        private string _search;
        private QueryBuilder qb;
        private Forms.SearchCloud cloud;

        public minermole()
        {
            InitializeComponent();
        }

        private void PopulateToolbar() { throw new NotImplementedException(); }
        private void PopulateLabels() { throw new NotImplementedException(); }
        private void EnableDisableIndexing() { throw new NotImplementedException(); }
        private void ListViewSearch(string upperText) { throw new NotImplementedException(); }
        private void ExecuteQuery(QueryDocument query, SortByDocument sort, int limit) { throw new NotImplementedException(); }
        private void SaveQuery(string name, QueryDocument query) { throw new NotImplementedException(); }
        private void iconToolStripMenuItem_Click(object sender, EventArgs e) { throw new NotImplementedException(); }
        private void listToolStripMenuItem_Click(object sender, EventArgs e) { throw new NotImplementedException(); }
        private void detailsToolStripMenuItem_Click(object sender, EventArgs e) { throw new NotImplementedException(); }
        private void thumbnailsToolStripMenuItem_Click(object sender, EventArgs e) { throw new NotImplementedException(); }
    }
}
