using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using MongoDB.Bson;
using MongoDB.Driver;

namespace minermoleGUIcs
{
    /// <summary>
    /// The business layer: the database connection and every operation on the index.
    /// Placeholder: the [BL] issue gives it its behaviour.
    /// </summary>
    class minermoleBL : IDisposable
    {
        public MongoCollection<BsonDocument> keys;
        public MongoCollection<BsonDocument> things;
        public UndoBuffer undo = new UndoBuffer();

        public int DefaultDepth { get; set; }
        public QueryDocument LastQuery { get; set; }
        public SortByDocument LastSort { get; set; }
        public int Limit { get; set; }
        public int LastPage { get; set; }
        public object LastTag { get; set; }
        public long Count { get; private set; }
        public bool Connected { get; private set; }
        public bool SelfDB { get; private set; }

        public minermoleBL(string exePath) { throw new NotImplementedException(); }
        public static void WriteLog(string source, string msg) { throw new NotImplementedException(); }
        public bool Connect() { throw new NotImplementedException(); }
        public void Dispose() { throw new NotImplementedException(); }

        public ArrayList DBFind(QueryDocument q, SortByDocument s, int skip) { throw new NotImplementedException(); }
        public FileInfo[] DBFind4ShellCtx(QueryDocument q) { throw new NotImplementedException(); }
        public ArrayList MapReduce(string map, string reduce, QueryDocument q) { throw new NotImplementedException(); }
        public ArrayList DistinctMapReduce(string key, QueryDocument q, bool b, QueryDocument filter) { throw new NotImplementedException(); }
        public ArrayList GetKeys() { throw new NotImplementedException(); }
        public bool DBEmpty() { throw new NotImplementedException(); }

        public void DeleteThings() { throw new NotImplementedException(); }
        public long DeleteByQueryIdx(QueryDocument q) { throw new NotImplementedException(); }
        public void DeleteByQuery(QueryDocument q) { throw new NotImplementedException(); }
        public bool RemoveFile(BsonDocument doc) { throw new NotImplementedException(); }
        public bool RemoveDB(BsonDocument doc) { throw new NotImplementedException(); }

        public void SetLabel(BsonDocument doc, string label) { throw new NotImplementedException(); }
        public void SetLabel4Q(string label, QueryDocument q) { throw new NotImplementedException(); }

        public bool SavetoGrid(BsonDocument doc) { throw new NotImplementedException(); }
        public void SavetoGrid4Q(QueryDocument q) { throw new NotImplementedException(); }
        public bool SavefromGrid(BsonDocument doc, string target) { throw new NotImplementedException(); }
        public bool DeletefromGrid(BsonDocument doc) { throw new NotImplementedException(); }
        public void DeletefromGrid4Q(QueryDocument q) { throw new NotImplementedException(); }
        public bool OpenfromGrid(BsonDocument doc) { throw new NotImplementedException(); }

        public bool Rename(BsonDocument doc, string newName) { throw new NotImplementedException(); }
        public void Clone(BsonDocument doc) { throw new NotImplementedException(); }
        public void FileOp(List<string> fullnames, string destDir, bool move) { throw new NotImplementedException(); }
        public void FileOp4Q(QueryDocument q, string destDir, bool move) { throw new NotImplementedException(); }

        public void StoreHash(BsonDocument doc) { throw new NotImplementedException(); }
        public void CheckHash(BsonDocument doc) { throw new NotImplementedException(); }
        public void StoreHashFile(BsonDocument doc) { throw new NotImplementedException(); }
        public void CheckHashFile(BsonDocument doc) { throw new NotImplementedException(); }

        public void WatchFolder(string path) { throw new NotImplementedException(); }
        public bool OpenMongoShell(string exePath) { throw new NotImplementedException(); }
        public void ShowDBWindow() { throw new NotImplementedException(); }
        public void ShellExecute(string cmd) { throw new NotImplementedException(); }
        public string FormatNumber(long n) { throw new NotImplementedException(); }
    }
}
