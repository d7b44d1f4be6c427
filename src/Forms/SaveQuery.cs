using System;
using System.Windows.Forms;

namespace minermoleGUIcs.Forms
{
    /// <summary>
    /// Asks for a name. Placeholder: the [dialogs] issue gives it its behaviour.
    /// </summary>
    public class SaveQuery : Form
    {
        public string BTName { set { throw new NotImplementedException(); } }
        public string QueryName { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
    }
}
