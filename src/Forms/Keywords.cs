using System;
using System.Windows.Forms;
using MongoDB.Bson;

namespace minermoleGUIcs.Forms
{
    /// <summary>
    /// Lists an item's keywords. Placeholder: the [dialogs] issue gives it its behaviour.
    /// </summary>
    public class Keywords : Form
    {
        public void Populate(BsonDocument doc) { throw new NotImplementedException(); }
    }
}
