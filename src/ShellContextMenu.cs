/*
 * Shows the Windows shell's context menu for a set of files or folders and runs the command the
 * user picks. The public overloads reduce the items to one parent folder path plus child names.
 * Show resolves these through the desktop shell folder into item id lists, asks the parent folder
 * for an IContextMenu, fills a popup menu, tracks it and invokes the chosen command. While the
 * menu is up, this object's own native window owns it, and WndProc hands submenu drawing messages
 * to the IContextMenu2/3 references kept in _menu2 and _menu3. Every native resource is released
 * in Show's finally block.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using minermoleGUIcs.Unmanaged;

namespace minermoleGUIcs
{
    /// <summary>
    /// The Windows shell's context menu for files or a folder, shown at a screen point; the chosen
    /// command runs in the shell. The items must lie in one folder. A missing shell is reported in
    /// a message box; any other failure throws ShellContextMenuException.
    /// </summary>
    class ShellContextMenu : NativeWindow
    {
        /// <summary>
        /// Command id range given to QueryContextMenu. TrackPopupMenuEx returns 0 when nothing is
        /// picked, so ids start at 1, and the shell's verb offset is the id minus CMD_FIRST: for
        /// example, id 5 gives offset 4.
        /// </summary>
        private const uint CMD_FIRST = 1, CMD_LAST = 30000;
        /// <summary>
        /// Passed by ref to BindToObject and GetUIObjectOf, so these are plain static fields rather
        /// than readonly ones.
        /// </summary>
        private static Guid IID_IShellFolder = new Guid("000214E6-0000-0000-C000-000000000046");
        private static Guid IID_IContextMenu = new Guid("000214E4-0000-0000-C000-000000000046");

        /// <summary>
        /// Non-null only while Show runs; WndProc uses them to forward menu messages so shell
        /// extensions can draw their own submenus.
        /// </summary>
        private IContextMenu2 _menu2;
        private IContextMenu3 _menu3;

        public void ShowContextMenu(FileInfo[] files, Point screenPt)
        {
            // Only the first file's directory becomes the folder, and the other names are parsed
            // inside it. A file from another folder fails in the "Finding" step, and an empty
            // array throws here, before Show's try block.
            Show(files[0].DirectoryName, Array.ConvertAll(files, ItemName), screenPt);
        }

        public void ShowContextMenu(DirectoryInfo[] dirs, Point screenPt)
        {
            Show(dirs[0].Parent.FullName, Array.ConvertAll(dirs, ItemName), screenPt);
        }

        private static string ItemName(FileSystemInfo item)
        {
            return item.Name;
        }

        /// <summary>
        /// An HRESULT with its high bit set is negative as an int and marks failure. For example,
        /// 0x80004005 is formatted by X8 as "80004005" in the message.
        /// </summary>
        private static void Check(int hr, string what)
        {
            if (hr < 0)
                throw new ShellContextMenuException(what + " failed (0x" + hr.ToString("X8") + ").");
        }

        private void Show(string folder, string[] names, Point pt)
        {
            IShellFolder desktop = null, parent = null;
            IContextMenu menu = null;
            IntPtr folderPidl = IntPtr.Zero, ptr, hMenu = IntPtr.Zero;
            // Starts as all zeros, so the finally block frees only the id lists that were actually
            // parsed.
            var pidls = new IntPtr[names.Length];
            try
            {
                uint eaten, attr = 0;
                Check(NativeMethods.SHGetDesktopFolder(out desktop), "SHGetDesktopFolder");
                Check(desktop.ParseDisplayName(IntPtr.Zero, IntPtr.Zero, folder, out eaten, out folderPidl, ref attr), "Finding " + folder);
                Check(desktop.BindToObject(folderPidl, IntPtr.Zero, ref IID_IShellFolder, out ptr), "Opening " + folder);
                // The runtime wrapper takes its own reference to the interface, so the raw
                // reference from BindToObject is released right after.
                parent = (IShellFolder)Marshal.GetTypedObjectForIUnknown(ptr, typeof(IShellFolder));
                Marshal.Release(ptr);
                for (int i = 0; i < names.Length; i++)
                    Check(parent.ParseDisplayName(IntPtr.Zero, IntPtr.Zero, names[i], out eaten, out pidls[i], ref attr), "Finding " + names[i] + " in " + folder);
                Check(parent.GetUIObjectOf(IntPtr.Zero, (uint)pidls.Length, pidls, ref IID_IContextMenu, IntPtr.Zero, out ptr), "Getting the shell menu");
                menu = (IContextMenu)Marshal.GetTypedObjectForIUnknown(ptr, typeof(IContextMenu));
                Marshal.Release(ptr);
                // Each cast queries the shell object for the newer interface; the result is null
                // when the object doesn't support it.
                _menu2 = menu as IContextMenu2;
                _menu3 = menu as IContextMenu3;

                // The menu's owner window receives the messages that draw its submenus ("Send to", "Open with").
                CreateHandle(new CreateParams());
                hMenu = NativeMethods.CreatePopupMenu();
                int hr = menu.QueryContextMenu(hMenu, 0, CMD_FIRST, CMD_LAST, NativeMethods.CMF_NORMAL | NativeMethods.CMF_EXPLORE);
                Check(hr, "Building the shell menu");
                // The code of the result is the number of command ids the shell took.
                if (ShellHelper.LoWord((IntPtr)hr) == 0)
                    return;
                // With TPM_RETURNCMD, the call returns the picked command id (0 if the menu is
                // dismissed) instead of posting WM_COMMAND to Handle.
                uint cmd = NativeMethods.TrackPopupMenuEx(hMenu, NativeMethods.TPM_RETURNCMD, pt.X, pt.Y, Handle, IntPtr.Zero);
                if (cmd >= CMD_FIRST)
                {
                    var ici = new CMINVOKECOMMANDINFOEX
                    {
                        fMask = NativeMethods.CMIC_MASK_UNICODE | NativeMethods.CMIC_MASK_PTINVOKE,
                        hwnd = Handle,
                        lpVerb = (IntPtr)(int)(cmd - CMD_FIRST),
                        lpVerbW = (IntPtr)(int)(cmd - CMD_FIRST),
                        lpDirectory = folder,
                        lpDirectoryW = folder,
                        nShow = NativeMethods.SW_SHOWNORMAL,
                        ptInvokeX = pt.X,
                        ptInvokeY = pt.Y
                    };
                    // Set after the initializer because SizeOf needs the filled struct; the shell
                    // reads this size to recognise the extended layout.
                    ici.cbSize = Marshal.SizeOf(ici);
                    Check(menu.InvokeCommand(ref ici), "Running the shell command");
                }
            }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
            {
                // No Windows shell here (as under Mono): say so rather than end the program.
                MessageBox.Show("The Windows shell menu is not available: " + e.Message, "Windows shell menu",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception e) when (!(e is ShellContextMenuException))
            {
                // Gives callers a single exception type to catch; exceptions thrown by Check
                // already have that type and pass through unchanged.
                throw new ShellContextMenuException("The Windows shell menu failed: " + e.Message);
            }
            finally
            {
                // Cleanup runs on every path, including the early return: the menu, then the owner
                // window, then the interface fields, then the id lists (freed with the COM
                // allocator), then the COM objects.
                if (hMenu != IntPtr.Zero)
                    NativeMethods.DestroyMenu(hMenu);
                if (Handle != IntPtr.Zero)
                    DestroyHandle();
                _menu2 = null;
                _menu3 = null;
                foreach (var p in pidls)
                    if (p != IntPtr.Zero)
                        Marshal.FreeCoTaskMem(p);
                if (folderPidl != IntPtr.Zero)
                    Marshal.FreeCoTaskMem(folderPidl);
                foreach (var o in new object[] { menu, parent, desktop })
                    if (o != null)
                        Marshal.ReleaseComObject(o);
            }
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == NativeMethods.WM_INITMENUPOPUP || m.Msg == NativeMethods.WM_DRAWITEM
                || m.Msg == NativeMethods.WM_MEASUREITEM || m.Msg == NativeMethods.WM_MENUCHAR)
            {
                IntPtr result;
                // HandleMenuMsg2 returns 0 (S_OK) when it handles the message and supplies the
                // result to return. It is the only route for WM_MENUCHAR, which is why the
                // IContextMenu2 fallback below skips that message.
                if (_menu3 != null && _menu3.HandleMenuMsg2(m.Msg, m.WParam, m.LParam, out result) == 0)
                {
                    m.Result = result;
                    return;
                }
                if (_menu2 != null && m.Msg != NativeMethods.WM_MENUCHAR && _menu2.HandleMenuMsg(m.Msg, m.WParam, m.LParam) == 0)
                {
                    // Handled WM_INITMENUPOPUP returns 0, while handled WM_DRAWITEM and
                    // WM_MEASUREITEM return TRUE, as Win32 expects.
                    m.Result = m.Msg == NativeMethods.WM_INITMENUPOPUP ? IntPtr.Zero : (IntPtr)1;
                    return;
                }
            }
            base.WndProc(ref m);
        }
    }
}
