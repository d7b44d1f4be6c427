using System;
using System.Windows.Forms;

namespace minermoleGUIcs.Forms
{
    /// <summary>
    /// Starts one indexer on Start with the Parameters text as its options and Path as its path
    /// ("query" makes most indexers work on the last search), then polls it on a timer until it
    /// reports done and shows its message. Closing the dialog leaves a running indexer running.
    /// </summary>
    public partial class IndexerControl : Form
    {
        private bool _parametersVisible = true;

        public IndexerControl()
        {
            InitializeComponent();
        }

        public string Path { get; set; }

        public Indexer_I Indexer { get; set; }

        public string Help { get { return lblHelp.Text; } set { lblHelp.Text = value; } }

        public string Parameters { get { return tbParameters.Text; } set { tbParameters.Text = value; } }

        public bool ParametersVisible
        {
            get { return _parametersVisible; }
            set
            {
                _parametersVisible = value;
                lblParameters.Visible = value;
                tbParameters.Visible = value;
            }
        }

        private void btStart_Click(object sender, EventArgs e)
        {
            btStart.Enabled = false;
            tbParameters.Enabled = false;
            lblMessage.Text = "Running...";
            progressBar1.Value = 0;
            try
            {
                Indexer.Indexer(Program._bl.keys, Program._bl.things, Parameters, Path);
            }
            catch (Exception ex)
            {
                lblMessage.Text = ex.Message;
                btStart.Enabled = true;
                tbParameters.Enabled = true;
                return;
            }
            btStop.Enabled = true;
            timer1.Start();
        }

        private void btStop_Click(object sender, EventArgs e)
        {
            btStop.Enabled = false;
            lblMessage.Text = "Stopping...";
            Indexer.Stop();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            progressBar1.Value = Math.Max(progressBar1.Minimum, Math.Min(progressBar1.Maximum, Indexer.GetPosition()));
            if (!Indexer.GetStatus())
                return;
            timer1.Stop();
            progressBar1.Value = progressBar1.Maximum;
            btStop.Enabled = false;
            lblMessage.Text = Indexer.GetMessage();
        }
    }
}
