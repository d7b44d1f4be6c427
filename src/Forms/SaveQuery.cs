using System;
using System.Windows.Forms;

namespace minermoleGUIcs.Forms
{
    /// <summary>
    /// Asks for a name (of a label, a new folder or a renamed item); OK closes it with
    /// DialogResult.OK.
    /// </summary>
    public partial class SaveQuery : Form
    {
        public SaveQuery()
        {
            InitializeComponent();
        }

        public string BTName { set { btOK.Text = value; } }

        public string QueryName { get { return tbName.Text; } set { tbName.Text = value; } }
    }
}
