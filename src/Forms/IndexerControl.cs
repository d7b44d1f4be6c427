using System;
using System.Windows.Forms;

namespace minermoleGUIcs.Forms
{
    /// <summary>
    /// Starts an indexer and shows its progress. Placeholder: the [dialogs] issue gives it its
    /// behaviour.
    /// </summary>
    public class IndexerControl : Form
    {
        public string Path { get; set; }
        public Indexer_I Indexer { get; set; }
        public string Help { get; set; }
        public string Parameters { get; set; }
        public bool ParametersVisible { get; set; }
    }
}
