using System;
using System.Windows.Forms;

namespace minermoleGUIcs.Forms
{
    /// <summary>
    /// The splash shown while the program starts, turned into the About box later.
    /// Placeholder: the [BL] issue gives it its behaviour.
    /// </summary>
    public class About : Form
    {
        public string StartText { set { throw new NotImplementedException(); } }
        public void Set4About() { throw new NotImplementedException(); }
    }
}
