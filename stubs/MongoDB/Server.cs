// Stand-in for the MongoDB C# driver 1.x (MongoDB.Driver) and for the MongoDB server itself,
// which can't be had here: the server, database, collection, cursor and GridFS types, doing in
// this process what the server would do. Each server address and database has its own folder
// under a root: the environment variable MONGO_STANDIN_DATA, else
// <ApplicationData>/MinerMole/mongodb, e.g. root/localhost_27017/minermole/. A collection is the
// journal file <name>.journal there (see Store.cs), GridFS files are in its "fs" subfolder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using MongoDB.Bson;

namespace MongoDB.Driver
{
    public class MongoServer
    {
        private static readonly Regex _address = new Regex(@"^mongodb://([A-Za-z0-9._-]+|\[[0-9A-Fa-f:.]+\])(?::([0-9]{1,5}))?/?$");
        private readonly string _connectionString;
        private readonly string _root;
        private readonly Dictionary<string, Store> _stores = new Dictionary<string, Store>();

        private MongoServer(string connectionString, string root)
        {
            _connectionString = connectionString;
            _root = root;
        }

        public static MongoServer Create(string connectionString)
        {
            string root = Environment.GetEnvironmentVariable("MONGO_STANDIN_DATA");
            if (string.IsNullOrEmpty(root))
                root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "MinerMole", "mongodb");
            return new MongoServer(connectionString, root);
        }

        /// <summary>Checks the address and opens (creates) the server's data folder.</summary>
        public void Connect()
        {
            Folder();
        }

        private string Folder()
        {
            Match m = _address.Match(_connectionString ?? "");
            int port = m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : 27017;
            if (!m.Success || port == 0 || port > 65535)
                throw new ArgumentException("Not a MongoDB server address: " + _connectionString);
            string host = m.Groups[1].Value.Trim('[', ']').Replace(':', '-').ToLowerInvariant();
            return Directory.CreateDirectory(Path.Combine(_root, host + "_" + port)).FullName;
        }

        /// <summary>Closes the collections this server opened; they open again when used.</summary>
        public void Disconnect()
        {
            lock (_stores)
            {
                foreach (Store s in _stores.Values)
                    s.Release();
                _stores.Clear();
            }
        }

        public MongoDatabase GetDatabase(string databaseName)
        {
            return new MongoDatabase(this, Directory.CreateDirectory(Path.Combine(Folder(), databaseName)).FullName);
        }

        internal Store Store(string file)
        {
            lock (_stores)
            {
                Store s;
                if (!_stores.TryGetValue(file, out s))
                    _stores[file] = s = MongoDB.Driver.Store.Acquire(file);
                return s;
            }
        }
    }

    public class MongoDatabase
    {
        private readonly MongoServer _server;
        private readonly string _folder;

        internal MongoDatabase(MongoServer server, string folder)
        {
            _server = server;
            _folder = folder;
        }

        public MongoCollection<BsonDocument> GetCollection(string collectionName)
        {
            return new MongoCollection<BsonDocument>(_server, Path.Combine(_folder, collectionName + ".journal")) { Database = this };
        }

        public MongoGridFS GridFS { get { return new MongoGridFS(Path.Combine(_folder, "fs")); } }
    }

    public class MongoCollection<TDefaultDocument> where TDefaultDocument : BsonDocument
    {
        private readonly MongoServer _server;
        private readonly string _file;

        internal MongoCollection(MongoServer server, string file)
        {
            _server = server;
            _file = file;
        }

        private Store Store { get { return _server.Store(_file); } }

        public MongoDatabase Database { get; internal set; }

        public MongoCursor<TDefaultDocument> Find(IMongoQuery query)
        {
            return new MongoCursor<TDefaultDocument>(() => Store, (BsonDocument)query);
        }

        public MongoCursor<TDefaultDocument> FindAll()
        {
            return Find(null);
        }

        public TDefaultDocument FindOne(IMongoQuery query)
        {
            return Store.Match((BsonDocument)query, 1).Select(d => (TDefaultDocument)d.DeepClone()).FirstOrDefault();
        }

        public long Count()
        {
            return Count(null);
        }

        public long Count(IMongoQuery query)
        {
            return Store.Match((BsonDocument)query, 0).Count;
        }

        /// <summary>Stores the document, giving it a new ObjectId _id where it has none.</summary>
        public void Insert(TDefaultDocument document)
        {
            if (!document.Contains("_id"))
                document.InsertAt(0, new BsonElement("_id", ObjectId.GenerateNewId()));
            Store.Save(document, false);
        }

        /// <summary>Replaces the document with the same _id, or inserts it.</summary>
        public void Save(TDefaultDocument document)
        {
            if (document.Contains("_id"))
                Store.Save(document, true);
            else
                Insert(document);
        }

        /// <summary>Changes the first matching document by its $set.</summary>
        public void Update(IMongoQuery query, IMongoUpdate update)
        {
            Store.Update((BsonDocument)query, (BsonDocument)update);
        }

        public void Remove(IMongoQuery query)
        {
            Store.Remove((BsonDocument)query);
        }

        public void RemoveAll()
        {
            Store.Clear();
        }

        /// <summary>Runs the JavaScript map and reduce over the matching documents (see MapReduce.cs).</summary>
        public MapReduceResult MapReduce(IMongoQuery query, BsonJavaScript map, BsonJavaScript reduce)
        {
            return new MapReduceResult(JsMapReduce.Run(Store.Match((BsonDocument)query, 0), map.Code, reduce.Code));
        }
    }

    /// <summary>A query run when enumerated, over the documents stored at that moment.</summary>
    public class MongoCursor<TDocument> : IEnumerable<TDocument> where TDocument : BsonDocument
    {
        private readonly Func<Store> _store;
        private readonly BsonDocument _query;
        private BsonDocument _sort;
        private int _skip;
        private int _limit;

        internal MongoCursor(Func<Store> store, BsonDocument query)
        {
            _store = store;
            _query = query;
        }

        public MongoCursor<TDocument> SetSkip(int skip) { _skip = skip; return this; }

        /// <summary>0 means no limit.</summary>
        public MongoCursor<TDocument> SetLimit(int limit) { _limit = limit; return this; }

        public MongoCursor<TDocument> SetSortOrder(IMongoSortBy sortBy) { _sort = (BsonDocument)sortBy; return this; }

        /// <summary>The number of matching documents, whatever skip and limit.</summary>
        public long Count()
        {
            return _store().Match(_query, 0).Count;
        }

        public IEnumerator<TDocument> GetEnumerator()
        {
            bool sorted = _sort != null && _sort.ElementCount > 0;
            List<BsonDocument> docs = _store().Match(_query, sorted || _limit == 0 ? 0 : _skip + _limit);
            IEnumerable<BsonDocument> r = BsonQuery.Sort(docs, _sort).Skip(_skip);
            if (_limit > 0)
                r = r.Take(_limit);
            foreach (BsonDocument d in r)
                yield return (TDocument)d.DeepClone();
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class MapReduceResult
    {
        private readonly List<BsonDocument> _results;

        internal MapReduceResult(List<BsonDocument> results)
        {
            _results = results;
        }

        /// <summary>The documents {_id: key, value: reduced value}, ordered by _id.</summary>
        public IEnumerable<BsonDocument> GetResults() { return _results; }
    }

    /// <summary>Files stored under a name, each in a file of the database's "fs" folder named by a hash of that name.</summary>
    public class MongoGridFS
    {
        private readonly string _folder;

        internal MongoGridFS(string folder)
        {
            _folder = folder;
        }

        private string FileOf(string remoteFileName)
        {
            using (SHA256 sha = SHA256.Create())
                return Path.Combine(_folder, BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(remoteFileName))).Replace("-", "").ToLowerInvariant());
        }

        /// <summary>Stores the rest of the stream under the name, replacing what was stored.</summary>
        public void Upload(Stream stream, string remoteFileName)
        {
            Directory.CreateDirectory(_folder);
            using (FileStream f = File.Create(FileOf(remoteFileName)))
                stream.CopyTo(f);
        }

        public void Download(Stream stream, string remoteFileName)
        {
            using (FileStream f = File.OpenRead(FileOf(remoteFileName)))
                f.CopyTo(stream);
        }

        public bool Exists(string remoteFileName)
        {
            return File.Exists(FileOf(remoteFileName));
        }

        public void Delete(string remoteFileName)
        {
            File.Delete(FileOf(remoteFileName));
        }
    }
}
