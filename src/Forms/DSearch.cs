using System;
using System.Windows.Forms;

namespace minermoleGUIcs.Forms
{
    /// <summary>
    /// The desktop search box. Placeholder: the [dialogs] issue gives it its behaviour.
    /// </summary>
    public class DSearch : Form
    {
        public delegate void SearchDelegate(string query);
        public SearchDelegate Search;
    }
}
