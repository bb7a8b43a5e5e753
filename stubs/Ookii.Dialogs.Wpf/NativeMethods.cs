// Stand-in for the Win32 members of Ookii.Dialogs.Wpf (not served here) that the vendored files in
// SyveTo/Ookii call: module and activation-context release, the shell's SIGDN, and string
// resources read from a system module.
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Ookii.Dialogs.Wpf.Interop
{
	public static class NativeMethods
	{
		[DllImport("kernel32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool FreeLibrary(IntPtr hModule);

		[DllImport("kernel32.dll")]
		public static extern void ReleaseActCtx(IntPtr hActCtx);

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		internal static extern IntPtr LoadLibraryEx(string lpFileName, IntPtr hFile, uint dwFlags);

		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		internal static extern int LoadString(IntPtr hInstance, uint uID, StringBuilder lpBuffer, int nBufferMax);

		internal const uint LOAD_LIBRARY_AS_DATAFILE = 0x2;

		/// <summary>
		/// The forms of an item's name that the shell gives.
		/// </summary>
		public enum SIGDN : uint
		{
			NORMALDISPLAY = 0,
			FILESYSPATH = 0x80058000
		}
	}
}

namespace Ookii.Dialogs.Wpf
{
	using Ookii.Dialogs.Wpf.Interop;

	/// <summary>
	/// The string resources of a system module, loaded as data.
	/// </summary>
	public class Win32Resources
	{
		readonly string module;
		IntPtr handle;

		public Win32Resources(string module)
		{
			this.module = module;
		}

		public string LoadString(uint id)
		{
			if (handle == IntPtr.Zero)
				handle = NativeMethods.LoadLibraryEx(module, IntPtr.Zero, NativeMethods.LOAD_LIBRARY_AS_DATAFILE);
			var buffer = new StringBuilder(1024);
			var length = handle == IntPtr.Zero ? 0 : NativeMethods.LoadString(handle, id, buffer, buffer.Capacity);
			return length > 0 ? buffer.ToString() : null;
		}

		/// <summary>
		/// The resource's %1, %2, ... replaced by the arguments.
		/// </summary>
		public string FormatString(uint id, params string[] args)
		{
			var text = LoadString(id) ?? "";
			for (int i = args.Length; i > 0; i--)
				text = text.Replace("%" + i, args[i - 1]);
			return text;
		}
	}
}
