// Example host: does Office's part for one SyveTo add-in through the Office stand-in. It creates
// the add-in's ThisAddIn, starts it (ribbons and their Load, then Startup), shows a button for each
// ribbon button, Excel's sheet or Word's right-click entry, and the task panes that the add-in opens,
// and on close shuts the add-in down and ends the process, as Office does.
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
		var excelApp = new Microsoft.Office.Interop.Excel.Application();
		AddInBase addIn = kind == "excel"
			? new SyveTo.Excel.ThisAddIn(new Microsoft.Office.Tools.Excel.ApplicationFactory(), excelApp)
			: (AddInBase)new SyveTo.Word.ThisAddIn(new Microsoft.Office.Tools.Word.ApplicationFactory(), wordApp);

		var form = new Form { Text = "SyveTo in " + kind, Width = 1100, Height = 750 };
		var buttons = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
		var panes = new Panel { Dock = DockStyle.Right, Width = 450 };
		if (kind == "excel")
			form.Controls.Add(Sheet(excelApp));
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
		form.FormClosed += (s, e) => { addIn.ShutDown(); Environment.Exit(0); };
		Application.Run(form);
		return 0;
	}

	/// <summary>
	/// Excel's sheet: the first 30 rows and 10 columns of the stand-in's cells. Typed text goes into
	/// the cells, the selected block becomes the application's Selection, and a timer shows what the
	/// add-in writes back: values, font colours and (as a cell's tooltip) number formats.
	/// </summary>
	static DataGridView Sheet(Microsoft.Office.Interop.Excel.Application excel)
	{
		var sheet = excel.ActiveSheet as Microsoft.Office.Interop.Excel.Worksheet;
		var grid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, ColumnCount = 10, RowCount = 30 };
		foreach (DataGridViewColumn column in grid.Columns)
			column.HeaderText = ((char)('A' + column.Index)).ToString();
		foreach (DataGridViewRow row in grid.Rows)
			row.HeaderCell.Value = (row.Index + 1).ToString();
		grid.CellEndEdit += (s, e) => sheet.Cells[e.RowIndex + 1, e.ColumnIndex + 1].Value = grid[e.ColumnIndex, e.RowIndex].Value;
		grid.SelectionChanged += (s, e) =>
		{
			var cells = grid.SelectedCells.Cast<DataGridViewCell>().ToList();
			if (cells.Count > 0)
				excel.Selection = sheet.Range(cells.Min(c => c.RowIndex) + 1, cells.Min(c => c.ColumnIndex) + 1,
					cells.Max(c => c.RowIndex) + 1, cells.Max(c => c.ColumnIndex) + 1);
		};
		var timer = new Timer { Interval = 300, Enabled = true };
		timer.Tick += (s, e) =>
		{
			foreach (DataGridViewRow row in grid.Rows)
				foreach (DataGridViewCell cell in row.Cells)
				{
					if (cell.IsInEditMode) continue;
					var source = sheet.Cells[cell.RowIndex + 1, cell.ColumnIndex + 1];
					if (!Equals(cell.Value, source.Value)) cell.Value = source.Value;
					var color = System.Drawing.ColorTranslator.FromOle(Convert.ToInt32(source.Font.Color));
					if (cell.Style.ForeColor.ToArgb() != color.ToArgb()) cell.Style.ForeColor = color;
					var format = "" + source.NumberFormat;
					if (cell.ToolTipText != format) cell.ToolTipText = format;
				}
		};
		return grid;
	}
}
