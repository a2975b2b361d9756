/*
 * Wraps a plain Win32 child window in WPF's HwndHost so native code can draw into it. WPF calls
 * BuildWindowCore with the parent handle when the host needs its window, and DestroyWindowCore
 * when the host is torn down. Between those calls, SetSize resizes the same child without moving
 * it, changing its z-order or activating it.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Interop;

namespace ZendaRo.Views.VideoTiles.TileComponents
{
    /// <summary>
    /// Hosts a native child window that the video container renders into; Handle is that window.
    /// </summary>
    public class ControlHost : HwndHost
    {
        private const int WS_CHILD = 0x40000000;
        private const int WS_VISIBLE = 0x10000000;
        private const int WS_CLIPSIBLINGS = 0x04000000;
        private const int WS_CLIPCHILDREN = 0x02000000;
        private const uint SWP_NOMOVE = 0x0002;
        private const uint SWP_NOZORDER = 0x0004;
        private const uint SWP_NOACTIVATE = 0x0010;

        /// <summary>
        /// Sets the native window size in device pixels.
        /// </summary>
        public void SetSize(int width, int height)
        {
            // The 0,0 position is ignored because of SWP_NOMOVE, and the call's result is not
            // checked.
            SetWindowPos(Handle, IntPtr.Zero, 0, 0, width, height, SWP_NOMOVE | SWP_NOZORDER | SWP_NOACTIVATE);
        }

        protected override HandleRef BuildWindowCore(HandleRef hwndParent)
        {
            // A visible child of the built-in static class, sized from ActualWidth and
            // ActualHeight truncated to int (120.7 becomes 120). The clip styles keep its painting
            // out of sibling and child areas.
            var hwnd = CreateWindowEx(0, "static", string.Empty, WS_CHILD | WS_VISIBLE | WS_CLIPSIBLINGS | WS_CLIPCHILDREN,
                0, 0, (int)ActualWidth, (int)ActualHeight, hwndParent.Handle, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            return new HandleRef(this, hwnd);
        }

        protected override void DestroyWindowCore(HandleRef hwnd)
        {
            DestroyWindow(hwnd.Handle);
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr CreateWindowEx(int exStyle, string className, string windowName, int style,
            int x, int y, int width, int height, IntPtr parent, IntPtr menu, IntPtr instance, IntPtr param);

        [DllImport("user32.dll")]
        private static extern bool DestroyWindow(IntPtr hwnd);

        [DllImport("user32.dll")]
        private static extern bool SetWindowPos(IntPtr hwnd, IntPtr insertAfter, int x, int y, int width, int height, uint flags);
    }
}
