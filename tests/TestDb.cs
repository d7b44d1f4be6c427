using System;
using System.IO;
using Xunit;

// Tests share Program._bl and the settings file, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace minermoleGUIcs.Tests
{
    /// <summary>
    /// Points the MongoDB stand-in at a new temporary data folder and connects the business layer
    /// to it, as Program.Main does.
    /// </summary>
    static class TestDb
    {
        public static string NewDataRoot()
        {
            string root = Path.Combine(Path.GetTempPath(), "mmtest-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("MONGO_STANDIN_DATA", root);
            return root;
        }

        public static minermoleBL Connect()
        {
            NewDataRoot();
            Program._view = new minermoleView();
            Program._bl = new minermoleBL(typeof(Program).Assembly.Location);
            return Program._bl;
        }

        public static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "mmfiles-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
