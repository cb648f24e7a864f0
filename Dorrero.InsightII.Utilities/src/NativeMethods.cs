using System;
using System.Runtime.InteropServices;

namespace Dorrero.InsightII.Utilities
{
    /// <summary>
    /// Windows (user32) calls.
    /// </summary>
    public static class NativeMethods
    {
        /// <summary>
        /// Commands for <see cref="ShowWindow"/>.
        /// </summary>
        public enum ShowWindowCommands
        {
            SW_SHOW = 5
        }

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
    }
}
