/*
 * Wraps native handles for loaded modules and activation contexts in SafeHandle types, so the
 * runtime releases them. It also exposes comdlg32 resource strings by id. ComDlgResources keeps
 * one Win32Resources instance for the life of the type and casts each enum id to uint before
 * passing it on.
 */
namespace Ookii.Dialogs.Wpf
{
    using Ookii.Dialogs.Wpf.Interop;
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.IO.Packaging;
    using System.Runtime.InteropServices;
    using System.Security;
    using System.Security.Permissions;
    using System.Windows;
    using System.Windows.Interop;
    using UnmanagedResourceStream = System.IO.UnmanagedMemoryStream;

    /// <summary>
    /// A zero handle counts as invalid and is not released. Release returns FreeLibrary's own
    /// success value.
    /// </summary>
    [SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
    internal class SafeModuleHandle : SafeHandle
    {
        public SafeModuleHandle()
            : base(IntPtr.Zero, true) { }

        public override bool IsInvalid
        {
            get { return handle == IntPtr.Zero; }
        }

        [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState,
            System.Runtime.ConstrainedExecution.Cer.MayFail)]
        protected override bool ReleaseHandle()
        {
            return NativeMethods.FreeLibrary(handle);
        }
    }

    /// <summary>
    /// Zero and -1 both count as invalid. ReleaseHandle reports success no matter what
    /// ReleaseActCtx does.
    /// </summary>
    [SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
    internal class ActivationContextSafeHandle : Microsoft.Win32.SafeHandles.SafeHandleZeroOrMinusOneIsInvalid
    {
        public ActivationContextSafeHandle()
            : base(true) { }

        [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState,
            System.Runtime.ConstrainedExecution.Cer.MayFail)]
        protected override bool ReleaseHandle()
        {
            NativeMethods.ReleaseActCtx(handle);
            return true;
        }
    }
}

namespace Ookii.Dialogs.Wpf.Interop
{
    using System;
    using System.Runtime.InteropServices;
    using System.Security;
    using Ookii.Dialogs.Wpf.Interop;
    using UnmanagedResourceStream = System.IO.UnmanagedMemoryStream;

    internal static class ComDlgResources
    {
        /// <summary>
        /// Created once when the class is first used and shared by every LoadString and
        /// FormatString call.
        /// </summary>
        private static Ookii.Dialogs.Wpf.Win32Resources _resources = new Ookii.Dialogs.Wpf.Win32Resources("comdlg32.dll");

        public static string LoadString(ComDlgResourceId id)
        {
            return _resources.LoadString((uint)id);
        }

        public static string FormatString(ComDlgResourceId id, params string[] args)
        {
            return _resources.FormatString((uint)id, args);
        }

        /// <summary>
        /// Each value is passed, as a uint, as the resource id for comdlg32.dll.
        /// </summary>
        public enum ComDlgResourceId
        {
            OpenButton = 370,
            Open = 384,
            FileNotFound = 391,
            CreatePrompt = 402,
            ReadOnly = 427,
            ConfirmSaveAs = 435,
        }
    }
}
