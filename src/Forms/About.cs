using System;
using System.Windows.Forms;

namespace minermoleGUIcs.Forms
{
    /// <summary>
    /// The splash shown while the program starts; Set4About turns the same form into the About
    /// box, which hides rather than closes.
    /// </summary>
    public partial class About : Form
    {
        private bool _about;

        public About()
        {
            InitializeComponent();
            lblVersion.Text = "Version " + Application.ProductVersion.Split('+')[0];
        }

        /// <summary>
        /// Nothing runs the message loop while the program starts, so the label is painted at
        /// once.
        /// </summary>
        public string StartText
        {
            set
            {
                lblStart.Text = value;
                Refresh();
            }
        }

        public void Set4About()
        {
            _about = true;
            lblStart.Visible = false;
            btOK.Visible = true;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = true;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            Text = "About Miner Mole";
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            Hide();
        }

        private void About_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The About box is kept for the next time; the splash closes for real.
            if (_about && e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
        }
    }
}
