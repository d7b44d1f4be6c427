using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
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

        /// <summary>
        /// Answers the next modal dialogs in turn: a DialogResult closes a message box; a text goes
        /// into the empty name box and the default button is pressed. Any further dialog gets Abort.
        /// </summary>
        public static Timer Answer(params object[] answers)
        {
            Queue<object> left = new Queue<object>(answers);
            Timer t = new Timer { Interval = 50 };
            t.Tick += delegate
            {
                foreach (Form f in Application.OpenForms)
                    if (f.Modal)
                    {
                        object a = left.Count > 0 ? left.Dequeue() : DialogResult.Abort;
                        if (a is DialogResult)
                        {
                            f.DialogResult = (DialogResult)a;
                            return;
                        }
                        foreach (Control c in f.Controls)
                            if ((c is TextBox || c.GetType() == typeof(ComboBox)) && c.Text == "")
                                c.Text = (string)a;
                        f.AcceptButton.PerformClick();
                        return;
                    }
            };
            t.Start();
            return t;
        }
    }
}
