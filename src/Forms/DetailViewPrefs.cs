using System;
using System.Windows.Forms;

namespace minermoleGUIcs.Forms
{
    /// <summary>
    /// Chooses the columns of a detail view. Placeholder: the [dialogs] issue gives it its
    /// behaviour.
    /// </summary>
    public class DetailViewPrefs : Form
    {
        public void PopulateFields(string settingKey) { throw new NotImplementedException(); }
        public string GetString() { throw new NotImplementedException(); }
    }
}
