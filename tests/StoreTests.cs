/*
 * Checks FileIndexer storing folders and files into the keys and things collections of the
 * "minermole" database and reading them back. Covered: the depth limit, folder sizes and parents,
 * removal of deleted items, and reruns that must not duplicate entries. The constructor starts an
 * empty data root and builds four files of 3, 5, 7 and 11 bytes across three folder levels. Tests
 * share one server connection through Coll and NewIndexer, and the first test also runs
 * Program.Main on a list file.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MongoDB.Bson;
using MongoDB.Driver;
using minermoleGUIcs.Indexers;
using Xunit;

namespace minermoleGUIcs.Tests
{
    /// <summary>The file indexer storing into and reading from collections of the MongoDB stand-in.</summary>
    public class StoreTests
    {
        private readonly string _root;
        private readonly string _sub;
        /// <summary>
        /// Created after NewDataRoot, so it serves an empty database for this test.
        /// </summary>
        private readonly MongoServer _server;

        /// <summary>root/a.txt (3 bytes), root/b.dat (5), root/sub/c.txt (7), root/sub/deep/d.txt (11).</summary>
        public StoreTests()
        {
            TestDb.NewDataRoot();
            _server = MongoServer.Create("mongodb://localhost");
            _root = TestDb.NewFolder();
            _sub = Path.Combine(_root, "sub");
            Directory.CreateDirectory(Path.Combine(_sub, "deep"));
            File.WriteAllText(Path.Combine(_root, "a.txt"), "aaa");
            File.WriteAllText(Path.Combine(_root, "b.dat"), "bbbbb");
            File.WriteAllText(Path.Combine(_sub, "c.txt"), "ccccccc");
            File.WriteAllText(Path.Combine(_sub, "deep", "d.txt"), "ddddddddddd");
        }

        private MongoCollection<BsonDocument> Coll(MongoServer server, string name)
        {
            return server.GetDatabase("minermole").GetCollection(name);
        }

        private FileIndexer NewIndexer(int depth)
        {
            FileIndexer fi = new FileIndexer();
            fi.SetColl(Coll(_server, "keys"), Coll(_server, "things"));
            // Depth limits how far below the root the tree is indexed. Passing -1 indexes the
            // whole tree.
            fi.Depth = depth;
            return fi;
        }

        private static BsonDocument One(MongoCollection<BsonDocument> things, string fullname)
        {
            return things.FindOne(new QueryDocument("fullname", fullname));
        }

        [Fact]
        public void CommandLineListIndexesTreeWithinDepthAndNextRunReadsIt()
        {
            string list = Path.Combine(TestDb.NewFolder(), "list.txt");
            // The list holds one folder per line. Here that is the root followed by blank lines.
            File.WriteAllText(list, _root + "\n\n");
            NewIndexer(2).IndexList(list, "/l");
            // The run ends as the program's does; a new server on the same data folder reads it back.
            _server.Disconnect();
            MongoCollection<BsonDocument> things = Coll(MongoServer.Create("mongodb://localhost"), "things");

            // Depth 2 takes root and sub but not deep, so d.txt is left out as well.
            Assert.Equal(2, things.Count(new QueryDocument("objtype", "folder")));
            Assert.Equal(new[] { "a.txt", "b.dat", "c.txt" },
                things.Find(new QueryDocument("objtype", "file")).Select(d => d["name"].AsString).OrderBy(n => n));
            Assert.Null(One(things, Path.Combine(_sub, "deep")));

            BsonDocument root = One(things, _root);
            Assert.Equal(Path.GetDirectoryName(_root), root["fullpath"].AsString);
            // 15 = 3 + 5 + 7. A folder's size sums only the files indexed under it, so d.txt's 11
            // bytes are missing.
            Assert.Equal(15, root["size"].ToInt64());
            Assert.True(root["indexedroot"].AsBoolean);
            BsonDocument sub = One(things, _sub);
            Assert.Equal(_root, sub["fullpath"].AsString);
            Assert.Equal(_root, sub["parent"].AsString);
            Assert.Equal(7, sub["size"].ToInt64());
            // Only the folder given to the indexer is marked as an indexed root.
            Assert.False(sub.Contains("indexedroot"));
            BsonDocument c = One(things, Path.Combine(_sub, "c.txt"));
            Assert.Equal(_sub, c["fullpath"].AsString);
            // A file's parent is the folder's name, while a folder's parent (above) is its full
            // path.
            Assert.Equal("sub", c["parent"].AsString);
            Assert.Equal(7, c["size"].ToInt64());
            Assert.Equal(".txt", c["type"].AsString);

            // The program started with the list alone indexes it too.
            TestDb.Connect();
            string one = Path.Combine(TestDb.NewFolder(), "one.txt");
            File.WriteAllText(one, _sub + "\n\n");
            using (TestDb.Answer(DialogResult.OK))
                typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new[] { one } });
            Assert.NotNull(One(Coll(MongoServer.Create("mongodb://localhost"), "things"), Path.Combine(_sub, "c.txt")));
        }

        [Fact]
        public void CheckIfExistsRemovesDeletedFilesAndFoldersWithTheirContents()
        {
            // A sibling of sub whose name begins with "sub".
            Directory.CreateDirectory(_sub + "2");
            File.WriteAllText(Path.Combine(_sub + "2", "e.txt"), "e");
            FileIndexer fi = NewIndexer(-1);
            fi.Index(_root, false, -1);
            MongoCollection<BsonDocument> things = Coll(_server, "things");
            // 9 = four folders (root, sub, deep, sub2) plus five files (a, b, c, d, e).
            Assert.Equal(9, things.Count());

            File.Delete(Path.Combine(_root, "a.txt"));
            Directory.Delete(_sub, true);
            // Removes a.txt and everything stored under sub (sub, deep, c.txt, d.txt). sub2 stays,
            // although its path begins with sub's.
            fi.CheckIfExists(_root);

            Assert.Equal(new[] { "b.dat", "e.txt", Path.GetFileName(_root), "sub2" },
                things.FindAll().Select(d => d["name"].AsString).OrderBy(n => n, StringComparer.Ordinal));
        }

        [Fact]
        public void RerunOfKeysAndOfRefreshKeepsOneEntryEach()
        {
            FileIndexer fi = NewIndexer(-1);
            MongoCollection<BsonDocument> keys = Coll(_server, "keys");
            MongoCollection<BsonDocument> things = Coll(_server, "things");
            Assert.True(fi.IndexKeys());
            long count = keys.Count();
            // A second IndexKeys adds nothing, and every key name stays unique.
            Assert.True(fi.IndexKeys());
            Assert.Equal(count, keys.Count());
            Assert.Equal(count, keys.FindAll().Select(d => d["name"].AsString).Distinct().Count());

            fi.Index(_root, true, -1);
            File.WriteAllText(Path.Combine(_sub, "c.txt"), "c");
            fi.Index(_root, true, -1);
            // 7 = three folders plus four files, so the refresh updated entries in place.
            Assert.Equal(7, things.Count());
            Assert.Equal(1, One(things, Path.Combine(_sub, "c.txt"))["size"].ToInt64());
            // 20 = 3 + 5 + 1 + 11, with c.txt's new size of 1 summed into the root.
            Assert.Equal(20, One(things, _root)["size"].ToInt64());
        }
    }
}
