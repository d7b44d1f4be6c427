// Stand-in for the DokanNet package (the .NET wrapper of the Dokan user-mode file-system library)
// and for the Dokan kernel driver under it, which can't be had here. It keeps only the names and
// members of DokanNet 2.x that minermoleFSmain uses. A mount registers the file system under its
// drive letter and calls its Mounted callback; RemoveMountPoint (or disposing the instance) calls
// Unmounted and lets WaitForFileSystemClosed return. Instead of the Windows I/O manager, the
// stand-in's own class Explorer lists a folder and reads a file of a mounted drive through the
// file system's operations, in the order Windows calls them (CreateFile, ..., Cleanup, CloseFile).
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.AccessControl;
using System.Threading;
using DokanNet.Native;

namespace DokanNet
{
    public enum NtStatus : uint
    {
        Success = 0,
        NotImplemented = 0xC0000002,
        AccessDenied = 0xC0000022,
        ObjectNameNotFound = 0xC0000034,
        ObjectNameCollision = 0xC0000035,
        NotADirectory = 0xC0000103,
    }

    public static class DokanResult
    {
        public const NtStatus Success = NtStatus.Success;
        public const NtStatus NotImplemented = NtStatus.NotImplemented;
        public const NtStatus AccessDenied = NtStatus.AccessDenied;
        public const NtStatus FileNotFound = NtStatus.ObjectNameNotFound;
        public const NtStatus FileExists = NtStatus.ObjectNameCollision;
        public const NtStatus NotADirectory = NtStatus.NotADirectory;
    }

    [Flags]
    public enum FileAccess : long
    {
        None = 0,
        ReadData = 0x1,
        WriteData = 0x2,
        AppendData = 0x4,
        ReadAttributes = 0x80,
        WriteAttributes = 0x100,
        Delete = 0x10000,
        Synchronize = 0x100000,
        GenericAll = 0x10000000,
        GenericWrite = 0x40000000,
        GenericRead = 0x80000000,
    }

    [Flags]
    public enum FileSystemFeatures : uint
    {
        None = 0,
        CasePreservedNames = 0x2,
        UnicodeOnDisk = 0x4,
        ReadOnlyVolume = 0x80000,
    }

    [Flags]
    public enum DokanOptions : uint
    {
        FixedDrive = 0,
        WriteProtection = 0x8,
    }

    public struct FileInformation
    {
        public string FileName { get; set; }
        public FileAttributes Attributes { get; set; }
        public DateTime? CreationTime { get; set; }
        public DateTime? LastAccessTime { get; set; }
        public DateTime? LastWriteTime { get; set; }
        public long Length { get; set; }
    }

    public interface IDokanFileInfo
    {
        object Context { get; set; }
        bool IsDirectory { get; set; }
    }

    public interface IDokanOperations
    {
        NtStatus CreateFile(string fileName, FileAccess access, FileShare share, FileMode mode, FileOptions options, FileAttributes attributes, IDokanFileInfo info);
        void Cleanup(string fileName, IDokanFileInfo info);
        void CloseFile(string fileName, IDokanFileInfo info);
        NtStatus ReadFile(string fileName, byte[] buffer, out int bytesRead, long offset, IDokanFileInfo info);
        NtStatus WriteFile(string fileName, byte[] buffer, out int bytesWritten, long offset, IDokanFileInfo info);
        NtStatus FlushFileBuffers(string fileName, IDokanFileInfo info);
        NtStatus GetFileInformation(string fileName, out FileInformation fileInfo, IDokanFileInfo info);
        NtStatus FindFiles(string fileName, out IList<FileInformation> files, IDokanFileInfo info);
        NtStatus FindFilesWithPattern(string fileName, string searchPattern, out IList<FileInformation> files, IDokanFileInfo info);
        NtStatus SetFileAttributes(string fileName, FileAttributes attributes, IDokanFileInfo info);
        NtStatus SetFileTime(string fileName, DateTime? creationTime, DateTime? lastAccessTime, DateTime? lastWriteTime, IDokanFileInfo info);
        NtStatus DeleteFile(string fileName, IDokanFileInfo info);
        NtStatus DeleteDirectory(string fileName, IDokanFileInfo info);
        NtStatus MoveFile(string oldName, string newName, bool replace, IDokanFileInfo info);
        NtStatus SetEndOfFile(string fileName, long length, IDokanFileInfo info);
        NtStatus SetAllocationSize(string fileName, long length, IDokanFileInfo info);
        NtStatus LockFile(string fileName, long offset, long length, IDokanFileInfo info);
        NtStatus UnlockFile(string fileName, long offset, long length, IDokanFileInfo info);
        NtStatus GetDiskFreeSpace(out long freeBytesAvailable, out long totalNumberOfBytes, out long totalNumberOfFreeBytes, IDokanFileInfo info);
        NtStatus GetVolumeInformation(out string volumeLabel, out FileSystemFeatures features, out string fileSystemName, out uint maximumComponentLength, IDokanFileInfo info);
        NtStatus GetFileSecurity(string fileName, out FileSystemSecurity security, AccessControlSections sections, IDokanFileInfo info);
        NtStatus SetFileSecurity(string fileName, FileSystemSecurity security, AccessControlSections sections, IDokanFileInfo info);
        NtStatus Mounted(string mountPoint, IDokanFileInfo info);
        NtStatus Unmounted(IDokanFileInfo info);
        NtStatus FindStreams(string fileName, out IList<FileInformation> streams, IDokanFileInfo info);
    }

    public class DokanException : Exception
    {
        public DokanException(string message) : base(message) { }
    }

    /// <summary>The library; the stand-in keeps the mounted instances by drive letter.</summary>
    public class Dokan : IDisposable
    {
        internal static readonly Dictionary<char, DokanInstance> Drives = new Dictionary<char, DokanInstance>();

        /// <summary>
        /// The logger is ignored and nothing is started in this stub. In DokanNet the constructor
        /// initializes the native Dokan library and Dispose shuts it down, while this Dispose does
        /// nothing.
        /// </summary>
        public Dokan(Logging.ILogger logger) { }

        internal static char Letter(string mountPoint)
        {
            return char.ToUpperInvariant(mountPoint[0]);
        }

        public bool RemoveMountPoint(string mountPoint)
        {
            DokanInstance d;
            lock (Drives)
                if (!Drives.TryGetValue(Letter(mountPoint), out d))
                    return false;
            d.Close();
            return true;
        }

        public void Dispose() { }
    }

    public class DokanInstanceBuilder
    {
        public delegate void OptionsConfigurationDelegate(DOKAN_OPTIONS options);

        private readonly DOKAN_OPTIONS _options = new DOKAN_OPTIONS();

        public DokanInstanceBuilder(Dokan dokan) { }

        public DokanInstanceBuilder ConfigureOptions(OptionsConfigurationDelegate optionsConfigurationDelegate)
        {
            optionsConfigurationDelegate(_options);
            return this;
        }

        /// <summary>Mounts the file system and calls its Mounted callback, as the driver does.</summary>
        public DokanInstance Build(IDokanOperations operations)
        {
            if (string.IsNullOrEmpty(_options.MountPoint) || !char.IsLetter(_options.MountPoint[0]))
                throw new DokanException("Bad mount point: " + _options.MountPoint);
            // Mounting here only records the instance under its letter, where Explorer finds it,
            // so no other program sees the drive. DokanNet instead has the Dokan driver create the
            // drive and throws a DokanException when that fails.
            var d = new DokanInstance(operations, Dokan.Letter(_options.MountPoint));
            lock (Dokan.Drives)
            {
                if (Dokan.Drives.ContainsKey(d.Drive))
                    throw new DokanException("Mount point is already in use: " + _options.MountPoint);
                Dokan.Drives[d.Drive] = d;
            }
            operations.Mounted(d.Drive + @":\", new StandInFileInfo());
            return d;
        }
    }

    public class DokanInstance : IDisposable
    {
        internal readonly IDokanOperations Operations;
        internal readonly char Drive;
        private readonly ManualResetEvent _closed = new ManualResetEvent(false);

        internal DokanInstance(IDokanOperations operations, char drive)
        {
            Operations = operations;
            Drive = drive;
        }

        internal void Close()
        {
            lock (Dokan.Drives)
            {
                DokanInstance d;
                if (!Dokan.Drives.TryGetValue(Drive, out d) || d != this)
                    return;
                Dokan.Drives.Remove(Drive);
            }
            Operations.Unmounted(new StandInFileInfo());
            _closed.Set();
        }

        /// <summary>Blocks until the drive is unmounted; 0 then, 0x102 (WAIT_TIMEOUT) on timeout.</summary>
        public uint WaitForFileSystemClosed(uint milliSeconds)
        {
            return _closed.WaitOne(milliSeconds == uint.MaxValue ? Timeout.Infinite : (int)milliSeconds) ? 0u : 0x102u;
        }

        public void Dispose()
        {
            Close();
        }
    }

    internal class StandInFileInfo : IDokanFileInfo
    {
        public object Context { get; set; }
        public bool IsDirectory { get; set; }
    }

    /// <summary>
    /// The stand-in's own: what Windows Explorer would do on a mounted drive, through the file
    /// system's operations. Paths are as Windows gives them, such as R:\folder\file.txt. A failing
    /// operation throws an IOException that names its NtStatus.
    /// </summary>
    public static class Explorer
    {
        private static T Open<T>(string path, FileAccess access, bool dir, Func<IDokanOperations, string, IDokanFileInfo, T> work)
        {
            DokanInstance d;
            lock (Dokan.Drives)
                if (path.Length < 2 || path[1] != ':' || !Dokan.Drives.TryGetValue(Dokan.Letter(path), out d))
                    throw new DriveNotFoundException("No drive mounted at " + path);
            string name = path.Substring(2).Replace('/', '\\');
            if (!name.StartsWith(@"\"))
                name = @"\" + name;
            if (name.Length > 1)
                name = name.TrimEnd('\\');
            var ops = d.Operations;
            var info = new StandInFileInfo { IsDirectory = dir };
            Check(ops.CreateFile(name, access, FileShare.Read, FileMode.Open, FileOptions.None, FileAttributes.Normal, info), path);
            try
            {
                return work(ops, name, info);
            }
            finally
            {
                ops.Cleanup(name, info);
                ops.CloseFile(name, info);
            }
        }

        private static void Check(NtStatus status, string path)
        {
            if (status != NtStatus.Success)
                throw new IOException(path + ": " + status);
        }

        /// <summary>The entries of a folder (FindFilesWithPattern "*", else FindFiles).</summary>
        public static IList<FileInformation> List(string path)
        {
            return Open(path, FileAccess.ReadData | FileAccess.Synchronize, true, (ops, name, info) =>
            {
                IList<FileInformation> files;
                NtStatus s = ops.FindFilesWithPattern(name, "*", out files, info);
                if (s == NtStatus.NotImplemented)
                    s = ops.FindFiles(name, out files, info);
                Check(s, path);
                return files;
            });
        }

        /// <summary>The information of a file or folder.</summary>
        public static FileInformation GetInfo(string path)
        {
            return Open(path, FileAccess.ReadAttributes, false, (ops, name, info) =>
            {
                FileInformation fi;
                Check(ops.GetFileInformation(name, out fi, info), path);
                return fi;
            });
        }

        /// <summary>A file's bytes, at most count of them, read in pieces of up to 64 KB.</summary>
        public static byte[] Read(string path, int count = int.MaxValue)
        {
            return Open(path, FileAccess.GenericRead | FileAccess.Synchronize, false, (ops, name, info) =>
            {
                var ms = new MemoryStream();
                int n;
                do
                {
                    var buffer = new byte[Math.Min(65536, count - ms.Length)];
                    Check(ops.ReadFile(name, buffer, out n, ms.Length, info), path);
                    ms.Write(buffer, 0, n);
                } while (n > 0 && ms.Length < count);
                return ms.ToArray();
            });
        }
    }
}

namespace DokanNet.Native
{
    public sealed class DOKAN_OPTIONS
    {
        public string MountPoint { get; set; }
        public DokanOptions Options { get; set; }
    }
}

namespace DokanNet.Logging
{
    public interface ILogger { }

    public class NullLogger : ILogger { }
}
