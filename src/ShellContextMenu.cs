using System;
using System.Drawing;
using System.IO;

namespace minermoleGUIcs
{
    /// <summary>
    /// The Windows shell's context menu for files or a folder.
    /// Placeholder: the [drive] issue gives it its behaviour.
    /// </summary>
    class ShellContextMenu
    {
        public void ShowContextMenu(FileInfo[] files, Point screenPt) { throw new NotImplementedException(); }
        public void ShowContextMenu(DirectoryInfo[] dirs, Point screenPt) { throw new NotImplementedException(); }
    }
}
