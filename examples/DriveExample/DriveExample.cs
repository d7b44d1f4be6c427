using System;
using System.IO;
using System.Threading;
using DokanNet;
using minermoleGUIcs;
using minermoleGUIcs.Indexers;
using MongoDB.Driver;

/// <summary>
/// Mounts the index (R) and then the files of the index as the last query (Q), as the program's
/// mount menu items do, and prints their tree with the first bytes of each file. A folder given
/// as argument is indexed first.
/// </summary>
static class DriveExample
{
    static void Main(string[] args)
    {
        Program._bl = new minermoleBL(typeof(Program).Assembly.Location);
        if (!Program._bl.Connected)
        {
            Console.WriteLine("Can not connect to database.");
            return;
        }
        if (args.Length > 0)
        {
            FileIndexer fi = new FileIndexer();
            fi.SetColl(Program._bl.keys, Program._bl.things);
            fi.FirstFolder = true;
            fi.Index(Path.GetFullPath(args[0]), true, Program._bl.DefaultDepth);
        }
        Program._bl.LastQuery = new QueryDocument("objtype", "file");
        Program._bl.LastSort = new SortByDocument("name", 1);
        foreach (char drive in new[] { 'R', 'Q' })
        {
            Program._fs = new minermoleFSmain();
            Program._fs.Mount(drive);
            Thread.Sleep(500);
            if (!Program._fs.Mounted)
            {
                Console.WriteLine("Mounting " + drive + " failed.");
                continue;
            }
            // The drive is at the letter of Preferences, for both.
            string root = ConfigEditor.ReadSetting("driveletter") + @":\";
            Console.WriteLine(drive + " at " + root);
            Print(root, "  ");
            Program._fs.UnMount();
        }
        Program._bl.Dispose();
    }

    static void Print(string path, string indent)
    {
        foreach (FileInformation f in Explorer.List(path))
        {
            string p = path.TrimEnd('\\') + "\\" + f.FileName;
            if ((f.Attributes & FileAttributes.Directory) != 0)
            {
                Console.WriteLine(indent + f.FileName + @"\");
                Print(p, indent + "  ");
                continue;
            }
            string head;
            try
            {
                head = BitConverter.ToString(Explorer.Read(p, 8));
            }
            catch (IOException e)
            {
                head = e.Message;
            }
            Console.WriteLine(indent + f.FileName + " (" + f.Length + " bytes) " + head);
        }
    }
}
