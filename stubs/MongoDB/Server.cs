// Stand-in for the MongoDB C# driver 1.x (MongoDB.Driver) and for the MongoDB server itself,
// which can't be had here: the server, database, collection, cursor and GridFS types.
// The declarations only; the [store] issue gives them their behaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using MongoDB.Bson;

namespace MongoDB.Driver
{
    public class MongoServer
    {
        public static MongoServer Create(string connectionString) { throw new NotImplementedException(); }
        public void Connect() { throw new NotImplementedException(); }
        public void Disconnect() { throw new NotImplementedException(); }
        public MongoDatabase GetDatabase(string databaseName) { throw new NotImplementedException(); }
    }

    public class MongoDatabase
    {
        public string Name { get { throw new NotImplementedException(); } }
        public MongoCollection<BsonDocument> GetCollection(string collectionName) { throw new NotImplementedException(); }
        public MongoGridFS GridFS { get { throw new NotImplementedException(); } }
    }

    public class MongoCollection<TDefaultDocument> where TDefaultDocument : BsonDocument
    {
        public string Name { get { throw new NotImplementedException(); } }
        public MongoCursor<TDefaultDocument> Find(IMongoQuery query) { throw new NotImplementedException(); }
        public MongoCursor<TDefaultDocument> FindAll() { throw new NotImplementedException(); }
        public TDefaultDocument FindOne(IMongoQuery query) { throw new NotImplementedException(); }
        public long Count() { throw new NotImplementedException(); }
        public long Count(IMongoQuery query) { throw new NotImplementedException(); }
        public void Insert(TDefaultDocument document) { throw new NotImplementedException(); }
        public void Save(TDefaultDocument document) { throw new NotImplementedException(); }
        public void Update(IMongoQuery query, IMongoUpdate update) { throw new NotImplementedException(); }
        public void Remove(IMongoQuery query) { throw new NotImplementedException(); }
        public void RemoveAll() { throw new NotImplementedException(); }
        public MapReduceResult MapReduce(IMongoQuery query, BsonJavaScript map, BsonJavaScript reduce) { throw new NotImplementedException(); }
    }

    public class MongoCursor<TDocument> : IEnumerable<TDocument> where TDocument : BsonDocument
    {
        public MongoCursor<TDocument> SetSkip(int skip) { throw new NotImplementedException(); }
        public MongoCursor<TDocument> SetLimit(int limit) { throw new NotImplementedException(); }
        public MongoCursor<TDocument> SetSortOrder(IMongoSortBy sortBy) { throw new NotImplementedException(); }
        public long Count() { throw new NotImplementedException(); }
        public IEnumerator<TDocument> GetEnumerator() { throw new NotImplementedException(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class MapReduceResult
    {
        public IEnumerable<BsonDocument> GetResults() { throw new NotImplementedException(); }
    }

    public class MongoGridFS
    {
        public void Upload(Stream stream, string remoteFileName) { throw new NotImplementedException(); }
        public void Download(Stream stream, string remoteFileName) { throw new NotImplementedException(); }
        public bool Exists(string remoteFileName) { throw new NotImplementedException(); }
        public void Delete(string remoteFileName) { throw new NotImplementedException(); }
    }
}
