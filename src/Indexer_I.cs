using System.Windows.Forms;
using MongoDB.Bson;
using MongoDB.Driver;

namespace minermoleGUIcs
{
    /// <summary>
    /// What every indexer offers: Indexer starts the work on a background thread, and the caller
    /// polls GetStatus and GetPosition until it is done, then reads GetMessage.
    /// </summary>
    public interface Indexer_I
    {
        void Indexer(MongoCollection<BsonDocument> key, MongoCollection<BsonDocument> what, string options, string path);
        void SetNotify(NotifyIcon not);
        void Stop();
        int GetPosition();
        bool GetStatus();
        string GetMessage();
    }
}
