using System;
using System.Windows.Forms;

namespace minermoleGUIcs
{
    /// <summary>
    /// Files and folders dropped on the program's windows.
    /// Placeholder: the [window] issue gives it its behaviour.
    /// </summary>
    static class HandleDragDrop
    {
        public delegate void DroppedEventHandler(string[] fileNames, bool localFile, char wType);
        public static event DroppedEventHandler DroppedEvent;

        public static void HandleDrop(ref DragEventArgs e, char target) { throw new NotImplementedException(); }
        public static void HandleEnter(ref DragEventArgs e, char target) { throw new NotImplementedException(); }
    }
}
