using System;
using System.Windows.Forms;
using MongoDB.Driver;

namespace minermoleGUIcs
{
    /// <summary>
    /// The query editor.
    /// Placeholder: the [dialogs] issue gives it its behaviour.
    /// </summary>
    public class QueryBuilder : Form
    {
        public delegate void SetParameterValueDelegate(QueryDocument query, SortByDocument sort, int limit);
        public delegate void SaveQueryDelegate(string name, QueryDocument query);

        public SetParameterValueDelegate QueryDone;
        public SaveQueryDelegate SaveQuery;

        public int Limit { get; set; }
        public SortByDocument Sort { get; set; }
        public QueryDocument Query { get; set; }

        public void PopulateFromDB() { throw new NotImplementedException(); }
    }
}
