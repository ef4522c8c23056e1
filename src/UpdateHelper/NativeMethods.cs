/*
 * Declares the two user32 imports that FormMain's title-bar handler calls in order: ReleaseCapture
 * first, then SendMessage to the form's own handle.
 */
using System;
using System.Runtime.InteropServices;

namespace UpdateHelper
{
    /// <summary>
    /// 原生方法
    /// </summary>
    internal static class NativeMethods
    {
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        [DllImport("user32.dll", EntryPoint = "ReleaseCapture")]
        public static extern bool ReleaseCapture();
    }
}
