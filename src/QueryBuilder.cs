using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using minermoleGUIcs.Data;
using MongoDB.Bson;
using MongoDB.Driver;

namespace minermoleGUIcs
{
    /// <summary>
    /// The query editor the main window keeps in qb and shows or hides; closing it only hides it.
    /// Each "Search for" row is one condition on a field; its Tag holds the condition as BSON, so a
    /// query set from outside comes back unchanged. Rows on the same field are merged into one
    /// operator document (a plain value as $eq, a pattern as $regex), or into "$and" where two
    /// use the same operator.
    /// </summary>
    public partial class QueryBuilder : Form
    {
        public delegate void SetParameterValueDelegate(QueryDocument query, SortByDocument sort, int limit);
        public delegate void SaveQueryDelegate(string name, QueryDocument query);

        public SetParameterValueDelegate QueryDone;
        public SaveQueryDelegate SaveQuery;

        // The row operators and the MongoDB operators they stand for; null marks those that are not
        // an operator document: "=" is the value itself, "like" a case-insensitive pattern, "regex"
        // a pattern as written, "json" any value written as JSON.
        private static readonly string[] Ops = { "=", "!=", ">", ">=", "<", "<=", "like", "regex", "in", "exists", "json" };
        private static readonly string[] MongoOps = { null, "$ne", "$gt", "$gte", "$lt", "$lte", null, null, "$in", "$exists", null };

        private Dictionary<string, Key> _keys = new Dictionary<string, Key>();
        private SortByDocument _sort = new SortByDocument();
        private bool _loading;

        public QueryBuilder()
        {
            InitializeComponent();
            cbOperator.Items.AddRange(Ops);
            cbOperator.SelectedIndex = 0;
            cbSortDir.SelectedIndex = 0;
        }

        public int Limit
        {
            get { return (int)numLimit.Value; }
            set { numLimit.Value = Math.Max(numLimit.Minimum, Math.Min(numLimit.Maximum, value)); }
        }

        /// <summary>
        /// Shows the first sort field and its direction; the document is given back unchanged until
        /// the user changes the sort, which then is that one field.
        /// </summary>
        public SortByDocument Sort
        {
            get { return _sort; }
            set
            {
                _sort = value;
                _loading = true;
                if (value != null && value.ElementCount > 0)
                {
                    cbSort.Text = value.GetElement(0).Name;
                    cbSortDir.SelectedIndex = value[0].IsNumeric && value[0].ToDouble() < 0 ? 1 : 0;
                }
                else
                {
                    cbSort.Text = string.Empty;
                    cbSortDir.SelectedIndex = 0;
                }
                _loading = false;
            }
        }

        public QueryDocument Query
        {
            get
            {
                QueryDocument q = new QueryDocument();
                BsonArray and = new BsonArray();
                foreach (ListViewItem row in lvQuery.Items)
                {
                    BsonValue v = (BsonValue)row.Tag;
                    BsonValue cur;
                    if (!q.TryGetValue(row.Text, out cur))
                    {
                        q[row.Text] = v.DeepClone();
                        continue;
                    }
                    BsonDocument a = AsOperators(cur), b = AsOperators(v);
                    bool clash = false;
                    foreach (string n in b.Names)
                        clash = clash || a.Contains(n);
                    if (clash)
                        and.Add(new BsonDocument(row.Text, v.DeepClone()));
                    else
                    {
                        a.AddRange(b);
                        q[row.Text] = a;
                    }
                }
                if (and.Count > 0)
                {
                    if (q.Contains("$and") && q["$and"].IsBsonArray)
                        q["$and"].AsBsonArray.AddRange(and);
                    else
                        q["$and"] = and;
                }
                return q;
            }
            set
            {
                lvQuery.Items.Clear();
                if (value != null)
                    foreach (BsonElement el in value)
                        AddRows(el.Name, el.Value);
            }
        }

        /// <summary>
        /// Fills the field and sort lists from the key catalogue.
        /// </summary>
        public void PopulateFromDB()
        {
            _loading = true;
            _keys.Clear();
            cbField.Items.Clear();
            cbSort.Items.Clear();
            foreach (Key k in Program._bl.GetKeys())
            {
                if (_keys.ContainsKey(k.Name))
                    continue;
                _keys.Add(k.Name, k);
                cbField.Items.Add(k.Name);
                cbSort.Items.Add(k.Name);
            }
            _loading = false;
        }

        /// <summary>
        /// Takes a Key dragged from the search cloud as the cloud would apply it: an int Value is a
        /// sort direction, any other Value replaces the conditions on its field (NewQuery clears the
        /// others first), and Modify widens a folder scope to everything below it and sets the field
        /// to Description, or drops it when that is null. Map/reduce and group-by keys are refused.
        /// </summary>
        internal void AddKey(Key k)
        {
            if (!Accepts(k))
                return;
            if (k.Value is int)
            {
                Sort = new SortByDocument(k.Name, (int)k.Value);
                return;
            }
            if (k.Type == KeyType.NewQuery)
                lvQuery.Items.Clear();
            RemoveRows("indexedroot");
            if (k.Type == KeyType.Modify)
            {
                foreach (ListViewItem row in Rows("fullpath"))
                    if (((BsonValue)row.Tag).IsString)
                    {
                        lvQuery.Items.Remove(row);
                        AddRow("fullpath", new BsonRegularExpression(minermoleBL.AtOrBelow(((BsonValue)row.Tag).AsString)));
                    }
                RemoveRows(k.Name);
                if (k.Description != null)
                    AddRow(k.Name, k.Description);
                return;
            }
            if (k.Value == null)
            {
                cbField.Text = k.Name;
                return;
            }
            RemoveRows(k.Name);
            AddRows(k.Name, BsonValue.Create(k.Value));
        }

        private static bool Accepts(Key k)
        {
            return k != null && k.Type != KeyType.MapReduce && k.Type != KeyType.GroupBy;
        }

        private static bool IsOperators(BsonValue v)
        {
            if (!v.IsBsonDocument || v.AsBsonDocument.ElementCount == 0)
                return false;
            foreach (string n in v.AsBsonDocument.Names)
                if (!n.StartsWith("$"))
                    return false;
            return true;
        }

        /// <summary>
        /// A condition as an operator document, so that it can be merged with others on its field.
        /// </summary>
        private static BsonDocument AsOperators(BsonValue v)
        {
            if (IsOperators(v))
                return v.DeepClone().AsBsonDocument;
            if (v.IsBsonRegularExpression)
                return new BsonDocument { { "$regex", v.AsBsonRegularExpression.Pattern }, { "$options", v.AsBsonRegularExpression.Options } };
            return new BsonDocument("$eq", v.DeepClone());
        }

        /// <summary>
        /// The operator a condition is merged under, or "" for a plain value.
        /// </summary>
        private static string Slot(BsonValue v)
        {
            return IsOperators(v) && v.AsBsonDocument.ElementCount == 1 ? v.AsBsonDocument.GetElement(0).Name : string.Empty;
        }

        private List<ListViewItem> Rows(string field)
        {
            List<ListViewItem> rows = new List<ListViewItem>();
            foreach (ListViewItem r in lvQuery.Items)
                if (r.Text == field)
                    rows.Add(r);
            return rows;
        }

        private void RemoveRows(string field)
        {
            foreach (ListViewItem row in Rows(field))
                lvQuery.Items.Remove(row);
        }

        /// <summary>
        /// An operator document whose every operator a row can show becomes one row per operator;
        /// anything else is one row.
        /// </summary>
        private void AddRows(string field, BsonValue value)
        {
            bool split = IsOperators(value);
            if (split)
                foreach (BsonElement el in value.AsBsonDocument)
                    split = split && Describe(new BsonDocument(el.Name, el.Value), out _, out _);
            if (split)
                foreach (BsonElement el in value.AsBsonDocument)
                    AddRow(field, new BsonDocument(el.Name, el.Value));
            else
                AddRow(field, value);
        }

        /// <summary>
        /// Adds a condition as a row; it replaces a row on the same field and operator.
        /// </summary>
        private void AddRow(string field, BsonValue cond)
        {
            string op, text;
            if (!Describe(cond, out op, out text))
            {
                op = "json";
                text = cond.ToJson();
            }
            string slot = Slot(cond);
            foreach (ListViewItem row in Rows(field))
                if (Slot((BsonValue)row.Tag) == slot)
                    lvQuery.Items.Remove(row);
            ListViewItem item = lvQuery.Items.Add(field);
            item.SubItems.Add(op);
            item.SubItems.Add(text);
            item.Tag = cond;
        }

        private static bool Describe(BsonValue cond, out string op, out string text)
        {
            op = "=";
            text = null;
            if (cond.IsBsonRegularExpression)
            {
                BsonRegularExpression r = cond.AsBsonRegularExpression;
                if (r.Options != "i" && r.Options != string.Empty)
                    return false;
                op = r.Options == "i" ? "like" : "regex";
                text = r.Pattern;
                return true;
            }
            if (IsOperators(cond) && cond.AsBsonDocument.ElementCount == 1)
            {
                BsonElement el = cond.AsBsonDocument.GetElement(0);
                int i = Array.IndexOf(MongoOps, el.Name);
                if (i < 0)
                    return false;
                op = Ops[i];
                if (el.Name == "$in")
                {
                    if (!el.Value.IsBsonArray)
                        return false;
                    List<string> items = new List<string>();
                    foreach (BsonValue item in el.Value.AsBsonArray)
                        items.Add(Format(item));
                    if (items.Contains(null))
                        return false;
                    text = string.Join(", ", items.ToArray());
                    return true;
                }
                text = Format(el.Value);
                return text != null;
            }
            text = Format(cond);
            return text != null;
        }

        /// <summary>
        /// A plain value as the user would type it, or null when it is not one.
        /// </summary>
        private static string Format(BsonValue v)
        {
            if (v.IsString)
                return v.AsString;
            if (v.IsBoolean)
                return v.AsBoolean ? "true" : "false";
            if (v.IsDouble)
                return v.AsDouble.ToString("R", CultureInfo.InvariantCulture);
            if (v.IsInt32 || v.IsInt64)
                return v.ToInt64().ToString(CultureInfo.InvariantCulture);
            if (v.IsValidDateTime)
                return v.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            return null;
        }

        /// <summary>
        /// Makes the condition of a row from the text typed for it, converting the value by the
        /// field's key type. Throws FormatException on a value that does not fit.
        /// </summary>
        private BsonValue BuildCondition(string field, string op, string text)
        {
            Key k;
            KeyType type = _keys.TryGetValue(field, out k) ? k.Type : KeyType.String;
            switch (op)
            {
                case "like":
                    return new BsonRegularExpression(text, "i");
                case "regex":
                    return new BsonRegularExpression(text);
                case "json":
                    return BsonDocument.Parse("{\"v\":" + text + "}")["v"];
                case "exists":
                    return new BsonDocument("$exists", text.Trim().Length == 0 || ToBool(text));
                case "in":
                    BsonArray values = new BsonArray();
                    foreach (string s in text.Split(','))
                        values.Add(ToValue(type, s.Trim()));
                    return new BsonDocument("$in", values);
                case "=":
                    return ToValue(type, text);
                default:
                    int i = Array.IndexOf(Ops, op);
                    if (i < 0)
                        throw new FormatException("Unknown operator: " + op);
                    return new BsonDocument(MongoOps[i], ToValue(type, text));
            }
        }

        private static BsonValue ToValue(KeyType type, string text)
        {
            switch (type)
            {
                case KeyType.Int:
                    long l;
                    if (long.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out l))
                        return l >= int.MinValue && l <= int.MaxValue ? (BsonValue)new BsonInt32((int)l) : new BsonInt64(l);
                    return new BsonDouble(double.Parse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture));
                case KeyType.Bool:
                    return ToBool(text);
                case KeyType.Datetime:
                    // The indexers store local wall-clock times as UTC, so the typed time is taken
                    // as it is, not converted from local time.
                    return new BsonDateTime(DateTime.SpecifyKind(DateTime.Parse(text.Trim(), CultureInfo.CurrentCulture), DateTimeKind.Utc));
                default:
                    return new BsonString(text);
            }
        }

        private static bool ToBool(string text)
        {
            switch (text.Trim().ToLowerInvariant())
            {
                case "true": case "yes": case "1":
                    return true;
                case "false": case "no": case "0":
                    return false;
            }
            throw new FormatException("Not a yes/no value: " + text);
        }

        private void btAdd_Click(object sender, EventArgs e)
        {
            string field = cbField.Text.Trim();
            if (field.Length == 0)
                return;
            BsonValue cond;
            try
            {
                cond = BuildCondition(field, cbOperator.Text, tbValue.Text);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            AddRow(field, cond);
        }

        private void tbValue_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter)
                return;
            e.SuppressKeyPress = true;
            btAdd_Click(sender, e);
        }

        private void btRemove_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem row in new System.Collections.ArrayList(lvQuery.SelectedItems))
                lvQuery.Items.Remove(row);
        }

        private void btClear_Click(object sender, EventArgs e)
        {
            lvQuery.Items.Clear();
        }

        private void lvQuery_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lvQuery.SelectedItems.Count != 1)
                return;
            ListViewItem row = lvQuery.SelectedItems[0];
            cbField.Text = row.Text;
            cbOperator.Text = row.SubItems[1].Text;
            tbValue.Text = row.SubItems[2].Text;
        }

        private void cbField_TextChanged(object sender, EventArgs e)
        {
            Key k;
            lblDescription.Text = _keys.TryGetValue(cbField.Text.Trim(), out k) ? k.Type + ": " + k.Description : string.Empty;
        }

        private void Sort_Changed(object sender, EventArgs e)
        {
            if (_loading)
                return;
            _sort = new SortByDocument();
            if (cbSort.Text.Trim().Length > 0)
                _sort[cbSort.Text.Trim()] = cbSortDir.SelectedIndex == 1 ? -1 : 1;
        }

        private void lvQuery_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = Accepts(e.Data.GetData(typeof(Key)) as Key) ? DragDropEffects.Copy : DragDropEffects.None;
        }

        private void lvQuery_DragDrop(object sender, DragEventArgs e)
        {
            AddKey(e.Data.GetData(typeof(Key)) as Key);
        }

        private void btSearch_Click(object sender, EventArgs e)
        {
            if (QueryDone != null)
                QueryDone(Query, Sort, Limit);
        }

        private void btSave_Click(object sender, EventArgs e)
        {
            if (SaveQuery == null)
                return;
            Forms.SaveQuery sq = new Forms.SaveQuery();
            sq.BTName = "Save";
            if (sq.ShowDialog(this) == DialogResult.OK && sq.QueryName.Trim().Length > 0)
                SaveQuery(sq.QueryName.Trim(), Query);
        }

        private void btClose_Click(object sender, EventArgs e)
        {
            Hide();
        }

        private void QueryBuilder_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The main window keeps this instance, so the user closing it only hides it.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
        }
    }
}
