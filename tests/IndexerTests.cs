/*
 * Runs each indexer (JPEG, media, ZIP, PE, text, hasher, e-mail, network and directory) on data
 * the tests build, then checks the indexer's message and the fields it added. Indexed first runs
 * FileIndexer so that the files have entries in "things", which the indexers then extend. Run
 * drives every indexer the same way: hand it the notify icon, start it with keys, things, options
 * and path, poll GetStatus until it reports done, then return GetMessage. Tests that change
 * settings or environment variables restore them in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using minermoleGUIcs.Forms;
using minermoleGUIcs.Indexers;
using MongoDB.Bson;
using MongoDB.Driver;
using Xunit;

namespace minermoleGUIcs.Tests
{
    /// <summary>
    /// Each indexer through its own code, on entries FileIndexer first puts in "things", as the
    /// program does.
    /// </summary>
    public class IndexerTests
    {
        /// <summary>
        /// A fresh database per test instance, so counts in the messages cover only this test's
        /// entries.
        /// </summary>
        private readonly minermoleBL _bl = TestDb.Connect();
        /// <summary>
        /// Given to each indexer through SetNotify, which shows its balloon on it.
        /// </summary>
        private readonly NotifyIcon _notify = new NotifyIcon();

        private string Indexed(string dir)
        {
            FileIndexer fi = new FileIndexer();
            fi.SetColl(_bl.keys, _bl.things);
            // The second argument is true here, unlike the drive tests, and depth comes from the
            // database's default.
            fi.Index(dir, true, _bl.DefaultDepth);
            return dir;
        }

        private string Run(Indexer_I ix, string options, string path)
        {
            ix.SetNotify(_notify);
            // Indexer starts the work and returns. Completion is seen only through GetStatus.
            ix.Indexer(_bl.keys, _bl.things, options, path);
            Stopwatch sw = Stopwatch.StartNew();
            // Polls every 50 ms for at most 60 s. The assertion then fails with a message instead
            // of the test waiting forever.
            while (!ix.GetStatus() && sw.Elapsed.TotalSeconds < 60)
                Thread.Sleep(50);
            Assert.True(ix.GetStatus(), "indexer still running");
            Thread.Sleep(200); // the worker shows its balloon after reporting done
            return ix.GetMessage();
        }

        private BsonDocument Entry(string fullname)
        {
            return _bl.things.FindOne(new QueryDocument("fullname", fullname));
        }

        private static byte[] Ascii(string s)
        {
            // Appends the NUL that TIFF ASCII values carry, so "T1" becomes 3 bytes and still fits
            // inline in an entry.
            return Encoding.ASCII.GetBytes(s + "\0");
        }

        /// <summary>A TIFF IFD of (tag, type, value) entries; values over 4 bytes follow it.</summary>
        private static void Ifd(BinaryWriter w, params object[][] entries)
        {
            // The offset where over-4-byte values will start: the current position plus 2 for the
            // count, 12 per entry and 4 for the next-IFD offset. The first IFD, at position 8 with
            // four entries, gives 8 + 2 + 48 + 4 = 62, so its 20-byte string lands at offset 62.
            long data = w.BaseStream.Position + 2 + entries.Length * 12 + 4;
            MemoryStream extra = new MemoryStream();
            w.Write((ushort)entries.Length);
            foreach (object[] e in entries)
            {
                byte[] v = (byte[])e[2];
                ushort type = (ushort)(int)e[1];
                w.Write((ushort)(int)e[0]);
                w.Write(type);
                // The count is the byte length for type 2, the number of 2-byte values for type 3
                // and of 4-byte values otherwise. A single short of 64 gives count 1.
                w.Write(type == 2 ? v.Length : v.Length / (type == 3 ? 2 : 4));
                // Values of up to four bytes sit in the entry, zero-padded to four. Longer ones
                // get an offset into the extra area, which fills in entry order.
                if (v.Length <= 4)
                {
                    w.Write(v);
                    w.Write(new byte[4 - v.Length]);
                }
                else
                {
                    w.Write((int)(data + extra.Length));
                    extra.Write(v, 0, v.Length);
                }
            }
            // A zero next-IFD offset ends the chain. The collected values follow directly,
            // matching the offsets computed from data.
            w.Write(0);
            w.Write(extra.ToArray());
        }

        [Fact]
        public void JpegIndexerReadsExifTagsAndMakesAThumbnail()
        {
            string dir = TestDb.NewFolder();
            MemoryStream jm = new MemoryStream();
            // A 64 by 48 image. These are the width and height the EXIF entries and the assertions
            // below expect.
            using (Bitmap bmp = new Bitmap(64, 48))
                bmp.Save(jm, ImageFormat.Jpeg);
            byte[] jpg = jm.ToArray();
            // libgdiplus can't write EXIF, so the APP1 segment is written by hand: the EXIF IFD
            // first, then IFD0 pointing at it.
            MemoryStream tiff = new MemoryStream();
            BinaryWriter w = new BinaryWriter(tiff);
            w.Write(new byte[] { 73, 73, 42, 0 });
            // A zero placeholder for the offset of IFD0, which is known only after the first IFD
            // is written.
            w.Write(0);
            // This IFD starts at offset 8, right after the header. That is why IFD0's last entry
            // carries the value 8.
            Ifd(w, new object[] { 36867, 2, Ascii("2020:01:02 03:04:05") }, new object[] { 37385, 3, BitConverter.GetBytes((short)1) },
                new object[] { 40962, 3, BitConverter.GetBytes((short)64) }, new object[] { 40963, 3, BitConverter.GetBytes((short)48) });
            int ifd0 = (int)tiff.Position;
            Ifd(w, new object[] { 271, 2, Ascii("TestCam") }, new object[] { 272, 2, Ascii("T1") },
                new object[] { 274, 3, BitConverter.GetBytes((short)6) }, new object[] { 34665, 4, BitConverter.GetBytes(8) });
            // Seeks back to the placeholder and writes IFD0's real offset over it.
            tiff.Position = 4;
            w.Write(ifd0);
            byte[] t = tiff.ToArray();
            // The segment length counts its own two bytes and the six identifier bytes, so 8 is
            // added to the TIFF data.
            int len = 8 + t.Length;
            using (FileStream o = File.Create(Path.Combine(dir, "p.jpg")))
            {
                // The encoder's first two bytes go first, then the hand-made segment, then the
                // rest of the encoded JPEG from offset 2.
                o.Write(jpg, 0, 2);
                o.Write(new byte[] { 0xFF, 0xE1, (byte)(len >> 8), (byte)len, 69, 120, 105, 102, 0, 0 }, 0, 10);
                o.Write(t, 0, t.Length);
                // libgdiplus reads EXIF from a stream only when the file fills its first 64 KB
                // buffer, so a comment segment pads it.
                o.Write(new byte[] { 0xFF, 0xFE, 0xFF, 0xFF }, 0, 4);
                // The length field of the padding segment is 65535. It counts its own two bytes,
                // so 65533 payload bytes follow.
                o.Write(new byte[65533], 0, 65533);
                o.Write(jpg, 2, jpg.Length - 2);
            }
            Indexed(dir);

            JpegIndexer ix = new JpegIndexer();
            // One entry in the folder, one indexed. A second Run on the same instance must report
            // the same.
            Assert.Equal("From 1 indexed 1", Run(ix, null, dir));
            // A Stop of the last run does not end the next one.
            ix.Stop();
            Assert.Equal("From 1 indexed 1", Run(ix, null, dir));
            BsonDocument d = Entry(Path.Combine(dir, "p.jpg"));
            Assert.Equal("TestCam", d["EXIF"]["Make"].AsString);
            Assert.Equal("Rotate 90 CW", d["EXIF"]["Orientation"].AsString);
            Assert.Equal(64, d["EXIF"]["Width"].AsInt32);
            // Width is read from the EXIF section and height from the Image section. Both match
            // the 64 by 48 bitmap.
            Assert.Equal(48, d["Image"]["Height"].AsInt32);
            Assert.True(d["Image"]["Thumbnail"].AsString.Length > 0);
        }

        [Fact]
        public void MediaIndexerReadsAWavesProperties()
        {
            string dir = TestDb.NewFolder();
            using (BinaryWriter w = new BinaryWriter(File.Create(Path.Combine(dir, "tone.wav"))))
            {
                // 8000 samples a second at 2 bytes each is 16000 bytes a second, so 32000 bytes
                // make DurationSeconds 2.
                int rate = 8000, bytes = rate * 2 * 2; // two seconds of 16-bit mono
                // The RIFF size is 36 header bytes after this field plus the data.
                w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + bytes); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(rate); w.Write(rate * 2); w.Write((short)2); w.Write((short)16);
                w.Write(Encoding.ASCII.GetBytes("data")); w.Write(bytes);
                // bytes / 2 = 16000 samples of a 440 Hz sine at amplitude 8000.
                for (int i = 0; i < bytes / 2; i++)
                    w.Write((short)(Math.Sin(i * 2 * Math.PI * 440 / rate) * 8000));
            }
            Indexed(dir);

            Assert.Equal("From 1 indexed 1", Run(new MediaIndexer(), null, dir));
            BsonDocument m = Entry(Path.Combine(dir, "tone.wav"))["Media"].AsBsonDocument;
            // A file without title and album tags is indexed too.
            Assert.Equal("", (string)m["Title"]);
            Assert.Equal(8000, m["AudioSampleRate"].AsInt32);
            Assert.Equal(1, m["AudioChannels"].AsInt32);
            Assert.Equal(2, m["DurationSeconds"].AsInt32);

            // Without a path every media entry is indexed, FLAC too.
            using (BinaryWriter w = new BinaryWriter(File.Create(Path.Combine(dir, "s.flac"))))
            {
                // STREAMINFO only: blocks 4096, 44100 Hz, stereo, 16 bits, 88200 samples.
                w.Write(Encoding.ASCII.GetBytes("fLaC")); w.Write(new byte[] { 0x80, 0, 0, 34, 0x10, 0, 0x10, 0, 0, 0, 0, 0, 0, 0 });
                w.Write(new byte[] { 0x0A, 0xC4, 0x42, 0xF0, 0, 1, 0x58, 0x88 }); w.Write(new byte[16]);
            }
            // The new file needs an entry before the media indexer can see it. The null-path run
            // then covers both entries, hence "From 2 indexed 2".
            Indexed(dir);
            Assert.Equal("From 2 indexed 2", Run(new MediaIndexer(), null, null));
            Assert.Equal(44100, Entry(Path.Combine(dir, "s.flac"))["Media"]["AudioSampleRate"].AsInt32);
        }

        [Fact]
        public void ZipIndexerAddsTheArchivesEntries()
        {
            string dir = TestDb.NewFolder();
            string zip = Path.Combine(dir, "a.zip");
            using (ZipOutputStream z = new ZipOutputStream(File.Create(zip)))
            {
                // "sub/" is a directory entry and gets no data. The files hold their own names as
                // content, so inner.txt is 13 bytes, the length of "sub/inner.txt".
                foreach (string n in new[] { "top.txt", "sub/", "sub/inner.txt" })
                {
                    z.PutNextEntry(new ZipEntry(n));
                    if (!n.EndsWith("/"))
                        z.Write(Encoding.ASCII.GetBytes(n), 0, n.Length);
                }
            }
            Indexed(dir);

            Assert.Equal("From 1 indexed 1 as 2 files and 1 folders.", Run(new ZIPIndexer(), null, dir));
            // A second run updates the entries of the first.
            Run(new ZIPIndexer(), null, dir);
            List<BsonDocument> inner = _bl.things.Find(new QueryDocument("zipped", true)).ToList();
            // Exactly three zipped entries after two runs, so the rerun updated rather than
            // duplicated them.
            Assert.Equal(new[] { "inner.txt", "sub", "top.txt" }, inner.Select(d => (string)d["name"]).OrderBy(n => n));
            BsonDocument f = inner.Single(d => (string)d["name"] == "inner.txt");
            Assert.Equal("sub", (string)f["parent"]);
            // Inner entries are addressed as the archive path plus their backslash-joined path
            // inside it, while parent holds only the last folder's name.
            Assert.Equal(zip + "\\sub\\inner.txt", (string)f["fullname"]);
            Assert.Equal(zip + "\\sub", (string)f["fullpath"]);
            Assert.Equal(13L, f["size"].ToInt64());
        }

        [Fact]
        public void PEIndexerReadsImportsSubsystemAndSections()
        {
            string dir = TestDb.NewFolder();
            // The test assembly's own program file serves as a real executable. Its only imported
            // DLL is mscoree.dll.
            File.Copy(typeof(Program).Assembly.Location, Path.Combine(dir, "mm.exe"));
            File.WriteAllText(Path.Combine(dir, "fake.dll"), "not a PE file");
            Indexed(dir);

            // Both entries are counted, but only the real executable is indexed. The text file
            // gets no PE field.
            Assert.Equal("From 2 indexed 1", Run(new PEIndexer(), null, dir));
            BsonDocument pe = Entry(Path.Combine(dir, "mm.exe"))["PE"].AsBsonDocument;
            Assert.Equal(new BsonArray { "mscoree.dll" }, pe["impdlls"]);
            Assert.Equal("Windows GUI", (string)pe["Subsystem"]);
            Assert.Contains(".text", pe["Sections"].AsBsonArray.Select(s => (string)s));
            Assert.False(Entry(Path.Combine(dir, "fake.dll")).Contains("PE"));
        }

        [Fact]
        public void TextIndexerCountsKeywordsOfPlainAndMinedDocuments()
        {
            string dir = TestDb.NewFolder();
            // Words are lower-cased and counted, giving hello 2, world 1 and again 1. The exact
            // dictionary shows that "42x" yields no keyword.
            File.WriteAllText(Path.Combine(dir, "a.txt"), "Hello world, hello again: 42x");
            File.WriteAllText(Path.Combine(dir, "b.doc"), "mined words");
            File.WriteAllText(Path.Combine(dir, "c.dat"), "hello");
            Indexed(dir);
            // The text miner prints the document's text; here cat stands for one.
            string old = ConfigEditor.ReadSetting("TextMinerApplication");
            ConfigEditor.WriteSetting("TextMinerApplication", "cat %1");
            try
            {
                // The options list types with or without the leading dot and with spaces. c.dat is
                // outside it, so two files are taken.
                Assert.Equal("From 2 indexed 2", Run(new TextIndexer(), ".txt, doc", dir));
            }
            finally
            {
                ConfigEditor.WriteSetting("TextMinerApplication", old);
            }
            BsonArray k = Entry(Path.Combine(dir, "a.txt"))["Keywords"].AsBsonArray;
            Assert.Equal(new Dictionary<string, int> { { "hello", 2 }, { "world", 1 }, { "again", 1 } },
                k.ToDictionary(x => (string)x["word"], x => x["count"].AsInt32));
            // The .doc goes through the configured miner, and its two words give two keywords.
            Assert.Equal(2, Entry(Path.Combine(dir, "b.doc"))["Keywords"].AsBsonArray.Count);
            // Keyword search, as the main window's, finds the text file only.
            Assert.Equal(new[] { "a.txt" }, _bl.things.Find(new QueryDocument("Keywords.word", "hello")).Select(d => (string)d["name"]));
            // The field name is also recorded in keys, so the keyword field is known to the
            // program.
            Assert.True(_bl.keys.FindOne(new QueryDocument("name", "Keywords.word")) != null);
        }

        [Fact]
        public void TextIndexerTakesAPdfsDocumentInformationWhenPreferencesSaySo()
        {
            string dir = TestDb.NewFolder();
            UglyToad.PdfPig.Writer.PdfDocumentBuilder pdf = new UglyToad.PdfPig.Writer.PdfDocumentBuilder();
            pdf.DocumentInformation.Title = "Quarterly report";
            pdf.DocumentInformation.Author = "Ann";
            // PDF date syntax. It is stored under "Created" as a UTC DateTime.
            pdf.DocumentInformation.CreationDate = "D:20240102030405Z";
            pdf.AddPage(UglyToad.PdfPig.Content.PageSize.A4);
            File.WriteAllBytes(Path.Combine(dir, "r.pdf"), pdf.Build());
            Indexed(dir);
            string old = ConfigEditor.ReadSetting("PdfOnlyMeta");
            ConfigEditor.WriteSetting("PdfOnlyMeta", "Yes");
            try
            {
                Assert.Equal("From 1 indexed 1", Run(new TextIndexer(), ".pdf", dir));
            }
            finally
            {
                ConfigEditor.WriteSetting("PdfOnlyMeta", old);
            }
            BsonDocument d = Entry(Path.Combine(dir, "r.pdf"));
            Assert.Equal(new BsonDocument { { "Title", "Quarterly report" }, { "Author", "Ann" }, { "Created", new DateTime(2024, 1, 2, 3, 4, 5, DateTimeKind.Utc) } }, d["PDF"]);
            // With PdfOnlyMeta set, the PDF's document information replaces keyword counting.
            Assert.False(d.Contains("Keywords"));
            Assert.True(_bl.keys.FindOne(new QueryDocument("name", "PDF.Title")) != null);
        }

        [Fact]
        public void HasherFindsTheFileChangedAfterCalculating()
        {
            string dir = TestDb.NewFolder();
            File.WriteAllText(Path.Combine(dir, "a.txt"), "one");
            File.WriteAllText(Path.Combine(dir, "b.txt"), "two");
            Indexed(dir);
            // A sibling folder whose name begins with the folder's is not the folder's.
            Directory.CreateDirectory(dir + "x");
            File.WriteAllText(Path.Combine(dir + "x", "c.txt"), "three");
            Indexed(dir + "x");

            Assert.Equal("From 2 hashed 2", Run(new Hasher(), "Calculate", dir));
            Assert.True(Entry(Path.Combine(dir, "a.txt")).Contains("Hash"));
            File.WriteAllText(Path.Combine(dir, "b.txt"), "changed");
            // "Check" recomputes the hashes and counts entries whose hash no longer matches. Only
            // b.txt was rewritten.
            Assert.Equal("From 2 modified 1", Run(new Hasher(), "Check", dir));
        }

        [Fact]
        public void EMailIndexerIndexesTheFoldersPickedFromTheStore()
        {
            string root = TestDb.NewFolder();
            string inbox = Path.Combine(root, "Mail", "Inbox");
            Directory.CreateDirectory(inbox);
            Directory.CreateDirectory(Path.Combine(root, "Mail", "Sent"));
            File.WriteAllText(Path.Combine(inbox, "1.eml"),
                "From: \"Ann Lee\" <ann@example.org>\r\nTo: Bob <bob@example.org>\r\nSubject: Budget meeting\r\n" +
                "Date: Tue, 3 Mar 2020 10:00:00 +0000\r\nX-Unread: yes\r\n\r\nThe budget meeting moves to Friday.\r\n");
            // The e-mail code reads its store from this folder while the variable is set. It is
            // cleared afterwards.
            Environment.SetEnvironmentVariable("OUTLOOK_STANDIN_ROOT", root);
            try
            {
                // The window's folder picker, with the inbox checked, gives the folders to index.
                List<string> folders;
                using (EmailFolders picker = new EmailFolders(null))
                {
                    // The picker's one TreeView has a single store node whose children are the
                    // mail folders.
                    TreeNode store = picker.Controls.OfType<TreeView>().Single().Nodes.Cast<TreeNode>().Single();
                    Assert.Equal(new[] { "Inbox", "Sent" }, store.Nodes.Cast<TreeNode>().Select(n => n.Text));
                    store.Nodes[0].Checked = true;
                    // Folders gives the checked folders as paths relative to the store root.
                    folders = picker.Folders;
                }
                Assert.Equal(new[] { "Mail\\Inbox" }, folders);
                EMailIndexer ix = new EMailIndexer();
                ix.SetFolders = folders;
                Assert.Equal("Indexed 1 folders and 1 emails.", Run(ix, null, null));
                // The path "query" indexes the folders as well.
                ix = new EMailIndexer();
                ix.SetFolders = folders;
                // A path of "query" still indexes the set folders, with the same message.
                Assert.Equal("Indexed 1 folders and 1 emails.", Run(ix, null, "query"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("OUTLOOK_STANDIN_ROOT", null);
            }
            // emailid is the relative path with forward slashes, while fullpath uses backslashes
            // and starts with two.
            BsonDocument a = _bl.things.FindOne(new QueryDocument("emailid", "Mail/Inbox/1.eml"));
            Assert.Equal("Ann Lee", (string)a["from"]);
            Assert.Equal("ann@example.org", (string)a["fromaddr"]);
            Assert.Equal("Bob", (string)a["to"]);
            Assert.True((bool)a["unread"]);
            Assert.Equal("\\\\Mail\\Inbox", (string)a["fullpath"]);
            // The header's time with offset +0000 is compared in UTC.
            Assert.Equal(new DateTime(2020, 3, 3, 10, 0, 0, DateTimeKind.Utc), a["sent"].ToUniversalTime());
            // Keywords come from the subject and the body.
            Assert.Equal(new[] { "budget", "friday", "meeting", "moves", "the", "to" },
                a["Keywords"].AsBsonArray.Select(x => (string)x["word"]).OrderBy(w => w));
        }

        /// <summary>The stand-ins of ping.exe and net.exe, from stubs/bin, when not on the PATH.</summary>
        private static void StandInsOnPath()
        {
            // If any PATH folder already has ping.exe, nothing changes. Otherwise the search walks
            // up from the test's base folder and puts the first stubs/bin found in front of PATH.
            // The change lasts for the rest of the process.
            string path = Environment.GetEnvironmentVariable("PATH") ?? "";
            if (path.Split(Path.PathSeparator).Any(p => File.Exists(Path.Combine(p, "ping.exe"))))
                return;
            for (DirectoryInfo d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
                if (File.Exists(Path.Combine(d.FullName, "stubs", "bin", "ping.exe")))
                {
                    Environment.SetEnvironmentVariable("PATH", Path.Combine(d.FullName, "stubs", "bin") + Path.PathSeparator + path);
                    return;
                }
        }

        [Fact]
        public void NetIndexerRecordsTheHostsOfTheRangeAndTheirShares()
        {
            StandInsOnPath();
            string docs = Path.Combine(TestDb.NewFolder(), "docs");
            Directory.CreateDirectory(docs);
            // Names the folder the share listing reports, so each host shows one share named
            // "docs".
            Environment.SetEnvironmentVariable("NET_STANDIN_SHARES", docs);
            try
            {
                // The options give a first-last address range. Two addresses give two hosts.
                Assert.Equal("Indexed 2", Run(new NetIndexer(), "127.0.0.1-127.0.0.2", null));
            }
            finally
            {
                Environment.SetEnvironmentVariable("NET_STANDIN_SHARES", null);
            }
            List<BsonDocument> hosts = _bl.things.Find(new QueryDocument("objtype", "computer")).ToList();
            Assert.Equal(new[] { "127.0.0.1", "127.0.0.2" }, hosts.Select(h => (string)h["ip"]).OrderBy(i => i));
            Assert.All(hosts, h =>
            {
                Assert.Equal(1, h["count"].AsInt32);
                // A share's fullname is the UNC path \\host\share, and its parent is the host
                // name.
                BsonDocument share = Entry("\\\\" + (string)h["name"] + "\\docs");
                Assert.Equal("folder", (string)share["objtype"]);
                Assert.Equal((string)h["name"], (string)share["parent"]);
            });
        }

        [Fact]
        public void DSindexerStoresTheDirectorysUser()
        {
            // The private slapd of stubs/ldap/ (.ci/run starts it) must answer.
            // One user: under Mono, closing one search result's entry ends the search.
            Assert.Equal("Indexed 1", Run(new DSindexer(), "(mail=bob.smith@example.org)", null));
            // The LDAP filter selects one entry by mail. Its directory attributes are stored under
            // lower-case field names.
            BsonDocument u = _bl.things.FindOne(new QueryDocument("objtype", "user"));
            Assert.Equal("Bob Smith", (string)u["name"]);
            Assert.Equal("bob.smith@example.org", (string)u["mail"]);
            Assert.Equal("Bob", (string)u["givenname"]);
            Assert.Equal("+1 555 0102", (string)u["telephonenumber"]);
            Assert.Equal("Example Org", (string)u["company"]);
            Assert.Equal("Engineering", (string)u["ou"]);
        }
    }
}
