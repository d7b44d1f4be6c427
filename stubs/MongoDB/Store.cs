// Stand-in for the MongoDB server (with the MongoDB C# driver 1.x in Server.cs): the documents of
// one collection, kept in memory and in an append-only journal file of BSON records (a whole
// document stored, or an _id removed), replayed when the collection is opened; query matching
// and ordering as the server does them, and $set updates.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;

namespace MongoDB.Driver
{
    /// <summary>One collection: documents in natural (insertion) order, each write journalled at once.</summary>
    internal class Store
    {
        private static readonly Dictionary<string, Store> _open = new Dictionary<string, Store>();
        private readonly LinkedList<BsonDocument> _docs = new LinkedList<BsonDocument>();
        private readonly Dictionary<BsonValue, LinkedListNode<BsonDocument>> _ids = new Dictionary<BsonValue, LinkedListNode<BsonDocument>>();
        private readonly string _path;
        private readonly FileStream _fs;
        private int _refs;

        /// <summary>Opens (or shares, within this process) the collection journalled in the file path.</summary>
        public static Store Acquire(string path)
        {
            lock (_open)
            {
                Store s;
                if (!_open.TryGetValue(path, out s))
                    _open[path] = s = new Store(path);
                s._refs++;
                return s;
            }
        }

        /// <summary>Closes the journal once no server in this process uses the collection.</summary>
        public void Release()
        {
            lock (_open)
            {
                if (--_refs > 0)
                    return;
                _open.Remove(_path);
                lock (this)
                    _fs.Dispose();
            }
        }

        private Store(string path)
        {
            _path = path;
            _fs = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
            while (_fs.Position < _fs.Length)
            {
                BsonDocument rec = BsonSerializer.Deserialize<BsonDocument>(_fs);
                if (rec.Contains("d"))
                    Put(rec["d"].AsBsonDocument);
                else
                    Delete(rec["r"]);
            }
        }

        private void Write(BsonDocument rec)
        {
            byte[] b = rec.ToBson();
            _fs.Write(b, 0, b.Length);
            _fs.Flush();
        }

        private void Put(BsonDocument d)
        {
            LinkedListNode<BsonDocument> node;
            if (_ids.TryGetValue(d["_id"], out node))
                node.Value = d;
            else
                _ids[d["_id"]] = _docs.AddLast(d);
        }

        private void Delete(BsonValue id)
        {
            LinkedListNode<BsonDocument> node;
            if (_ids.TryGetValue(id, out node))
            {
                _docs.Remove(node);
                _ids.Remove(id);
            }
        }

        /// <summary>Stores a copy of d (replacing the document with its _id), journalled at once.</summary>
        public void Save(BsonDocument d, bool replace)
        {
            lock (this)
            {
                if (!replace && _ids.ContainsKey(d["_id"]))
                    return; // a duplicate key: unacknowledged, as the 1.x default write concern
                d = (BsonDocument)d.DeepClone();
                Write(new BsonDocument("d", d));
                Put(d);
            }
        }

        /// <summary>Changes the first matching document by update (see BsonQuery.Apply).</summary>
        public void Update(BsonDocument query, BsonDocument update)
        {
            lock (this)
            {
                List<BsonDocument> m = Match(query, 1);
                if (m.Count > 0)
                    Save(BsonQuery.Apply(m[0], update), true);
            }
        }

        /// <summary>Removes the matching documents.</summary>
        public void Remove(BsonDocument query)
        {
            lock (this)
            {
                List<BsonDocument> gone = Match(query, 0);
                foreach (BsonDocument d in gone)
                {
                    Write(new BsonDocument("r", d["_id"]));
                    Delete(d["_id"]);
                }
            }
        }

        public void Clear()
        {
            lock (this)
            {
                _fs.SetLength(0);
                _fs.Flush();
                _docs.Clear();
                _ids.Clear();
            }
        }

        /// <summary>
        /// The stored documents matching query (all for null), in natural order, at most max of
        /// them (0: all). They are the stored instances, never changed in place: clone before
        /// giving them out.
        /// </summary>
        public List<BsonDocument> Match(BsonDocument query, int max)
        {
            lock (this)
            {
                List<BsonDocument> r = new List<BsonDocument>();
                LinkedListNode<BsonDocument> node;
                if (query != null && query.ElementCount == 1 && query.Names.First() == "_id" && !query[0].IsBsonDocument && !query[0].IsBsonRegularExpression)
                {
                    if (_ids.TryGetValue(query[0], out node))
                        r.Add(node.Value);
                    return r;
                }
                foreach (BsonDocument d in _docs)
                    if (query == null || BsonQuery.Matches(d, query))
                    {
                        r.Add(d);
                        if (r.Count == max)
                            break;
                    }
                return r;
            }
        }
    }

    /// <summary>Query matching, value ordering and update operators on BSON documents.</summary>
    internal static class BsonQuery
    {
        private static readonly Dictionary<string, Regex> _rx = new Dictionary<string, Regex>();

        public static bool Matches(BsonDocument d, BsonDocument query)
        {
            foreach (BsonElement e in query)
            {
                List<BsonValue> vals = new List<BsonValue>();
                Collect(d, e.Name.Split('.'), 0, vals);
                BsonDocument ops = e.Value as BsonDocument;
                // Top-level $or and $nor are not handled here, unlike on the server, which
                // evaluates them. Their array is taken as the value of a field named "$or" or
                // "$nor". No document has such a field, so Eq gets no values and returns false,
                // and the whole query matches no document.
                if (e.Name == "$and")
                {
                    if (!e.Value.AsBsonArray.All(q => Matches(d, q.AsBsonDocument)))
                        return false;
                }
                else if (ops != null && ops.ElementCount > 0 && ops.GetElement(0).Name.StartsWith("$"))
                {
                    foreach (BsonElement op in ops)
                        if (!Op(vals, op.Name, op.Value, ops))
                            return false;
                }
                else if (!Eq(vals, e.Value))
                    return false;
            }
            return true;
        }

        /// <summary>The values at a dotted path, going through arrays of sub-documents.</summary>
        public static void Collect(BsonValue v, string[] path, int i, List<BsonValue> vals)
        {
            if (i == path.Length)
            {
                vals.Add(v);
                return;
            }
            BsonValue x;
            int n;
            if (v.IsBsonDocument)
            {
                if (v.AsBsonDocument.TryGetValue(path[i], out x))
                    Collect(x, path, i + 1, vals);
            }
            else if (v.IsBsonArray)
            {
                BsonArray a = v.AsBsonArray;
                if (int.TryParse(path[i], out n) && n >= 0 && n < a.Count)
                    Collect(a[n], path, i + 1, vals);
                else
                    foreach (BsonValue el in a)
                        if (el.IsBsonDocument)
                            Collect(el, path, i, vals);
            }
        }

        /// <summary>Whether p holds for a value or, where the value is an array, for one of its elements.</summary>
        private static bool Any(List<BsonValue> vals, Func<BsonValue, bool> p)
        {
            foreach (BsonValue v in vals)
                if (p(v) || (v.IsBsonArray && v.AsBsonArray.Any(p)))
                    return true;
            return false;
        }

        private static bool Eq(List<BsonValue> vals, BsonValue c)
        {
            if (c.IsBsonRegularExpression)
            {
                Regex r = ToRegex(c.AsBsonRegularExpression.Pattern, c.AsBsonRegularExpression.Options);
                return Any(vals, v => v.IsString && r.IsMatch(v.AsString));
            }
            if (c.IsBsonNull && vals.Count == 0)
                return true;
            return Any(vals, v => Compare(v, c) == 0);
        }

        private static bool Op(List<BsonValue> vals, string op, BsonValue c, BsonDocument ops)
        {
            switch (op)
            {
                case "$eq": return Eq(vals, c);
                case "$ne": return !Eq(vals, c);
                case "$in": return c.AsBsonArray.Any(x => Eq(vals, x));
                case "$gt": return Any(vals, v => Rank(v) == Rank(c) && Compare(v, c) > 0);
                case "$gte": return Any(vals, v => Rank(v) == Rank(c) && Compare(v, c) >= 0);
                case "$lt": return Any(vals, v => Rank(v) == Rank(c) && Compare(v, c) < 0);
                case "$lte": return Any(vals, v => Rank(v) == Rank(c) && Compare(v, c) <= 0);
                case "$exists": return (vals.Count > 0) == c.ToBoolean();
                case "$regex":
                    string options = ops.GetValue("$options", "").AsString;
                    if (c.IsBsonRegularExpression)
                        return Eq(vals, new BsonRegularExpression(c.AsBsonRegularExpression.Pattern, options + c.AsBsonRegularExpression.Options));
                    return Eq(vals, new BsonRegularExpression(c.AsString, options));
                case "$options": return true;
            }
            // The server supports query operators that are missing from this switch, such as $nin,
            // $all, $size, $elemMatch, $not, $type and $mod. Here any of them throws
            // NotSupportedException instead of filtering.
            throw new NotSupportedException("The MongoDB stand-in has no query operator " + op);
        }

        public static Regex ToRegex(string pattern, string options)
        {
            string key = options + "/" + pattern;
            lock (_rx)
            {
                Regex r;
                if (_rx.TryGetValue(key, out r))
                    return r;
                RegexOptions o = RegexOptions.None;
                if (options.Contains('i')) o |= RegexOptions.IgnoreCase;
                if (options.Contains('m')) o |= RegexOptions.Multiline;
                if (options.Contains('s')) o |= RegexOptions.Singleline;
                if (options.Contains('x')) o |= RegexOptions.IgnorePatternWhitespace;
                return _rx[key] = new Regex(pattern, o);
            }
        }

        /// <summary>The server's order of BSON types: null, numbers, strings, documents, arrays, ...</summary>
        private static int Rank(BsonValue v)
        {
            switch (v.BsonType)
            {
                case BsonType.MinKey: return 0;
                case BsonType.Undefined: case BsonType.Null: return 1;
                case BsonType.Int32: case BsonType.Int64: case BsonType.Double: case BsonType.Decimal128: return 2;
                case BsonType.String: case BsonType.Symbol: return 3;
                case BsonType.Document: return 4;
                case BsonType.Array: return 5;
                case BsonType.Binary: return 6;
                case BsonType.ObjectId: return 7;
                case BsonType.Boolean: return 8;
                case BsonType.DateTime: return 9;
                case BsonType.Timestamp: return 10;
                case BsonType.RegularExpression: return 11;
                case BsonType.MaxKey: return 13;
                default: return 12;
            }
        }

        /// <summary>Orders by type, then numbers as numbers, strings ordinally, dates as dates.</summary>
        public static int Compare(BsonValue a, BsonValue b)
        {
            int ra = Rank(a), rb = Rank(b), c;
            if (ra != rb)
                return ra.CompareTo(rb);
            switch (ra)
            {
                case 2:
                    if ((a.IsInt32 || a.IsInt64) && (b.IsInt32 || b.IsInt64))
                        return a.ToInt64().CompareTo(b.ToInt64());
                    return a.ToDouble().CompareTo(b.ToDouble());
                case 3: return string.CompareOrdinal(a.IsString ? a.AsString : a.ToString(), b.IsString ? b.AsString : b.ToString());
                case 4:
                    BsonDocument da = a.AsBsonDocument, db = b.AsBsonDocument;
                    for (int i = 0; i < Math.Min(da.ElementCount, db.ElementCount); i++)
                        if ((c = string.CompareOrdinal(da.GetElement(i).Name, db.GetElement(i).Name)) != 0 || (c = Compare(da[i], db[i])) != 0)
                            return c;
                    return da.ElementCount.CompareTo(db.ElementCount);
                case 5:
                    BsonArray aa = a.AsBsonArray, ab = b.AsBsonArray;
                    for (int i = 0; i < Math.Min(aa.Count, ab.Count); i++)
                        if ((c = Compare(aa[i], ab[i])) != 0)
                            return c;
                    return aa.Count.CompareTo(ab.Count);
                // Binary values are ordered by their base64 text here. The server orders them
                // first by length, then by subtype, then byte by byte.
                case 6: return Convert.ToBase64String(a.AsByteArray).CompareTo(Convert.ToBase64String(b.AsByteArray));
                case 7: return a.AsObjectId.CompareTo(b.AsObjectId);
                case 8: return a.AsBoolean.CompareTo(b.AsBoolean);
                case 9: return a.AsBsonDateTime.MillisecondsSinceEpoch.CompareTo(b.AsBsonDateTime.MillisecondsSinceEpoch);
                case 10: return a.AsBsonTimestamp.Value.CompareTo(b.AsBsonTimestamp.Value);
                case 11: return string.CompareOrdinal(a.ToString(), b.ToString());
            }
            return 0;
        }

        /// <summary>The documents ordered by the keys of sort (1 ascending, -1 descending), a missing value first.</summary>
        public static List<BsonDocument> Sort(List<BsonDocument> docs, BsonDocument sort)
        {
            if (sort == null || sort.ElementCount == 0)
                return docs;
            string[][] keys = sort.Names.Select(n => n.Split('.')).ToArray();
            int[] dir = sort.Values.Select(v => v.ToDouble() < 0 ? -1 : 1).ToArray();
            Comparison<BsonValue[]> cmp = (x, y) =>
            {
                for (int i = 0; i < keys.Length; i++)
                {
                    int c = Compare(x[i], y[i]) * dir[i];
                    if (c != 0)
                        return c;
                }
                return 0;
            };
            return docs.Select(d => new { d, k = keys.Select(p => SortValue(d, p)).ToArray() })
                .OrderBy(x => x.k, Comparer<BsonValue[]>.Create(cmp)).Select(x => x.d).ToList();
        }

        private static BsonValue SortValue(BsonDocument d, string[] path)
        {
            List<BsonValue> vals = new List<BsonValue>();
            Collect(d, path, 0, vals);
            // When the field holds an array, the sort key here is the whole array, compared as an
            // array through Compare. The server instead uses the array's smallest element for an
            // ascending sort and its largest for a descending one.
            return vals.Count > 0 ? vals[0] : BsonNull.Value;
        }

        /// <summary>The document with the fields of update's $set set (top-level names: the only update its callers make).</summary>
        public static BsonDocument Apply(BsonDocument d, BsonDocument update)
        {
            d = (BsonDocument)d.DeepClone();
            // Only $set is applied here, while the server also applies other operators such as
            // $inc or $push. Those operators are ignored, and an update without $set fails at this
            // lookup. A dotted name under $set becomes a top-level field whose name contains dots,
            // whereas the server sets the nested field.
            foreach (BsonElement e in update["$set"].AsBsonDocument)
                d[e.Name] = e.Value.DeepClone();
            return d;
        }
    }
}
