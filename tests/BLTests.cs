/*
 * Exercises minermoleBL against the database that TestDb.Connect gives. The tests cover key
 * listing, map-reduce grouping, labels, removal, renaming, moving and GridFS copies of indexed
 * files, plus the About box. Most tests first build a small tree with IndexedTree, which runs a
 * FileIndexer over it so that entries exist in things. They then look entries up by full name with
 * Entry and check both the disk and the database after each call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using minermoleGUIcs.Data;
using minermoleGUIcs.Forms;
using minermoleGUIcs.Indexers;
using minermoleVW;
using MongoDB.Bson;
using MongoDB.Driver;
using Xunit;

namespace minermoleGUIcs.Tests
{
    public class BLTests
    {
        /// <summary>
        /// Assigned per test, since xUnit creates a new instance of the class for each Fact.
        /// </summary>
        private readonly minermoleBL _bl = TestDb.Connect();

        private BsonDocument Entry(string fullname)
        {
            // Passing the path through DirectoryInfo.FullName makes it match the stored fullname.
            // FindOne returns null when no entry matches, which the removal and move tests assert
            // on.
            return _bl.things.FindOne(new QueryDocument("fullname", new DirectoryInfo(fullname).FullName));
        }

        /// <summary>
        /// A folder "top" with a.txt and sub/b.txt, indexed as the program indexes a dropped folder.
        /// </summary>
        private string IndexedTree()
        {
            // The tree has 2 files and 2 folders (top and sub), with 3 and 4 bytes of content.
            string top = Path.Combine(TestDb.NewFolder(), "top");
            Directory.CreateDirectory(Path.Combine(top, "sub"));
            File.WriteAllText(Path.Combine(top, "a.txt"), "aaa");
            File.WriteAllText(Path.Combine(top, "sub", "b.txt"), "bbbb");
            FileIndexer fi = new FileIndexer();
            // SetColl must come before Index so the indexer writes into this connection's keys and
            // things. The tests read entries right after Index returns.
            fi.SetColl(_bl.keys, _bl.things);
            fi.Index(top, true, _bl.DefaultDepth);
            return top;
        }

        [Fact]
        public void GetKeysFollowsOrderWithTheirTypes()
        {
            FileIndexer fi = new FileIndexer();
            fi.SetColl(_bl.keys, _bl.things);
            // IndexKeys fills the keys collection before GetKeys is read. Without this call there
            // would be no keys to check.
            fi.IndexKeys();
            // Checks the order (objtype first, version last) and the type or description of single
            // keys, including the dotted name timesfull.mtime.
            List<Key> keys = _bl.GetKeys().Cast<Key>().ToList();
            Assert.Equal("objtype", keys.First().Name);
            Assert.Equal("version", keys.Last().Name);
            Assert.Equal(KeyType.Int, keys.Single(k => k.Name == "size").Type);
            Assert.Equal(KeyType.Datetime, keys.Single(k => k.Name == "timesfull.mtime").Type);
            Assert.Equal(KeyType.Bool, keys.Single(k => k.Name == "InGrid").Type);
            Assert.Equal("Full file name", keys.Single(k => k.Name == "fullname").Description);
        }

        [Fact]
        public void DistinctMapReduceKeepsOnlyDuplicateHashes()
        {
            // Two documents share hash AA (size 5 each), one has BB, and two have no Hash field at
            // all.
            _bl.things.Insert(new BsonDocument { { "name", "1" }, { "Hash", "AA" }, { "size", 5 } });
            _bl.things.Insert(new BsonDocument { { "name", "2" }, { "Hash", "AA" }, { "size", 5 } });
            _bl.things.Insert(new BsonDocument { { "name", "3" }, { "Hash", "BB" }, { "size", 7 } });
            _bl.things.Insert(new BsonDocument { { "name", "4" }, { "size", 9 } });
            _bl.things.Insert(new BsonDocument { { "name", "5" }, { "size", 9 } });
            QueryDocument dupl = new QueryDocument();
            // The filter applies to the grouped output, where each group's value holds count and
            // size. $gt 1 keeps only hashes seen more than once.
            dupl["value.count"] = new BsonDocument().Add("$gt", 1);
            ArrayList r = _bl.DistinctMapReduce("Hash", new QueryDocument(), true, dupl);
            // Only AA is left, and the two documents without a Hash give no result even though
            // there are two of them.
            MMobj m = Assert.IsType<MMobj>(Assert.Single(r.ToArray()));
            Assert.Equal(MMobjType.Distinct, m.Type);
            Assert.Equal("AA", m.Data["_id"].AsString);
            Assert.Equal(2, m.Data["value"]["count"].ToInt64());
            // The sizes are summed per group: 5 + 5 = 10.
            Assert.Equal(10, m.Data["value"]["size"].ToInt64());
            // Count is expected to equal the number of groups returned by the last map-reduce.
            Assert.Equal(1, _bl.Count);
        }

        [Fact]
        public void DistinctMapReduceGroupsEachElementOfAnArray()
        {
            _bl.things.Insert(new BsonDocument { { "Media", new BsonDocument("Performers", new BsonArray { "X", "Y" }) }, { "size", 1 } });
            _bl.things.Insert(new BsonDocument { { "Media", new BsonDocument("Performers", new BsonArray { "X" }) }, { "size", 2 } });
            // Each element of the array is grouped on its own: X is in both documents and Y in
            // one, so the counts are X 2 and Y 1.
            ArrayList r = _bl.DistinctMapReduce("Media.Performers", new QueryDocument(), true, new QueryDocument());
            Dictionary<string, long> counts = r.Cast<MMobj>().ToDictionary(m => m.Data["_id"].ToString(), m => m.Data["value"]["count"].ToInt64());
            Assert.Equal(new Dictionary<string, long> { { "X", 2 }, { "Y", 1 } }, counts);
        }

        [Fact]
        public void LabelsGoOnItemsAndOnQueries()
        {
            string top = IndexedTree();
            BsonDocument a = Entry(Path.Combine(top, "a.txt"));
            // SetLabel writes a label field on the stored entry, which a fresh lookup then reads
            // back.
            _bl.SetLabel(a, "work");
            Assert.Equal("work", Entry(Path.Combine(top, "a.txt"))["label"].AsString);

            _bl.SetLabel4Q("texts", new QueryDocument("type", ".txt"));
            QueryDocument q = new QueryDocument("type", ".doc");
            // A second query saved under the name texts replaces the first instead of adding
            // another.
            _bl.SetLabel4Q("texts", q);
            // Changing q after saving must not change the stored query, which keeps .doc.
            q["type"] = ".xls";
            BsonDocument saved = Assert.Single(_bl.queries.Find(new QueryDocument("name", "texts")).ToList());
            Assert.Equal(".doc", saved["query"]["type"].AsString);
        }

        [Fact]
        public void RemoveDBKeepsTheDiskAndRemoveFileDeletesIt()
        {
            string top = IndexedTree();
            // RemoveDB on the sub folder drops its entry and the entries of its contents. b.txt
            // stays on disk, and top's other entries stay too.
            Assert.True(_bl.RemoveDB(Entry(Path.Combine(top, "sub"))));
            Assert.True(File.Exists(Path.Combine(top, "sub", "b.txt")));
            Assert.Null(Entry(Path.Combine(top, "sub", "b.txt")));
            Assert.NotNull(Entry(Path.Combine(top, "a.txt")));

            // RemoveFile on top deletes the folder from disk and leaves no entries at all.
            Assert.True(_bl.RemoveFile(Entry(top)));
            Assert.False(Directory.Exists(top));
            Assert.Equal(0, _bl.things.Count());
        }

        [Fact]
        public void RenamedFolderTakesItsEntriesAlong()
        {
            string top = IndexedTree();
            // Rename changes the folder on disk and rewrites its entry and its children's entries:
            // b.txt's fullpath and parent follow the new name.
            Assert.True(_bl.Rename(Entry(Path.Combine(top, "sub")), "renamed"));
            string sub = Path.Combine(top, "renamed");
            Assert.True(File.Exists(Path.Combine(sub, "b.txt")));
            Assert.Equal("renamed", Entry(sub)["name"].AsString);
            BsonDocument b = Entry(Path.Combine(sub, "b.txt"));
            Assert.Equal(new DirectoryInfo(sub).FullName, b["fullpath"].AsString);
            Assert.Equal("renamed", b["parent"].AsString);
            // No stored fullname may still contain sub.
            Assert.Equal(0, _bl.things.Count(new QueryDocument("fullname", new System.Text.RegularExpressions.Regex("sub"))));
            // A name already taken in the same folder (a.txt) makes Rename return false.
            Assert.False(_bl.Rename(Entry(sub), "a.txt"));
        }

        [Fact]
        public void FileOpMovesTheFileAndItsEntry()
        {
            string top = IndexedTree();
            string dest = TestDb.NewFolder();
            // The label is set before the move, so finding it at the destination shows that the
            // entry travels with the file.
            _bl.SetLabel(Entry(Path.Combine(top, "a.txt")), "keep");
            _bl.FileOp(new List<string> { Path.Combine(top, "a.txt") }, dest, true);
            Assert.True(File.Exists(Path.Combine(dest, "a.txt")));
            Assert.Null(Entry(Path.Combine(top, "a.txt")));
            Assert.Equal("keep", Entry(Path.Combine(dest, "a.txt"))["label"].AsString);
            // A second move of the now missing source throws an IOException or a subclass of it.
            Assert.ThrowsAny<IOException>(() => _bl.FileOp(new List<string> { Path.Combine(top, "a.txt") }, dest, true));
        }

        [Fact]
        public void GridFSCopyRestoresTheFile()
        {
            string top = IndexedTree();
            string fn = Path.Combine(top, "a.txt");
            // SavetoGrid stores the content in GridFS and sets InGrid on the entry.
            Assert.True(_bl.SavetoGrid(Entry(fn)));
            Assert.True(Entry(fn)["InGrid"].AsBoolean);
            File.Delete(fn);
            // With null as the second argument, the file is written back to its original path with
            // its old content.
            Assert.True(_bl.SavefromGrid(Entry(fn), null));
            Assert.Equal("aaa", File.ReadAllText(fn));
            Assert.True(_bl.DeletefromGrid(Entry(fn)));
            // Once the copy is deleted from GridFS, restoring returns false instead of throwing. A
            // folder entry can't be saved to GridFS either.
            Assert.False(_bl.SavefromGrid(Entry(fn), null));
            Assert.False(_bl.SavetoGrid(Entry(top)));
        }

        [Fact]
        public void AboutBoxHidesInsteadOfClosing()
        {
            using (About about = new About())
            {
                about.Set4About();
                // Close must hide the form without disposing it. The using block disposes it at
                // the end.
                about.Show();
                about.Close();
                Assert.False(about.IsDisposed);
                Assert.False(about.Visible);
            }
        }
    }
}
