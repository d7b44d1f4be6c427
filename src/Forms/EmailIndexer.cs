/*
 * A choice dialog: either button stores an option code and closes the form, and the caller then
 * reads IndexOpt and NewScan.
 */
using System;
using System.Windows.Forms;

namespace minermoleGUIcs.Forms
{
    public partial class EmailIndexer : Form
    {
        private char _opt;
        public EmailIndexer()
        {
            InitializeComponent();
            // A space remains when the form closes without either button.
            _opt = ' ';
        }

        private void btPST_Click(object sender, EventArgs e)
        {
            _opt = 'p';
            Close();
        }

        public char IndexOpt { get { return _opt; } }
        public bool NewScan { get { return rbtnNewScan.Checked; } }

        private void btOutlook_Click(object sender, EventArgs e)
        {
            _opt = 'o';
            Close();
        }
    }
}
