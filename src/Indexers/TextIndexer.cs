using System;
using System.Windows.Forms;
using MongoDB.Bson;
using MongoDB.Driver;

namespace minermoleGUIcs.Indexers
{
    /// <summary>
    /// Indexes the keywords of text files. Placeholder: the [indexers] issue gives it its
    /// behaviour.
    /// </summary>
    class TextIndexer : Indexer_I
    {
        public void Indexer(MongoCollection<BsonDocument> key, MongoCollection<BsonDocument> what, string options, string path) { throw new NotImplementedException(); }
        public void SetNotify(NotifyIcon not) { throw new NotImplementedException(); }
        public void Stop() { throw new NotImplementedException(); }
        public int GetPosition() { throw new NotImplementedException(); }
        public bool GetStatus() { throw new NotImplementedException(); }
        public string GetMessage() { throw new NotImplementedException(); }
    }
}
