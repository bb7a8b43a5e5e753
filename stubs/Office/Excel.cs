// Stand-in for Excel's object model (Microsoft.Office.Interop.Excel) of the Office host: one
// application whose sheet is an in-memory grid of cells, with a selection and a last used cell.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Office.Interop.Excel
{
	public enum XlCellType
	{
		xlCellTypeLastCell = 11
	}

	public class Window
	{
		public int Hwnd { get; set; }
	}

	public class Application
	{
		public Application()
		{
			ActiveSheet = new Worksheet();
			Selection = ActiveSheet.Cells[1, 1];
		}

		public dynamic ActiveSheet { get; set; }
		public object Selection { get; set; }
		public dynamic ActiveWindow { get; set; } = new Window();
	}

	public class Worksheet
	{
		internal readonly Dictionary<(int row, int column), object> Values = new Dictionary<(int, int), object>();
		internal readonly Dictionary<(int row, int column), object> NumberFormats = new Dictionary<(int, int), object>();
		internal readonly Dictionary<(int row, int column), object> FontColors = new Dictionary<(int, int), object>();
		internal readonly Dictionary<int, object> ColumnWidths = new Dictionary<int, object>();

		public Range Cells => new Range(this, 1, 1, 1048576, 16384);

		/// <summary>
		/// The block from (row1, column1) to (row2, column2), for a host that selects cells.
		/// </summary>
		public Range Range(int row1, int column1, int row2, int column2) => new Range(this, row1, column1, row2, column2);
	}

	/// <summary>
	/// A block of cells of a sheet; a cell is a block of one. Enumerating it gives its cells row by
	/// row.
	/// </summary>
	public class Range : IEnumerable
	{
		readonly Worksheet sheet;
		readonly int lastRow, lastColumn;

		internal Range(Worksheet sheet, int row, int column, int lastRow, int lastColumn)
		{
			this.sheet = sheet;
			Row = row;
			Column = column;
			this.lastRow = lastRow;
			this.lastColumn = lastColumn;
		}

		public int Row { get; }
		public int Column { get; }
		public Range Cells => this;

		/// <summary>
		/// The cell at (row, column) counted from this block's first cell, both from 1.
		/// </summary>
		public Range this[int row, int column] => new Range(sheet, Row + row - 1, Column + column - 1, Row + row - 1, Column + column - 1);

		public object Value
		{
			get => sheet.Values.TryGetValue((Row, Column), out var value) ? value : null;
			set
			{
				if (value == null || value as string == "") sheet.Values.Remove((Row, Column));
				else sheet.Values[(Row, Column)] = value;
			}
		}

		public object NumberFormat
		{
			get => sheet.NumberFormats.TryGetValue((Row, Column), out var format) ? format : "General";
			set => sheet.NumberFormats[(Row, Column)] = value;
		}

		public object ColumnWidth
		{
			get => sheet.ColumnWidths.TryGetValue(Column, out var width) ? width : 8.43;
			set => sheet.ColumnWidths[Column] = value;
		}

		public Font Font => new Font(sheet, (Row, Column));

		public Range SpecialCells(XlCellType type, object value = null)
		{
			var used = sheet.Values.Keys;
			int row = used.Count == 0 ? 1 : used.Max(k => k.row), column = used.Count == 0 ? 1 : used.Max(k => k.column);
			return this.sheet.Cells[row, column];
		}

		public IEnumerator GetEnumerator()
		{
			for (int r = Row; r <= lastRow; r++)
				for (int c = Column; c <= lastColumn; c++)
					yield return sheet.Cells[r, c];
		}
	}

	/// <summary>
	/// The font of one cell; only its colour is kept.
	/// </summary>
	public class Font
	{
		readonly Worksheet sheet;
		readonly (int, int) cell;

		internal Font(Worksheet sheet, (int, int) cell)
		{
			this.sheet = sheet;
			this.cell = cell;
		}

		public object Color
		{
			get => sheet.FontColors.TryGetValue(cell, out var color) ? color : 0;
			set => sheet.FontColors[cell] = value;
		}
	}
}
