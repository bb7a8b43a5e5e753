// Stand-in for Word's object model (Microsoft.Office.Interop.Word) and Office's command bars
// (Microsoft.Office.Core) of the Office host: the active window, the selected text and the
// right-click menu entries that the host runs.
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Office.Core
{
	public enum MsoControlType
	{
		msoControlButton = 1
	}

	public delegate void _CommandBarButtonEvents_ClickEventHandler(CommandBarButton Ctrl, ref bool CancelDefault);

	public class CommandBarButton
	{
		public string Caption { get; set; }
		public string Tag { get; set; }
		public event _CommandBarButtonEvents_ClickEventHandler Click;

		/// <summary>
		/// The host's call when the entry is chosen.
		/// </summary>
		public void Execute()
		{
			bool cancelDefault = false;
			Click?.Invoke(this, ref cancelDefault);
		}
	}

	public class CommandBarControls : IEnumerable<CommandBarButton>
	{
		readonly List<CommandBarButton> controls = new List<CommandBarButton>();

		/// <summary>
		/// The arguments are ignored and a CommandBarButton is always added at the end, whereas
		/// Office creates a control of the given Type, places it before Before and honours
		/// Temporary.
		/// </summary>
		public CommandBarButton Add(MsoControlType Type, object Id = null, object Parameter = null, object Before = null, object Temporary = null)
		{
			var button = new CommandBarButton();
			controls.Add(button);
			return button;
		}

		public IEnumerator<CommandBarButton> GetEnumerator() => controls.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public class CommandBar
	{
		public string Name { get; internal set; }
		public CommandBarControls Controls { get; } = new CommandBarControls();
	}

	public class CommandBars
	{
		readonly Dictionary<string, CommandBar> bars = new Dictionary<string, CommandBar>();

		public CommandBar this[string name] => bars.TryGetValue(name, out var bar) ? bar : bars[name] = new CommandBar { Name = name };
	}
}

namespace Microsoft.Office.Interop.Word
{
	public class Window
	{
		public int Hwnd { get; set; }
	}

	public class Selection
	{
		public string Text { get; set; } = "";
	}

	public class Application
	{
		public Window ActiveWindow { get; set; } = new Window();
		public Selection Selection { get; } = new Selection();
		public Microsoft.Office.Core.CommandBars CommandBars { get; } = new Microsoft.Office.Core.CommandBars();
	}
}

namespace Microsoft.Office.Tools.Word
{
	public class ApplicationFactory : Microsoft.Office.Tools.Factory
	{
	}
}
