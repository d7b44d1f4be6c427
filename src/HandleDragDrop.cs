using System;
using System.IO;
using System.Windows.Forms;

namespace minermoleGUIcs
{
    /// <summary>
    /// Files and folders dropped on the program's windows. The window that wants them subscribes
    /// to DroppedEvent; target tells which control took the drop ('L' for the main list).
    /// </summary>
    static class HandleDragDrop
    {
        public delegate void DroppedEventHandler(string[] fileNames, bool localFile, char wType);
        public static event DroppedEventHandler DroppedEvent;

        /// <summary>
        /// Raises DroppedEvent with the dropped paths; LocalFile is true when each of them is a file
        /// or folder of this file system.
        /// </summary>
        public static void HandleDrop(ref DragEventArgs e, char target)
        {
            string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
            if (files == null || files.Length == 0 || DroppedEvent == null)
                return;
            bool local = true;
            foreach (string f in files)
                local = local && (File.Exists(f) || Directory.Exists(f));
            DroppedEvent(files, local, target);
        }

        public static void HandleEnter(ref DragEventArgs e, char target)
        {
            e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
        }
    }
}
