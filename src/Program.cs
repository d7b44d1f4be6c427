/*
 * Shows a splash, builds the shared view and business layer, and exits at once if the database is
 * not connected. With a command-line path it indexes that path and never opens the main window.
 * Otherwise it runs the main form, logs the stop once the form closes, and unmounts the file
 * system if one is mounted.
 */
using System;
using System.Windows.Forms;
using minermoleGUIcs.Indexers;
using minermoleGUIcs.Forms;
using minermoleGUIcs.Data;

namespace minermoleGUIcs
{
    static class Program 
    {
        public static int DefaultLimit = 100;
        
        /// <summary>
        /// Shared application-wide; Main creates _bl and _view only when they are still null, so
        /// instances set before it are kept.
        /// </summary>
        public static minermoleBL _bl;
        public static minermoleView _view;
        public static About _splash;
        public static minermoleFSmain _fs;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            
            _splash=new About();
            _splash.Show();
            // Lets the splash paint before the slower setup that follows.
            Application.DoEvents();
            if(_view==null)
                _view=new minermoleView();
            if(_bl==null)
                _bl=new minermoleBL(Application.ExecutablePath);

            minermoleBL.WriteLog("Program","Started");

            if(!_bl.Connected)
            {
                MessageBox.Show("Can not connect to database, exiting!","Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
                return;
            }
            if(args.Length>0)
            {
                _splash.StartText="Indexing...";
                FileIndexer fi=new FileIndexer();
                // The indexer works on the business layer's keys and things collections, so it is
                // given them before any indexing call.
                fi.SetColl(_bl.keys,_bl.things);
                // The list view builds its columns from the key catalogue, as a drop does.
                fi.IndexKeys();
                fi.Depth=_bl.DefaultDepth;
                // The second argument, /l or /r, may be left out.
                fi.IndexList(args[0],args.Length>1?args[1]:null);
                _splash.Close();
                // The index-only path disposes the business layer here, since Main returns without
                // running the form.
                _bl.Dispose();
                MessageBox.Show("Indexing done.","Miner Mole",MessageBoxButtons.OK,MessageBoxIcon.Information);
                return;
            }
            Application.Run(new minermole());
            minermoleBL.WriteLog("Program", "Stopped");
			if(_fs!=null && _fs.Mounted)
			{
				_fs.UnMount();
			}
        }
    }
}
