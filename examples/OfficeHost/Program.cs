// Example host: does Office's part for one SyveTo add-in through the Office stand-in. It creates
// the add-in's ThisAddIn, starts it (ribbons and their Load, then Startup), shows a button for each
// ribbon button and the task panes that the add-in opens, and shuts the add-in down on close.
// Usage: OfficeHost excel|word. It needs WPF and WinForms, so it runs on Windows only.
using System;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Tools;
using Microsoft.Office.Tools.Ribbon;

static class Program
{
	[STAThread]
	static int Main(string[] args)
	{
		var kind = args.FirstOrDefault()?.ToLowerInvariant();
		if (kind != "excel" && kind != "word")
		{
			Console.Error.WriteLine("usage: OfficeHost excel|word");
			return 2;
		}
		// The panes' pack URIs need a WPF application in the process.
		new System.Windows.Application { ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown };
		Application.EnableVisualStyles();

		var wordApp = new Microsoft.Office.Interop.Word.Application();
		AddInBase addIn = kind == "excel"
			? new SyveTo.Excel.ThisAddIn(new Microsoft.Office.Tools.Excel.ApplicationFactory(), new Microsoft.Office.Interop.Excel.Application())
			: (AddInBase)new SyveTo.Word.ThisAddIn(new Microsoft.Office.Tools.Word.ApplicationFactory(), wordApp);

		var form = new Form { Text = "SyveTo in " + kind, Width = 1100, Height = 750 };
		var buttons = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
		var panes = new Panel { Dock = DockStyle.Right, Width = 450 };
		form.Controls.Add(panes);
		form.Controls.Add(buttons);

		form.Load += (s, e) =>
		{
			foreach (var ribbon in addIn.StartUp().OfType<RibbonBase>())
				foreach (var item in ribbon.Tabs.SelectMany(t => t.Groups).SelectMany(g => g.Items).OfType<RibbonButton>())
				{
					var button = new Button { AutoSize = true };
					button.Click += (b, c) => item.PerformClick();
					buttons.Controls.Add(button);
					var timer = new Timer { Interval = 300, Enabled = true };
					timer.Tick += (t, c) => { button.Text = item.Label; button.Enabled = item.Enabled; button.Visible = item.Visible; };
				}
			if (kind == "word")
			{
				var selection = new TextBox { Width = 250, Text = "Text selected in the document" };
				buttons.Controls.Add(selection);
				foreach (var entry in wordApp.CommandBars["Text"].Controls)
				{
					var button = new Button { AutoSize = true, Text = "Right-click: " + entry.Caption };
					button.Click += (b, c) => { wordApp.Selection.Text = selection.Text; entry.Execute(); };
					buttons.Controls.Add(button);
				}
			}
			var paneTimer = new Timer { Interval = 300, Enabled = true };
			paneTimer.Tick += (t, c) =>
			{
				var shown = addIn.CustomTaskPanes.Where(p => p.Visible).Select(p => p.Control).FirstOrDefault();
				if (panes.Controls.Count == 1 && panes.Controls[0] == shown) return;
				panes.Controls.Clear();
				if (shown != null) panes.Controls.Add(shown);
			};
		};
		form.FormClosed += (s, e) => addIn.ShutDown();
		Application.Run(form);
		return 0;
	}
}
