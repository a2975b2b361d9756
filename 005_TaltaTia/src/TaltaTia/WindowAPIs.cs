using System;
using System.Runtime.InteropServices;

namespace TaltaTia
{
	/// <summary>
	/// The user32 calls that raise the meeting window above the others.
	/// </summary>
	internal static class WindowAPIs
	{
		public static readonly IntPtr HWND_TOPMOST = new IntPtr(-1);
		public const uint SWP_NOSIZE = 0x0001;
		public const uint SWP_NOMOVE = 0x0002;

		[DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

		[DllImport("user32.dll", SetLastError = true)]
		public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);
	}
}
