/*
 * Serves documents of the MongoDB collection Program._bl.things as a Windows drive through Dokan.
 * Mount picks the mode and drive letter, then starts a background thread. That thread builds the
 * Dokan instance and blocks until the drive closes, while the Mounted and Unmounted callbacks set
 * the flag that the Mounted property reads. For each path Dokan opens, CreateFile resolves it with
 * Find, which walks down from the root with one Children query per path part, and stores the
 * resulting Entry in info.Context for ReadFile, GetFileInformation, FindFiles and CloseFile. A
 * file's stream is opened on its first read and released at Cleanup or CloseFile; requests to
 * write, create, delete or change anything are refused.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.AccessControl;
using System.Text.RegularExpressions;
using System.Threading;
using DokanNet;
using DokanNet.Logging;
using MongoDB.Bson;
using MongoDB.Driver;
using FileAccess = DokanNet.FileAccess;

namespace minermoleGUIcs
{
    /// <summary>
    /// The index served as a read-only drive through Dokan. Mount('R') serves, at the letter of
    /// the "driveletter" setting (Preferences, Filesystem), the indexed roots and, below them,
    /// each folder's entries as the database has them; Mount('Q') serves at Q: the results of the
    /// last query as one folder. A file's bytes come from the file itself, or from GridFS when the
    /// entry is InGrid.
    /// </summary>
    class minermoleFSmain : IDokanOperations
    {
        /// <summary>
        /// CreateFile refuses an existing entry when the requested access has any of these bits.
        /// ReadData | Synchronize or GenericRead share no bit with this mask and pass, while
        /// GenericRead | WriteData or GenericAll is refused.
        /// </summary>
        private const FileAccess WriteAccess = FileAccess.WriteData | FileAccess.AppendData | FileAccess.WriteAttributes
            | FileAccess.Delete | FileAccess.GenericWrite | FileAccess.GenericAll;

        /// <summary>
        /// Written by the Dokan callbacks and by the mount thread as it ends, and read from other
        /// threads through Mounted, hence volatile.
        /// </summary>
        private volatile bool _mounted;
        /// <summary>
        /// 'Q' makes the root list the last query's results and selects the query volume label; any
        /// other letter lists the indexed roots.
        /// </summary>
        private char _mode;
        /// <summary>
        /// The letter actually mounted and later unmounted; in R mode it may differ from _mode, as
        /// Mount shows.
        /// </summary>
        private char _drive;
        /// <summary>
        /// Set by the mount thread once Dokan is created; UnMount needs it to remove the mount
        /// point and skips that step while it is null.
        /// </summary>
        private Dokan _dokan;
        private Thread _thread;

        /// <summary>An open file or folder: its entry (null for the drive's root) and, once read, its bytes.</summary>
        private class Entry
        {
            /// <summary>
            /// Null only for the drive's root, which Find returns for a path with no parts.
            /// </summary>
            public BsonDocument Doc;
            /// <summary>
            /// Decides whether ReadFile refuses and whether FindFiles lists; the root is always a
            /// folder.
            /// </summary>
            public bool Dir;
            /// <summary>
            /// Opened by the first ReadFile on this handle and kept for later reads; disposed and
            /// reset to null by Cleanup or CloseFile, always under a lock on the Entry.
            /// </summary>
            public Stream Data;
        }

        /// <summary>
        /// True from Dokan's Mounted callback until Unmounted is called or the mount thread ends,
        /// so a failed mount leaves it false.
        /// </summary>
        public bool Mounted { get { return _mounted; } }

        /// <summary>
        /// Mounts the drive on a background thread, which Dokan keeps until the drive is unmounted;
        /// Mounted turns true once Dokan reports the drive mounted.
        /// </summary>
        public void Mount(char drive)
        {
            // Mount('r') with driveletter "m:" sets _mode 'R' and _drive 'M'; with that setting
            // missing or empty, _drive is 'R'. Mount('q') always mounts at Q:, whatever the
            // setting. Only the setting's first character is used.
            _mode = char.ToUpper(drive);
            string letter = ConfigEditor.ReadSetting("driveletter");
            _drive = _mode == 'Q' || string.IsNullOrEmpty(letter) ? _mode : char.ToUpper(letter[0]);
            // Mount returns at once; the thread, not the caller, owns the Dokan objects.
            _thread = new Thread(MountThread) { IsBackground = true, Name = "Dokan " + _drive };
            _thread.Start();
        }

        private void MountThread()
        {
            try
            {
                using (var dokan = new Dokan(new NullLogger()))
                {
                    _dokan = dokan;
                    // Both usings dispose the instance and the library once
                    // WaitForFileSystemClosed returns, which with uint.MaxValue happens only when
                    // the drive is unmounted.
                    using (var instance = new DokanInstanceBuilder(dokan)
                        .ConfigureOptions(SetOptions)
                        .Build(this))
                        instance.WaitForFileSystemClosed(uint.MaxValue);
                }
            }
            catch (Exception e)
            {
                // A failure here, such as a letter already in use, is only logged; the drive then
                // never mounts and Mounted stays false.
                minermoleBL.WriteLog("minermoleFSmain", "Mount " + _drive + ": " + e.Message);
            }
            // Reached after unmount or failure, so Mounted reads false even if Unmounted was never
            // called back.
            _mounted = false;
        }

        private void SetOptions(DokanNet.Native.DOKAN_OPTIONS o)
        {
            // Dokan takes a root path such as R:\ as the mount point.
            o.MountPoint = _drive + @":\";
            // WriteProtection asks Dokan to present the volume as write-protected, on top of the
            // AccessDenied answers the operations give.
            o.Options = DokanOptions.FixedDrive | DokanOptions.WriteProtection;
        }

        public void UnMount()
        {
            // Removing the mount point ends WaitForFileSystemClosed on the mount thread; Join then
            // blocks the caller until that thread has disposed Dokan and cleared _mounted.
            if (_dokan != null)
                _dokan.RemoveMountPoint(_drive + @":\");
            if (_thread != null)
                _thread.Join();
        }

        #region The tree

        private static string Name(BsonDocument d)
        {
            // A document without a name gives an empty string, which Children skips.
            return d.GetValue("name", "").ToString();
        }

        /// <summary>
        /// A folder's entries by name: the root's are the indexed roots (R) or the last query's
        /// results (Q), a folder's those stored with its fullname as fullpath. Names met twice get
        /// " (2)", " (3)", ... before their extension.
        /// </summary>
        private List<KeyValuePair<string, BsonDocument>> Children(BsonDocument folder)
        {
            IEnumerable<BsonDocument> docs;
            // Inside a folder, the entries are the documents whose fullpath equals the folder's
            // fullname, in whatever order the database returns them.
            if (folder != null)
                docs = Program._bl.things.Find(new QueryDocument("fullpath", folder.GetValue("fullname", "").ToString()));
            else if (_mode == 'Q')
            {
                // No query has been run yet, so the Q drive's root is empty.
                if (Program._bl.LastQuery == null)
                    return new List<KeyValuePair<string, BsonDocument>>();
                var c = Program._bl.things.Find(Program._bl.LastQuery);
                // The results keep the query's sort only when a sort with at least one field was
                // recorded.
                if (Program._bl.LastSort != null && Program._bl.LastSort.ElementCount > 0)
                    c.SetSortOrder(Program._bl.LastSort);
                docs = c;
            }
            else
                docs = Program._bl.things.Find(new QueryDocument("indexedroot", true));
            var list = new List<KeyValuePair<string, BsonDocument>>();
            // Case-insensitive, as Windows names are, so "A.txt" and "a.TXT" collide.
            var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var d in docs)
            {
                string n = Name(d);
                // A document with no name can't be addressed by path, so it is left out.
                if (n.Length == 0)
                    continue;
                // The suffix is always built from the original name, not from the last try: three
                // documents named a.txt give a.txt, a (2).txt and a (3).txt. If a document really
                // named a (2).txt came first, the second a.txt becomes a (3).txt. The first
                // document in the cursor's order keeps the plain name.
                for (int i = 2; !seen.Add(n); i++)
                    n = Path.GetFileNameWithoutExtension(Name(d)) + " (" + i + ")" + Path.GetExtension(Name(d));
                list.Add(new KeyValuePair<string, BsonDocument>(n, d));
            }
            return list;
        }

        private static bool IsDir(BsonDocument d)
        {
            // Only objtype "folder" is a folder; any other objtype, or none, makes a file.
            return d.GetValue("objtype", "").ToString() == "folder";
        }

        /// <summary>The entry at a path such as \root\folder\file.txt, null when there is none.</summary>
        private Entry Find(string fileName)
        {
            // Starts at the root entry, so an empty path or \ returns the root.
            var e = new Entry { Dir = true };
            // Each part runs a fresh Children query on the entry found so far, so a path n parts
            // deep costs n queries. Duplicate names resolve through the suffixed names that
            // Children made.
            foreach (string part in fileName.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // A part below a file, as in \a.txt\b, finds nothing.
                if (!e.Dir)
                    return null;
                // The default pair has a null Value, which marks that no child matched.
                var child = new KeyValuePair<string, BsonDocument>();
                foreach (var c in Children(e.Doc))
                    if (string.Equals(c.Key, part, StringComparison.OrdinalIgnoreCase))
                    {
                        child = c;
                        break;
                    }
                if (child.Value == null)
                    return null;
                e = new Entry { Doc = child.Value, Dir = IsDir(child.Value) };
            }
            return e;
        }

        private static DateTime? Time(BsonDocument d, string name)
        {
            // The indexers store local wall-clock time as if it were UTC.
            var t = d.GetValue("timesfull", new BsonDocument()).AsBsonDocument.GetValue(name, BsonNull.Value);
            // The stored value is read as UTC only to get its raw reading, then relabelled Local
            // without shifting, so a stored 09:30 shows as 09:30 local. A missing timesfull field
            // or a non-date value gives null, which leaves that time unset.
            return t.IsValidDateTime ? DateTime.SpecifyKind(t.ToUniversalTime(), DateTimeKind.Local) : null;
        }

        private static FileInformation Info(string name, Entry e)
        {
            // Files are marked ReadOnly; folders carry only Directory.
            var fi = new FileInformation { FileName = name, Attributes = e.Dir ? FileAttributes.Directory : FileAttributes.ReadOnly };
            // The root has no document, so it gets length 0 and no times.
            if (e.Doc != null)
            {
                // Folders always report 0, and a file without a size field reports 0.
                fi.Length = e.Dir ? 0 : e.Doc.GetValue("size", 0).ToInt64();
                fi.CreationTime = Time(e.Doc, "ctime");
                fi.LastAccessTime = Time(e.Doc, "atime");
                fi.LastWriteTime = Time(e.Doc, "mtime");
            }
            return fi;
        }

        /// <summary>The bytes of a file entry: from GridFS when it is InGrid, else from the file.</summary>
        private static Stream Open(BsonDocument d)
        {
            // The fullname serves both as the GridFS file name and as the path on disk.
            string fn = d.GetValue("fullname", "").ToString();
            if (d.GetValue("InGrid", false).ToBoolean())
            {
                // The whole file is downloaded into memory on the first read and occupies its full
                // size until the handle's stream is released.
                var ms = new MemoryStream();
                Program._bl.things.Database.GridFS.Download(ms, fn);
                ms.Position = 0;
                return ms;
            }
            // Opened read-only while sharing read, write and delete, so other programs may still
            // write, rename or delete the indexed file while it is open here. Exceptions propagate
            // to ReadFile's catch.
            return new FileStream(fn, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
        }

        #endregion

        #region IDokanOperations

        public NtStatus CreateFile(string fileName, FileAccess access, FileShare share, FileMode mode, FileOptions options, FileAttributes attributes, IDokanFileInfo info)
        {
            var e = Find(fileName);
            // When the path doesn't resolve, opening it reports FileNotFound and any mode that
            // would create it is refused.
            if (e == null)
                return mode == FileMode.Open || mode == FileMode.Truncate ? DokanResult.FileNotFound : DokanResult.AccessDenied;
            // For an existing entry, CreateNew reports the name collision rather than
            // AccessDenied.
            if (mode == FileMode.CreateNew)
                return DokanResult.FileExists;
            // Create, Truncate and Append would change the entry, so only Open and OpenOrCreate
            // pass, and only without write bits. Open with GenericRead passes; Open with
            // WriteData, or OpenOrCreate with GenericAll, is refused.
            if ((mode != FileMode.Open && mode != FileMode.OpenOrCreate) || (access & WriteAccess) != 0)
                return DokanResult.AccessDenied;
            // The caller asked for a folder, but the path names a file.
            if (info.IsDirectory && !e.Dir)
                return DokanResult.NotADirectory;
            // Tells Dokan the entry's real kind and keeps the Entry as the handle's context; every
            // later call on this handle reads it from info.Context instead of searching again.
            info.IsDirectory = e.Dir;
            info.Context = e;
            return DokanResult.Success;
        }

        public void Cleanup(string fileName, IDokanFileInfo info)
        {
            // Cleanup and CloseFile both release the stream; whichever runs second finds Data null
            // and does nothing.
            CloseFile(fileName, info);
        }

        public void CloseFile(string fileName, IDokanFileInfo info)
        {
            // The as-cast and the null checks let this run on a handle without an Entry or without
            // an open stream.
            var e = info.Context as Entry;
            if (e != null && e.Data != null)
                lock (e)
                {
                    // The lock waits out a ReadFile running on the same Entry, so the stream isn't
                    // disposed mid-read.
                    e.Data.Dispose();
                    e.Data = null;
                }
        }

        public NtStatus ReadFile(string fileName, byte[] buffer, out int bytesRead, long offset, IDokanFileInfo info)
        {
            bytesRead = 0;
            // The Entry comes from CreateFile; folders can't be read.
            var e = (Entry)info.Context;
            if (e.Dir)
                return DokanResult.AccessDenied;
            try
            {
                // Reads on one handle share the stream's Position, so they run one at a time.
                lock (e)
                {
                    // The first read opens the stream; if Open throws, Data stays null and the
                    // next read tries again.
                    if (e.Data == null)
                        e.Data = Open(e.Doc);
                    // Every call seeks to its own offset, since reads may come in any order. The
                    // loop fills the buffer until it is full or the stream ends: a 100-byte file
                    // read at offset 0 into a 64 KB buffer gives 100 bytes, and a read at offset
                    // 100 or beyond gives 0 bytes with Success.
                    e.Data.Position = offset;
                    int n;
                    while (bytesRead < buffer.Length && (n = e.Data.Read(buffer, bytesRead, buffer.Length - bytesRead)) > 0)
                        bytesRead += n;
                }
                return DokanResult.Success;
            }
            catch (Exception ex)
            {
                minermoleBL.WriteLog("minermoleFSmain", "Read " + fileName + ": " + ex.Message);
                // A missing disk file maps to FileNotFound; any other failure, logged above, maps
                // to AccessDenied.
                return ex is FileNotFoundException || ex is DirectoryNotFoundException ? DokanResult.FileNotFound : DokanResult.AccessDenied;
            }
        }

        public NtStatus GetFileInformation(string fileName, out FileInformation fileInfo, IDokanFileInfo info)
        {
            // Answers from the Entry found at CreateFile, without a new query; for the root,
            // Path.GetFileName gives an empty name.
            fileInfo = Info(Path.GetFileName(fileName), (Entry)info.Context);
            return DokanResult.Success;
        }

        public NtStatus FindFiles(string fileName, out IList<FileInformation> files, IDokanFileInfo info)
        {
            files = null;
            var e = (Entry)info.Context;
            if (!e.Dir)
                return DokanResult.NotADirectory;
            files = new List<FileInformation>();
            // One Children query per listing; the listed names are the same suffixed names that
            // Find matches, so each listed entry can be opened by its name.
            foreach (var c in Children(e.Doc))
                files.Add(Info(c.Key, new Entry { Doc = c.Value, Dir = IsDir(c.Value) }));
            return DokanResult.Success;
        }

        public NtStatus FindFilesWithPattern(string fileName, string searchPattern, out IList<FileInformation> files, IDokanFileInfo info)
        {
            // Dokan then calls FindFiles and matches the pattern itself.
            files = null;
            return DokanResult.NotImplemented;
        }

        public NtStatus FindStreams(string fileName, out IList<FileInformation> streams, IDokanFileInfo info)
        {
            // There are no alternate streams; the out list is set empty rather than left null.
            streams = new FileInformation[0];
            return DokanResult.NotImplemented;
        }

        public NtStatus GetDiskFreeSpace(out long freeBytesAvailable, out long totalNumberOfBytes, out long totalNumberOfFreeBytes, IDokanFileInfo info)
        {
            // With no free space, the drive reports as full.
            freeBytesAvailable = totalNumberOfFreeBytes = 0;
            totalNumberOfBytes = 0;
            // The total is the sum of the size fields of the root's entries only (the indexed
            // roots or the query results), read afresh on each call. Roots of size 1000 and 500
            // give 1500; an entry without a size adds 0, and an empty root gives 0.
            foreach (var c in Children(null))
                totalNumberOfBytes += c.Value.GetValue("size", 0).ToInt64();
            return DokanResult.Success;
        }

        public NtStatus GetVolumeInformation(out string volumeLabel, out FileSystemFeatures features, out string fileSystemName, out uint maximumComponentLength, IDokanFileInfo info)
        {
            volumeLabel = _mode == 'Q' ? "Miner Mole query" : "Miner Mole";
            // There is no CaseSensitiveSearch flag, which matches Find's case-insensitive lookup;
            // ReadOnlyVolume tells Windows the volume takes no writes.
            features = FileSystemFeatures.CasePreservedNames | FileSystemFeatures.UnicodeOnDisk | FileSystemFeatures.ReadOnlyVolume;
            fileSystemName = "MMFS";
            maximumComponentLength = 255;
            return DokanResult.Success;
        }

        // Explicit: the name is taken by the property Mounted.
        NtStatus IDokanOperations.Mounted(string mountPoint, IDokanFileInfo info)
        {
            // Dokan calls this once the drive is live; Mount's caller learns of it through the
            // Mounted property.
            _mounted = true;
            return DokanResult.Success;
        }

        public NtStatus Unmounted(IDokanFileInfo info)
        {
            // Cleared here as well as at the end of the mount thread.
            _mounted = false;
            return DokanResult.Success;
        }

        public NtStatus GetFileSecurity(string fileName, out FileSystemSecurity security, AccessControlSections sections, IDokanFileInfo info)
        {
            // No security descriptor is given for any path.
            security = null;
            return DokanResult.NotImplemented;
        }

        /// <summary>
        /// Nothing is buffered and no byte ranges are kept, so flushing, locking and unlocking
        /// succeed without doing anything.
        /// </summary>
        public NtStatus FlushFileBuffers(string fileName, IDokanFileInfo info) { return DokanResult.Success; }
        public NtStatus LockFile(string fileName, long offset, long length, IDokanFileInfo info) { return DokanResult.Success; }
        public NtStatus UnlockFile(string fileName, long offset, long length, IDokanFileInfo info) { return DokanResult.Success; }

        // The drive is read-only.
        public NtStatus WriteFile(string fileName, byte[] buffer, out int bytesWritten, long offset, IDokanFileInfo info) { bytesWritten = 0; return DokanResult.AccessDenied; }
        public NtStatus SetFileAttributes(string fileName, FileAttributes attributes, IDokanFileInfo info) { return DokanResult.AccessDenied; }
        public NtStatus SetFileTime(string fileName, DateTime? creationTime, DateTime? lastAccessTime, DateTime? lastWriteTime, IDokanFileInfo info) { return DokanResult.AccessDenied; }
        public NtStatus DeleteFile(string fileName, IDokanFileInfo info) { return DokanResult.AccessDenied; }
        public NtStatus DeleteDirectory(string fileName, IDokanFileInfo info) { return DokanResult.AccessDenied; }
        public NtStatus MoveFile(string oldName, string newName, bool replace, IDokanFileInfo info) { return DokanResult.AccessDenied; }
        public NtStatus SetEndOfFile(string fileName, long length, IDokanFileInfo info) { return DokanResult.AccessDenied; }
        public NtStatus SetAllocationSize(string fileName, long length, IDokanFileInfo info) { return DokanResult.AccessDenied; }
        public NtStatus SetFileSecurity(string fileName, FileSystemSecurity security, AccessControlSections sections, IDokanFileInfo info) { return DokanResult.AccessDenied; }

        #endregion
    }
}
