// Stand-in for the MongoDB C# driver 1.x (MongoDB.Driver) and the MongoDB server, which no
// registry here serves: the query, sort and update documents and the interfaces that the
// collection methods take (matched and applied by Store.cs).
using MongoDB.Bson;

namespace MongoDB.Driver
{
    public interface IMongoQuery { }

    public interface IMongoSortBy { }

    public interface IMongoUpdate { }

    public class QueryDocument : BsonDocument, IMongoQuery
    {
        public QueryDocument() { }
        public QueryDocument(string name, BsonValue value) : base(name, value) { }
        public QueryDocument(BsonDocument document) : base(document) { }
    }

    public class SortByDocument : BsonDocument, IMongoSortBy
    {
        public SortByDocument() { }
        public SortByDocument(string name, BsonValue value) : base(name, value) { }
        public SortByDocument(BsonDocument document) : base(document) { }
    }

    public class UpdateDocument : BsonDocument, IMongoUpdate
    {
        public UpdateDocument() { }
    }
}

namespace MongoDB.Driver.Builders
{
    /// <summary>A query made by the Query builder.</summary>
    public class QueryComplete : QueryDocument
    {
        public QueryComplete(string name, BsonValue value) : base(name, value) { }
    }

    public static class Query
    {
        public static QueryComplete EQ(string name, BsonValue value)
        {
            return new QueryComplete(name, value);
        }
    }
}
