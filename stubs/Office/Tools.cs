// Stand-in for the VSTO add-in runtime (Microsoft.Office.Tools) of the Office host: the add-in base
// with its Startup and Shutdown, the factories, and task panes that hold their WinForms control.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;

namespace Microsoft.Office.Tools
{
	public class Factory
	{
		readonly RibbonFactory ribbonFactory = new RibbonFactory();
		public RibbonFactory GetRibbonFactory() => ribbonFactory;
	}

	public class CustomTaskPane
	{
		bool visible;
		internal CustomTaskPane(UserControl control, string title, object window)
		{
			Control = control;
			Title = title;
			Window = window;
		}

		public UserControl Control { get; }
		public string Title { get; }
		public dynamic Window { get; }
		public int Width { get; set; }
		public event EventHandler VisibleChanged;
		public bool Visible
		{
			get => visible;
			set
			{
				if (visible == value) return;
				visible = value;
				VisibleChanged?.Invoke(this, EventArgs.Empty);
			}
		}
	}

	public class CustomTaskPaneCollection : IEnumerable<CustomTaskPane>
	{
		readonly List<CustomTaskPane> panes = new List<CustomTaskPane>();

		public CustomTaskPane Add(UserControl control, string title, object window)
		{
			var pane = new CustomTaskPane(control, title, window);
			panes.Add(pane);
			return pane;
		}

		public bool Remove(CustomTaskPane pane)
		{
			pane.Visible = false;
			return panes.Remove(pane);
		}

		public IEnumerator<CustomTaskPane> GetEnumerator() => panes.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	/// <summary>
	/// The add-in as the host sees it: the host creates it, calls StartUp (ribbons first, then the
	/// Startup event) and ShutDown.
	/// </summary>
	public abstract class AddInBase
	{
		protected AddInBase(Factory factory)
		{
		}

		public CustomTaskPaneCollection CustomTaskPanes { get; } = new CustomTaskPaneCollection();
		public event EventHandler Startup;
		public event EventHandler Shutdown;

		protected virtual IRibbonExtension[] CreateRibbonObjects() => new IRibbonExtension[0];

		public IRibbonExtension[] StartUp()
		{
			var ribbons = CreateRibbonObjects();
			foreach (var ribbon in ribbons)
				(ribbon as RibbonBase)?.OnLoad();
			Startup?.Invoke(this, EventArgs.Empty);
			return ribbons;
		}

		public void ShutDown() => Shutdown?.Invoke(this, EventArgs.Empty);
	}
}

namespace Microsoft.Office.Tools.Excel
{
	public class ApplicationFactory : Factory
	{
	}
}
