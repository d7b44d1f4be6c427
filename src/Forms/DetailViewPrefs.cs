using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using minermoleGUIcs.Data;

namespace minermoleGUIcs.Forms
{
    /// <summary>
    /// Chooses the columns of a detail view: the fields a setting such as "detailview" lists come
    /// first, checked, in their order and with their widths, then the other known keys unchecked.
    /// GetString gives the checked ones back as "key/width,key/width".
    /// </summary>
    public partial class DetailViewPrefs : Form
    {
        private const int DefaultWidth = 100;

        public DetailViewPrefs()
        {
            InitializeComponent();
        }

        public void PopulateFields(string settingKey)
        {
            lvFields.Items.Clear();
            Dictionary<string, Key> keys = new Dictionary<string, Key>();
            foreach (Key k in Program._bl.GetKeys())
                if (!keys.ContainsKey(k.Name))
                    keys.Add(k.Name, k);

            HashSet<string> listed = new HashSet<string>();
            string setting = ConfigEditor.ReadSetting(settingKey);
            if (!string.IsNullOrEmpty(setting))
                foreach (string entry in setting.Split(','))
                {
                    string[] l = entry.Split('/');
                    string name = l[0].Trim();
                    if (name.Length == 0 || !listed.Add(name))
                        continue;
                    int width;
                    if (l.Length < 2 || !int.TryParse(l[1], out width))
                        width = DefaultWidth;
                    // A field no key describes yet (nothing of that kind indexed) is kept, so
                    // saving does not drop it from the setting.
                    Key k;
                    keys.TryGetValue(name, out k);
                    AddField(name, k == null ? string.Empty : k.Description, width, true);
                }
            foreach (Key k in keys.Values)
                if (!listed.Contains(k.Name))
                    AddField(k.Name, k.Description, DefaultWidth, false);
        }

        public string GetString()
        {
            List<string> fields = new List<string>();
            foreach (ListViewItem item in lvFields.Items)
                if (item.Checked)
                    fields.Add(item.Text + "/" + item.SubItems[2].Text);
            return string.Join(",", fields.ToArray());
        }

        private void AddField(string name, string description, int width, bool check)
        {
            ListViewItem item = lvFields.Items.Add(name);
            item.SubItems.Add(description);
            item.SubItems.Add(width.ToString());
            item.Checked = check;
        }

        private void lvFields_SelectedIndexChanged(object sender, EventArgs e)
        {
            numWidth.Enabled = lvFields.SelectedItems.Count == 1;
            if (numWidth.Enabled)
                numWidth.Value = Math.Max(numWidth.Minimum, Math.Min(numWidth.Maximum, int.Parse(lvFields.SelectedItems[0].SubItems[2].Text)));
        }

        private void numWidth_ValueChanged(object sender, EventArgs e)
        {
            if (lvFields.SelectedItems.Count == 1)
                lvFields.SelectedItems[0].SubItems[2].Text = ((int)numWidth.Value).ToString();
        }

        private void btUp_Click(object sender, EventArgs e)
        {
            MoveSelected(-1);
        }

        private void btDown_Click(object sender, EventArgs e)
        {
            MoveSelected(1);
        }

        /// <summary>
        /// Moves the selected field one place up or down; the order is the order of the columns.
        /// </summary>
        private void MoveSelected(int by)
        {
            if (lvFields.SelectedItems.Count != 1)
                return;
            ListViewItem item = lvFields.SelectedItems[0];
            int i = item.Index + by;
            if (i < 0 || i >= lvFields.Items.Count)
                return;
            lvFields.Items.Remove(item);
            lvFields.Items.Insert(i, item);
            item.Selected = true;
            item.EnsureVisible();
        }
    }
}
