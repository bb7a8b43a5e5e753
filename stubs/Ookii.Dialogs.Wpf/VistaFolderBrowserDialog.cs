// Stand-in for Ookii.Dialogs.Wpf's VistaFolderBrowserDialog (not served here): it hands the work to
// WinForms' FolderBrowserDialog, owned by the given WPF window.
using System.Windows;
using System.Windows.Interop;
using Forms = System.Windows.Forms;

namespace Ookii.Dialogs.Wpf
{
	public class VistaFolderBrowserDialog
	{
		public string SelectedPath { get; set; }

		public bool? ShowDialog(Window owner)
		{
			using (var dialog = new Forms.FolderBrowserDialog { SelectedPath = SelectedPath ?? "", ShowNewFolderButton = true })
			{
				var ownerWindow = new Forms.NativeWindow();
				if (owner != null)
					ownerWindow.AssignHandle(new WindowInteropHelper(owner).Handle);
				try
				{
					if (dialog.ShowDialog(ownerWindow) != Forms.DialogResult.OK)
						return false;
					SelectedPath = dialog.SelectedPath;
					return true;
				}
				finally
				{
					ownerWindow.ReleaseHandle();
				}
			}
		}
	}
}
