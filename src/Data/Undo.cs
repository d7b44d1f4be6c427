/*
 * Holds one snapshot of a list view's state: a MongoDB query and sort, a limit, a page number, a
 * text, a folder flag, an image and an arbitrary tag. The default constructor leaves every
 * reference empty and every number zero. The full constructor stores its arguments, but query and
 * sort are copied.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using MongoDB.Bson;
using MongoDB.Driver;
using MongoDB.Driver.Builders;

namespace minermoleGUIcs.Data
{
	class Undo
	{
		private QueryDocument _query;
		private SortByDocument _sort;
		private int _limit;
		private int _page;
		private string _text;
		private bool _inFolder;
		private Image _image;
		private object _tag;

		public object Tag
		{
			get { return _tag; }
			set { _tag = value; }
		}

		public QueryDocument Query
		{
			get { return _query; }
			set { _query = value; }
		}

		public SortByDocument Sort
		{
			get { return _sort; }
			set { _sort = value; }
		}

		public int Limit
		{
			get { return _limit; }
			set { _limit = value; }
		}

		public int Page
		{
			get { return _page; }
			set { _page = value; }
		}

		public string Text
		{
			get { return _text; }
			set { _text = value; }
		}

		public bool InFolder
		{
			get { return _inFolder; }
			set { _inFolder = value; }
		}

		public Image Image
		{
			get { return _image; }
			set { _image = value; }
		}

		public Undo()
		{
			_query = null;
			_sort = null;
			_limit = 0;
			_page = 0;
			_text = String.Empty;
			_inFolder = false;
			_image = null;
			_tag = null;
		}

		public Undo(QueryDocument query, SortByDocument sort, int limit, int page, string text, bool inFolder, Image img, object tag)
		{
			// Clones query and sort into new documents so that later edits to the caller's objects
			// do not change this snapshot. A null argument stays null.
			_query = query != null ? new QueryDocument( (BsonDocument)query.Clone() ) : null;
			_sort = sort != null ? new SortByDocument( (BsonDocument)sort.Clone() ) : null;
			_limit = limit;
			_page = page;
			_text = text;
			_inFolder = inFolder;
			// The image and the tag are kept by reference, not copied.
			_image = img;
			_tag = tag;
		}
	}
}
