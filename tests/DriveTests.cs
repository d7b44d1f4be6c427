/*
 * Mounts minermoleFSmain over an index built in the constructor and checks, through Explorer, what
 * the drive lists and reads. Each test gets a fresh database from TestDb.Connect and a small tree
 * indexed by FileIndexer. Tests keep the mounted file system in the static Program._fs, which
 * Dispose unmounts and clears so the next test starts with no drive. Mount may return before the
 * drive answers, so every test polls Mounted through WaitMounted before it reads.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using DokanNet;
using minermoleGUIcs.Indexers;
using MongoDB.Driver;
using Xunit;

namespace minermoleGUIcs.Tests
{
    /// <summary>
    /// minermoleFSmain as the mount menu items use it, read through the Dokan stand-in's Explorer.
    /// </summary>
    public class DriveTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each fact, so each test connects anew and indexes its
        /// own tree.
        /// </summary>
        private readonly minermoleBL _bl = TestDb.Connect();
        // The drive letter of Preferences (the settings' "driveletter").
        private static readonly string Drive = ConfigEditor.ReadSetting("driveletter") + ":";
        /// <summary>
        /// The indexed root is always named "top"; the drive's root lists this one name.
        /// </summary>
        private readonly string _top;

        /// <summary>An indexed root "top" with a.txt and sub/b.txt, sub/a.txt.</summary>
        public DriveTests()
        {
            _top = Path.Combine(TestDb.NewFolder(), "top");
            Directory.CreateDirectory(Path.Combine(_top, "sub"));
            File.WriteAllText(Path.Combine(_top, "a.txt"), "aaa");
            File.WriteAllText(Path.Combine(_top, "sub", "b.txt"), "bbbb");
            // The sizes are 3, 4 and 6 bytes. The assertions check these lengths, and the query
            // drive's size ordering depends on them.
            File.WriteAllText(Path.Combine(_top, "sub", "a.txt"), "second");
            // The tree goes into the test's keys and things collections before any drive is
            // mounted, because the drive serves only what is indexed.
            FileIndexer fi = new FileIndexer();
            fi.SetColl(_bl.keys, _bl.things);
            fi.FirstFolder = true;
            fi.Index(_top, false, _bl.DefaultDepth);
        }

        public void Dispose()
        {
            // Unmount only when the drive is up, so a test that failed before mounting, or already
            // unmounted, still cleans up. Nulling the static keeps one test's drive from reaching
            // the next.
            if (Program._fs != null && Program._fs.Mounted)
                Program._fs.UnMount();
            Program._fs = null;
        }

        /// <summary>
        /// Checks every 20 ms for up to 5 s. It returns the final comparison, so a timeout gives
        /// false and fails the caller's Assert.True instead of hanging.
        /// </summary>
        private static bool WaitMounted(minermoleFSmain fs, bool mounted)
        {
            var sw = Stopwatch.StartNew();
            while (fs.Mounted != mounted && sw.ElapsedMilliseconds < 5000)
                Thread.Sleep(20);
            return fs.Mounted == mounted;
        }

        private static string Text(string path)
        {
            return Encoding.UTF8.GetString(Explorer.Read(path));
        }

        [Fact]
        public void DriveRServesTheIndexedTreeUntilUnmounted()
        {
            // The argument 'R' picks the indexed-tree view. The letter comes from the settings, as
            // the last test shows.
            Program._fs = new minermoleFSmain();
            Program._fs.Mount('R');
            Assert.True(WaitMounted(Program._fs, true));

            FileInformation root = Assert.Single(Explorer.List(Drive + @"\"));
            Assert.Equal("top", root.FileName);
            Assert.Equal(FileAttributes.Directory, root.Attributes & FileAttributes.Directory);
            var top = Explorer.List(Drive + @"\top").ToDictionary(f => f.FileName);
            Assert.Equal(new[] { "a.txt", "sub" }, top.Keys.OrderBy(k => k));
            Assert.Equal(3, top["a.txt"].Length);
            Assert.Equal(File.GetLastWriteTime(Path.Combine(_top, "a.txt")), top["a.txt"].LastWriteTime.Value, TimeSpan.FromSeconds(1));
            Assert.Equal(FileAttributes.Directory, top["sub"].Attributes & FileAttributes.Directory);
            // "TOP" differs in case from the indexed name, yet it resolves, so path lookup ignores
            // case.
            Assert.Equal(4, Explorer.GetInfo(Drive + @"\TOP\sub\b.txt").Length);
            Assert.Equal("bbbb", Text(Drive + @"\top\sub\b.txt"));
            // A missing file and a directory listing of a file both surface as IOException.
            Assert.Throws<IOException>(() => Explorer.Read(Drive + @"\top\none.txt"));
            Assert.Throws<IOException>(() => Explorer.List(Drive + @"\top\a.txt"));

            Program._fs.UnMount();
            Assert.False(Program._fs.Mounted);
            // Once unmounted, the letter is gone entirely, so listing gives DriveNotFoundException
            // rather than an empty root.
            Assert.Throws<DriveNotFoundException>(() => Explorer.List(Drive + @"\"));
            // The menu mounts the same object again.
            Program._fs.Mount('R');
            // Remounting the same object works, so UnMount leaves it reusable.
            Assert.True(WaitMounted(Program._fs, true));
            Assert.Equal("aaa", Text(Drive + @"\top\a.txt"));
        }

        [Fact]
        public void AFileInGridIsReadFromGridFS()
        {
            string fn = Path.Combine(_top, "a.txt");
            // The file's things entry is copied to GridFS first. After the delete, the later read
            // can only be served from that copy.
            Assert.True(_bl.SavetoGrid(_bl.things.FindOne(new QueryDocument("fullname", fn))));
            File.Delete(fn);
            Program._fs = new minermoleFSmain();
            Program._fs.Mount('R');
            Assert.True(WaitMounted(Program._fs, true));
            Assert.Equal("aaa", Text(Drive + @"\top\a.txt"));
        }

        [Fact]
        public void DriveQShowsTheLastQueryAsOneFolder()
        {
            // These are set before Mount('Q') because the query drive shows LastQuery's results in
            // LastSort's order.
            _bl.LastQuery = new QueryDocument("type", ".txt");
            _bl.LastSort = new SortByDocument("size", -1);
            Program._fs = new minermoleFSmain();
            Program._fs.Mount('Q');
            Assert.True(WaitMounted(Program._fs, true));

            // Sorted by size, descending; a name met twice gets a number.
            Assert.Equal(new[] { "a.txt", "b.txt", "a (2).txt" }, Explorer.List(@"Q:\").Select(f => f.FileName));
            // Sorted by size descending, the 6-byte sub/a.txt comes first and keeps the plain
            // name, so Q:\a.txt reads "second". The 3-byte top-level a.txt becomes "a (2).txt".
            Assert.Equal("second", Text(@"Q:\a.txt"));
            Assert.Equal("aaa", Text(@"Q:\a (2).txt"));
        }

        [Fact]
        public void TheDriveMountsAtTheLetterOfPreferences()
        {
            string saved = ConfigEditor.ReadSetting("driveletter");
            // The setting is changed before the drive is created, and the finally block restores
            // it so later tests see the original letter.
            ConfigEditor.WriteSetting("driveletter", "S");
            try
            {
                Program._fs = new minermoleFSmain();
                Program._fs.Mount('R');
                Assert.True(WaitMounted(Program._fs, true));
                // Mount('R') comes up at S:, the letter written to the settings, not at R:.
                Assert.Equal("top", Assert.Single(Explorer.List(@"S:\")).FileName);
            }
            finally
            {
                ConfigEditor.WriteSetting("driveletter", saved);
            }
        }
    }
}
