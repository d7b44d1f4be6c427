/*
 * Shows a stored document's keyword entries as word and count rows, titled with the document's
 * name when present.
 */
using System;
using System.Windows.Forms;
using MongoDB.Bson;

namespace minermoleGUIcs.Forms
{
    /// <summary>
    /// Lists an item's "Keywords" array, [{word, count}, ...], as it was stored.
    /// </summary>
    public partial class Keywords : Form
    {
        public Keywords()
        {
            InitializeComponent();
        }

        public void Populate(BsonDocument doc)
        {
            // Clearing first means a document lacking a Keywords array shows an empty list, not
            // the previous rows.
            lvKeywords.Items.Clear();
            if (doc.Contains("name"))
                Text = "Keywords: " + doc["name"].ToString();
            if (!doc.Contains("Keywords") || !doc["Keywords"].IsBsonArray)
                return;
            lvKeywords.BeginUpdate();
            foreach (BsonValue v in doc["Keywords"].AsBsonArray)
            {
                // Non-document entries are skipped; a missing word or count leaves its cell empty.
                if (!v.IsBsonDocument)
                    continue;
                BsonDocument k = v.AsBsonDocument;
                ListViewItem item = lvKeywords.Items.Add(k.Contains("word") ? k["word"].ToString() : string.Empty);
                item.SubItems.Add(k.Contains("count") ? k["count"].ToString() : string.Empty);
            }
            lvKeywords.EndUpdate();
        }
    }
}
