// Stand-in for the VSTO ribbon runtime (Microsoft.Office.Tools.Ribbon) of the Office host: ribbon
// controls keep their values and raise their events; the host raises Load and Click.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace Microsoft.Office.Core
{
	public enum RibbonControlSize
	{
		RibbonControlSizeRegular,
		RibbonControlSizeLarge
	}
}

namespace Microsoft.Office.Tools.Ribbon
{
	public class RibbonControlEventArgs : EventArgs
	{
		public RibbonControl Control { get; internal set; }
	}

	public class RibbonUIEventArgs : EventArgs
	{
	}

	public delegate void RibbonControlEventHandler(object sender, RibbonControlEventArgs e);
	public delegate void RibbonUIEventHandler(object sender, RibbonUIEventArgs e);

	public interface IRibbonExtension
	{
	}

	public interface IRibbonUI
	{
		void ActivateTab(string controlId);
	}

	public class RibbonControlId
	{
		public string CustomId { get; internal set; }
	}

	public abstract class RibbonComponent : Component
	{
		public string Name { get; set; }
		public string Label { get; set; }
		public bool Visible { get; set; } = true;
		/// <summary>
		/// The layout calls do nothing in this stub, whereas VSTO suspends and resumes the
		/// component's layout logic with them.
		/// </summary>
		public void SuspendLayout() { }
		public void ResumeLayout(bool performLayout) { }
		public void PerformLayout() { }
	}

	public abstract class RibbonControl : RibbonComponent
	{
		public bool Enabled { get; set; } = true;
	}

	public class RibbonLabel : RibbonControl
	{
	}

	public class RibbonButton : RibbonControl
	{
		public Microsoft.Office.Core.RibbonControlSize ControlSize { get; set; }
		public Image Image { get; set; }
		public bool ShowImage { get; set; }
		public event RibbonControlEventHandler Click;

		/// <summary>
		/// The host's call when the button is pressed; a disabled button does nothing.
		/// </summary>
		public void PerformClick()
		{
			if (Enabled)
				Click?.Invoke(this, new RibbonControlEventArgs { Control = this });
		}
	}

	public class RibbonGroup : RibbonComponent
	{
		public IList<RibbonControl> Items { get; } = new List<RibbonControl>();
	}

	public class RibbonTab : RibbonComponent
	{
		public IList<RibbonGroup> Groups { get; } = new List<RibbonGroup>();
		public RibbonControlId ControlId => new RibbonControlId { CustomId = Name };
	}

	public class RibbonFactory
	{
		internal readonly List<RibbonBase> Ribbons = new List<RibbonBase>();
		public RibbonTab CreateRibbonTab() => new RibbonTab();
		public RibbonGroup CreateRibbonGroup() => new RibbonGroup();
		public RibbonLabel CreateRibbonLabel() => new RibbonLabel();
		public RibbonButton CreateRibbonButton() => new RibbonButton();
	}

	public class RibbonBase : Component, IRibbonExtension
	{
		class TabActivator : IRibbonUI
		{
			public string ActiveTab { get; private set; }
			/// <summary>
			/// This stub only records the id, whereas in Office ActivateTab switches the ribbon to
			/// that tab.
			/// </summary>
			public void ActivateTab(string controlId) => ActiveTab = controlId;
		}

		public RibbonBase(RibbonFactory factory)
		{
			Factory = factory;
			factory.Ribbons.Add(this);
		}

		public RibbonFactory Factory { get; }
		public string Name { get; set; }
		public string RibbonType { get; set; }
		public IList<RibbonTab> Tabs { get; } = new List<RibbonTab>();
		public IRibbonUI RibbonUI { get; } = new TabActivator();
		public event RibbonUIEventHandler Load;
		public void SuspendLayout() { }
		public void ResumeLayout(bool performLayout) { }

		/// <summary>
		/// The host's call once the ribbon is shown.
		/// </summary>
		public void OnLoad() => Load?.Invoke(this, new RibbonUIEventArgs());
	}

	public class RibbonCollectionBase
	{
		readonly RibbonFactory factory;

		protected RibbonCollectionBase(RibbonFactory factory)
		{
			this.factory = factory;
		}

		protected T GetRibbon<T>() where T : RibbonBase => factory.Ribbons.OfType<T>().FirstOrDefault();
	}
}
