using System;
using System.Runtime.InteropServices;

namespace Ookii.Dialogs.Wpf.Interop
{
	/// <summary>
	/// The IShellItem interface.
	/// </summary>
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("43826D1E-E718-42EE-BC55-A1E261C37BFE")]
	internal interface IShellItem
	{
		/// <summary>
		/// Gets the handler.
		/// </summary>
		/// <param name="pbc">The PBC.</param>
		/// <param name="bhid">The bhid.</param>
		/// <param name="riid">The riid.</param>
		/// <param name="ppv">The ppv.</param>
		void BindToHandler([In, MarshalAs(UnmanagedType.Interface)] IntPtr pbc, [In] ref Guid bhid, [In] ref Guid riid, out IntPtr ppv);

		/// <summary>
		/// Gets the parent.
		/// </summary>
		/// <param name="ppsi">The ppsi.</param>
		void GetParent([MarshalAs(UnmanagedType.Interface)] out IShellItem ppsi);

		/// <summary>
		/// Gets the name of the display.
		/// </summary>
		/// <param name="sigdnName">Name of the sigdn.</param>
		/// <param name="ppszName">Name of the PPSZ.</param>
		void GetDisplayName([In] NativeMethods.SIGDN sigdnName, [MarshalAs(UnmanagedType.LPWStr)] out string ppszName);

		/// <summary>
		/// Gets the attributes.
		/// </summary>
		/// <param name="sfgaoMask">The SFGAO mask.</param>
		/// <param name="psfgaoAttribs">The psfgao attribs.</param>
		void GetAttributes([In] uint sfgaoMask, out uint psfgaoAttribs);

		/// <summary>
		/// Compares the specified PSI.
		/// </summary>
		/// <param name="psi">The PSI.</param>
		/// <param name="hint">The hint.</param>
		/// <param name="piOrder">The pi order.</param>
		void Compare([In, MarshalAs(UnmanagedType.Interface)] IShellItem psi, [In] uint hint, out int piOrder);
	}

	/// <summary>
	/// Known-folder IDs for the Windows Shell. They are kept as strings because a Guid cannot be
	/// declared const, so each one must be parsed before use. Each string has to match the Shell's
	/// registered ID exactly, because a wrong digit names a different folder or no folder at all.
	/// </summary>
	internal static class KFIDGuid
	{
		/// <summary>
		/// Named for the shell's Computer folder. The other entries likewise name Favorites,
		/// Documents and the user Profile.
		/// </summary>
		internal const string ComputerFolder = "0AC0837C-BBF8-452A-850D-79D08E667CA7";
		internal const string Favorites = "1777F761-68AD-4D8A-87BD-30B759FA33DD";
		internal const string Documents = "FDD39AD0-238F-46AF-ADB4-6C85480369C7";
		internal const string Profile = "5E6C858F-0E22-4760-9AFE-EA3317B67173";
	}

	/// <summary>
	/// Represents the available options for a progress dialog.
	/// </summary>
	/// <threadsafety static="true" instance="false" />
	/// <remarks>
	/// <para>
	/// This enumeration has a <see cref="FlagsAttribute"/> attribute that allows a bitwise combination
	/// of its member values.
	/// </para>
	/// </remarks>
	[System.Flags]
	internal enum ProgressDialogFlags : uint
	{
		/// <summary>
		/// Normal progress dialog behavior.
		/// </summary>
		Normal = 0,
		/// <summary>
		/// The progress dialog will be modal to the window that owns it. This flag must be set.
		/// </summary>
		Modal = 1,
		/// <summary>
		/// Automatically update the displayed remaining time.
		/// </summary>
		AutoTime = 2,
		/// <summary>
		/// Do not show the remaining time
		/// </summary>
		NoTime = 4,
		/// <summary>
		/// Do not show a "minimize" button.
		/// </summary>
		NoMinimize = 8,
		/// <summary>
		/// Do not show a progress bar.
		/// </summary>
		NoProgressBar = 0x10,
		/// <summary>
		/// Show a marquee progress bar.
		/// </summary>
		MarqueeProgress = 0x20,
		/// <summary>
		/// Do not show a "cancel" button. Note: the "cancel" button will still function.
		/// </summary>
		NoCancel = 0x40,
	}
}
