using MongoDB.Bson;

namespace minermoleVW
{
    /// <summary>
    /// How a result document was made: a plain find, a map/reduce result, a distinct group, or
    /// any other.
    /// </summary>
    public enum MMobjType
    {
        Find,
        MapReduce,
        Distinct,
        Any
    }

    /// <summary>
    /// One result document with the kind of query that gave it.
    /// </summary>
    public class MMobj
    {
        private BsonDocument _data;
        private MMobjType _type;

        public BsonDocument Data
        {
            get { return _data; }
        }

        public MMobjType Type
        {
            get { return _type; }
        }

        public MMobj(BsonDocument data, MMobjType type)
        {
            _data = data;
            _type = type;
        }
    }
}
