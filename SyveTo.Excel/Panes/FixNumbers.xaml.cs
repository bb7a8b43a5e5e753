/*
 * Cleans up numeric text in the selected Excel cells. The button handler walks each selected cell
 * from row 2 up to the sheet's last used row. It strips a leading 0, 00 or +, can remove every
 * non-digit, prepends a prefix to short values, applies a fixed-width zero number format and
 * colours the font. Each step is switched by a nested Model that is the control's DataContext and
 * is read afresh for every cell.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.CSharp;

namespace SyveTo.Excel.Panes
{
    /// <summary>
    /// Interaction logic for FixNumbers.xaml
    /// </summary>
    public partial class FixNumbers : UserControl
    {
        /// <summary>
        /// Returns null if the DataContext is later replaced by anything other than a Model.
        /// </summary>
        public Model DataModel { get { return this.DataContext as Model; } }

        public FixNumbers()
        {
            // The Model is assigned before InitializeComponent, so the XAML loads with its data
            // context already in place.
            this.DataContext = new Model();
           InitializeComponent();
        }

        static FixNumbers _instance;
        /// <summary>
        /// Created on first access and reused afterwards, so the Model settings persist between
        /// uses of the pane.
        /// </summary>
        public static FixNumbers Instance { get { return _instance ?? (_instance = new FixNumbers()); } }

        private void btnCorrect_Click(object sender, RoutedEventArgs e)
        {
            var selection = Globals.ThisAddIn.Application.Selection as Microsoft.Office.Interop.Excel.Range;
            Microsoft.Office.Interop.Excel.Worksheet currentSheet = Globals.ThisAddIn.Application.ActiveSheet;
            // The last used cell's row bounds the loop, so selecting whole columns stops at the
            // data instead of visiting every sheet row.
            int lastRow = currentSheet.Cells.SpecialCells(Microsoft.Office.Interop.Excel.XlCellType.xlCellTypeLastCell).Row;
            foreach (var item in selection.Cells)
            {
                

                try
                {
                    int row = (item as Microsoft.Office.Interop.Excel.Range).Row;
                    int col = (item as Microsoft.Office.Interop.Excel.Range).Column;

                    // Row 1 is never changed.
                    if (row < 2)
                        continue;

                    if (row > lastRow)
                        break;

                    Microsoft.Office.Interop.Excel.Range cell = currentSheet.Cells[row, col];

                    // An empty cell gives "", and Substring(0, 1) then throws; the empty catch
                    // skips that cell.
                    string val = (cell.Value ?? "").ToString();
                    string action = val.Substring(0, 1);

                    // Both checks test the original first character. "+0123" loses only the plus,
                    // while "000123" loses one zero here and two more below, giving "123".
                    if (action == "0" && DataModel.RemoveZeros)
                        cell.Value = val = val.Substring(1);

                    if (action == "+" && DataModel.RemovePlusSign)
                        cell.Value = val = val.Substring(1);

                    // A value left shorter than two characters throws here and is skipped, keeping
                    // any changes already written.
                    action = val.Substring(0, 2);

                    if (action == "00" && DataModel.RemoveZeros)
                        cell.Value = val = val.Substring(2);

                    int validLength = DataModel.ValidationLength;

                    // Every run of non-digits is removed, so "12-34 ab" becomes "1234".
                    if (DataModel.RemoveSymbolsAndLetters)
                        cell.Value = val = System.Text.RegularExpressions.Regex.Replace(val, "[^0-9]+", "");


                    // With the defaults, "501234567" is 9 long, shorter than 12, and becomes
                    // "972501234567". The prefix is joined to cell.Value, which normally already
                    // holds val.
                    if (val.Length < validLength && DataModel.ValidateLength && DataModel.AddNationalAbb)
                        cell.Value = val = DataModel.NationalAbb.ToString() + cell.Value;

                    cell.ColumnWidth = 15;

                    // A value of exactly the valid length gets a format of that many zeros, e.g.
                    // 12 gives "000000000000". val is then re-read from the cell, so the checks
                    // below see what the cell now holds.
                    if (val.Length == validLength)
                    {
                        string numberFormat = "";

                        for (int i = 1; i <= validLength; i++)
                            numberFormat += "0";

                        cell.NumberFormat = numberFormat;

                        val = (cell.Value ?? "").ToString();
                    }

                    var digitsOnly = new System.Text.RegularExpressions.Regex("^[0-9]+$");

                    // Green is set first, and the red check below overwrites it, so only cells
                    // that pass the checks stay green.
                    if (DataModel.ColorizeCorrect)
                        cell.Font.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.Green);

                    // A cell counts as wrong if its length differs from ValidationLength or it
                    // holds anything but digits.
                    if ((val.Length != validLength || !digitsOnly.IsMatch(val)) &&  DataModel.ColorizeWrong)
                    {
                        cell.Font.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.Red);
                    }
                }
                catch
                {
                    
                }
            }
        }

        /// <summary>
        /// Holds the options the handler reads. Each setter raises PropertyChanged so that bindings
        /// refresh.
        /// </summary>
        public class Model : INotifyPropertyChanged
        {
            /// <summary>
            /// The event is raised on every set, even when the value is unchanged.
            /// </summary>
            private void update<T>(string name, ref T f, T  v)
            {
                f = v;
                if (this.PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs(name));
            }

            #region Props

            private bool _RemoveZeros = true;
            public bool RemoveZeros
            {
                get
                {
                    return _RemoveZeros;
                }

                set
                {
                    update("RemoveZeros", ref _RemoveZeros, value);
                }
            }

            private bool _RemovePlusSign = true;
            public bool RemovePlusSign
            {
                get
                {
                    return _RemovePlusSign;
                }

                set
                {
                    update("RemovePlusSign", ref _RemovePlusSign, value); 
                }
            }

            private bool _RemoveSymbolsAndLetters = true;
            public bool RemoveSymbolsAndLetters
            {
                get
                {
                    return _RemoveSymbolsAndLetters;
                }

                set
                {
                   update("RemoveSymbolsAndLetters", ref _RemoveSymbolsAndLetters, value);
                }
            }

            private bool _AddNationalAbb = true;
            public bool AddNationalAbb
            {
                get
                {
                    return _AddNationalAbb;
                }

                set
                {
                   update("AddNationalAbb", ref _AddNationalAbb, value);
                }
            }

            /// <summary>
            /// Prepended as its decimal digits when AddNationalAbb and ValidateLength are both
            /// true.
            /// </summary>
            private int _NationalAbb = 972;
            public int NationalAbb
            {
                get
                {
                    return _NationalAbb;
                }

                set
                {
                    update("NationalAbb", ref _NationalAbb, value);
                }
            }

            private bool _ValidateLength = true;
            public bool ValidateLength
            {
                get
                {
                    return _ValidateLength;
                }

                set
                {
                    update<bool>("ValidateLength", ref _ValidateLength, value);
                }
            }

            /// <summary>
            /// The target digit count. It is used for the prefix check, the zero format and the
            /// wrong-colour test.
            /// </summary>
            private int _ValidationLength = 12;
            public int ValidationLength
            {
                get
                {
                    return _ValidationLength;
                }

                set
                {
                    update<int>("ValidationLength", ref _ValidationLength, value);
                }
            }

            private bool _ColorizeCorrect = true;
            public bool ColorizeCorrect
            {
                get
                {
                    return _ColorizeCorrect;
                }

                set
                {
                    update<bool>("ColorizeCorrect", ref _ColorizeCorrect, value);
                }
            }

            private bool _ColorizeWrong = true;
            public bool ColorizeWrong
            {
                get
                {
                    return _ColorizeWrong;
                }

                set
                {
                    update<bool>("ColorizeWrong", ref _ColorizeWrong, value);
                }
            }

            #endregion

            public event PropertyChangedEventHandler PropertyChanged;
        }
    }
}
