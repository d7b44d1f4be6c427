using System;
using System.Runtime.InteropServices;

namespace minermoleGUIcs.Unmanaged
{
    /// <summary>
    /// The program's P/Invoke declarations.
    /// </summary>
    static class NativeMethods
    {
        public const int MOD_ALT = 0x1;
        public const int MOD_CONTROL = 0x2;

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool RegisterHotKey(IntPtr hWnd, int id, int fsModifiers, int vk);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool UnregisterHotKey(IntPtr hWnd, int id);
    }
}
