/*
 * Task pane for composing SMS messages that carry per-row variables from the active Excel sheet. A
 * nested DataModel is the DataContext and holds the sender list, the row-1 column headers and the
 * user's choices; the handlers replace its collections and raise change notifications through it.
 * Senders come from the API when the pane loads and on refresh; adding a sender first shows an
 * input panel and stores the request as a deferred action that the OK button runs once. Results
 * and errors from background callbacks reach the UI through Exts.DispatchAction and the gdMessage
 * overlay.
 */
using Microsoft.Office.Interop.Excel;

using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;



using System.Collections.ObjectModel;



namespace SyveTo.Excel.Panes
{
    /// <summary>
    /// Interaction logic for SendVarSMS.xaml
    /// </summary>
    public partial class SendVarSMS : UserControl
    {
        /// <summary>
        /// Bindable state for the pane, with one property per piece of user input or server data.
        /// </summary>
        class DataModel : INotifyPropertyChanged
        {
            ObservableCollection<EndPoints.Sender> _Senders = new ObservableCollection<EndPoints.Sender>();
            EndPoints.Sender _SelectedSender; 
            ObservableCollection<string> _Columns = new ObservableCollection<string>();

            string _SelectedMobileNumColumn;
            bool _AllCells;
            /// <summary>
            /// Starts true while _AllCells starts false, and UnLogin restores these defaults by
            /// creating a new model.
            /// </summary>
            bool _SelectedCells = true;
            string _SelectedVarColumn;

            public event PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// Assigns and raises PropertyChanged every time, even when the new value equals the
            /// old one, so replacing a collection always refreshes its bindings.
            /// </summary>
            private void update<T>(string name, ref T f, T v)
            {
                f = v;
                if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(name));
            }

            public ObservableCollection<EndPoints.Sender> Senders
            {
                get
                {
                    return _Senders;
                }

                set
                {

                    update("Senders", ref _Senders, value);
                }
            }

            public EndPoints.Sender SelectedSender
            {
                get
                {
                    return _SelectedSender;
                }

                set
                {

                    update("SelectedSender", ref _SelectedSender, value);
                }
            }


            public ObservableCollection<string> Columns
            {
                get
                {
                    return _Columns;
                }

                set
                {

                    update("Columns", ref _Columns, value);
                }
            }

            public string SelectedMobileNumColumn
            {
                get
                {
                    return _SelectedMobileNumColumn;
                }

                set
                {

                    update("SelectedMobileNumColumn", ref _SelectedMobileNumColumn, value);
                }
            }

            public bool AllCells
            {
                get
                {
                    return _AllCells;
                }

                set
                {

                    update("AllCells", ref _AllCells, value);
                }
            }

            public bool SelectedCells
            {
                get
                {
                    return _SelectedCells;
                }

                set
                {

                    update("SelectedCells", ref _SelectedCells, value);
                }
            }
            public string SelectedVarColumn
            {
                get
                {
                    return _SelectedVarColumn;
                }

                set
                {

                    update("SelectedVarColumn", ref _SelectedVarColumn, value);
                }
            }
        }

        public SendVarSMS()
        {
            // The model is set before InitializeComponent, so it already exists when the XAML
            // elements are created.
            DataContext = new DataModel();
            InitializeComponent();

            // Loaded can fire again each time the pane is added back to the visual tree, and each
            // time it reloads the senders.
            this.Loaded += SendVarSMS_Loaded;
           
        }

        void SendVarSMS_Loaded(object sender, RoutedEventArgs e)
        {
            // Passing null as sender means no button is found, so the disable and re-enable steps
            // are skipped.
            btnRefreshSenders_Click(null, null);
        }


        static SendVarSMS instance;
        /// <summary>
        /// Lazily creates one shared pane on first access.
        /// </summary>
        public static SendVarSMS Instance
        {
            get
            {
                return instance ?? (instance = new SendVarSMS());
            }
        }

        DataModel Model
        {
            get
            {
                DataModel model = null;
                // The getter returns whatever the dispatched lambda has assigned to model by the
                // time it returns; otherwise it returns null.
                Exts.DispatchAction(this, () => model = DataContext as DataModel);
                return model;
            }
        } 
        

        /// <summary>
        /// Fills Columns with the row-1 text of each column up to the last used one and preselects
        /// the mobile-number column from the current selection.
        /// </summary>
        public void FillColumns()
        {
            try
            {
                // If the selection is not a Range, selection is null and reading Column throws;
                // the catch below then leaves the model as it was.
                var selection = Globals.ThisAddIn.Application.Selection as Range;
                // Zero-based index of the selection's first column, matching the Columns list
                // built from column 1. For a selection starting in column C (3), selectedIndex is 2, so
                // Columns[2], the header of C, is preselected.
                int selectedIndex = selection.Column - 1;


                var sheet = Globals.ThisAddIn.Application.ActiveSheet as Worksheet;
                // xlCellTypeLastCell gives the last used cell, so for data ending at F20
                // lastColumn is 6 and headers A1 through F1 are read.
                var lastColumn = sheet.Cells.SpecialCells(XlCellType.xlCellTypeLastCell, Type.Missing).Column;
                var cols = from i in Enumerable.Range(1, lastColumn)
                           let range = sheet.Cells[1, i]
                           let value = (range.Value ?? "").ToString()

                           select (string)value;


                Model.Columns = new ObservableCollection<string>(cols);


                // A selection to the right of the last used column gives an index past the end,
                // which clears the choice rather than throwing.
                if (selectedIndex >= 0 && selectedIndex < Model.Columns.Count)
                    Model.SelectedMobileNumColumn = Model.Columns[selectedIndex];
                else
                    Model.SelectedMobileNumColumn = null;
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Fetches the user's sender names and keeps the previously chosen sender when a sender
        /// with the same text comes back.
        /// </summary>
        private void btnRefreshSenders_Click(object sender, RoutedEventArgs e)
        {
            var li = Common.UI.OfficeAppInstance.LoginInfo;

            var req = new EndPoints.BaseReq() { pass = li.pass, user = li.user };

            var btn_snd = sender as System.Windows.Controls.Button;
            if (btn_snd != null) btn_snd.IsEnabled = false;

            // Runs when the request fails through the registered error handler: it shows the
            // message and re-enables the clicked button.
            Action<Exception> error = (error_) =>
            {
                ShowErrorMessage(error_.ErrorMessage());
                if (btn_snd != null) btn_snd.IsEnabled = true;
            };

            using (Common.UI.OfficeAppInstance.AddErrorHandler(req, error))
            {
                Common.UI.OfficeAppInstance.Api.GetUserSender(req).OnDone((err, res, text) =>
                {
                    // Only code 999 is handled as success; any other code leaves the current
                    // sender list untouched.
                    if (err != null || res.code != 999)
                    {
                        // assuming also showing/ handling error is made with the API !
                    }
                    else
                    {
                        var old = Model.SelectedSender;
                        Model.Senders = new ObservableCollection<EndPoints.Sender>(res.senders);

                        if (old != null)
                        {
                            // Matching is by text because the new list holds new objects; if no
                            // sender has the old text, FirstOrDefault gives null and the selection
                            // is cleared.
                            var s = (from x in res.senders
                                     where x.text == old.text
                                     select x).FirstOrDefault();

                            Model.SelectedSender = s;
                        }
                        else
                        {
                            Model.SelectedSender = null;
                        }
                    }//end else

                    // Runs on success and failure alike, so the button comes back after every
                    // response.
                    Exts.DispatchAction(this, () => { if (btn_snd != null) btn_snd.IsEnabled = true; });


                }).Start();//end
            }//end using
        }

        internal void UnLogin()
        {
            // A fresh model drops senders, columns and selections, and restores the default cell
            // options.
            DataContext = new DataModel();
        }

        private void lstVars_Click(object sender, MouseButtonEventArgs e)
        {
            var column = Model.SelectedVarColumn;

            if (column == null) return;
            // The doubled braces in the format give literal braces, so the column Name inserts "
            // {Name} " at the caret, replacing any selected text.
            tbxBody.SelectedText = string.Format(" {{{0}}} ", column);
        }

        private void btnPreview_Click(object sender, RoutedEventArgs e)
        {
			// IndexOf gives -1 when no mobile column is chosen or the name is absent, and several
			// empty headers share "" so the first one's index is used.
			var preview = new PreviewVarSMS(this.tbxBody.Text, Model.SelectedMobileNumColumn, Model.Columns.IndexOf(Model.SelectedMobileNumColumn),Model.AllCells)
			{
				WindowStartupLocation = WindowStartupLocation.CenterOwner,
				ShowInTaskbar = false,
				FlowDirection = FlowDirection.RightToLeft,
				Senders = Model.Senders,
				SelectedSender = Model.SelectedSender					
			};
			try
			{
				// Excel's active window handle becomes the dialog's owner; any failure here is
				// ignored and the dialog still opens.
				dynamic owner = Globals.ThisAddIn.Application.ActiveWindow;
				var helper = new WindowInteropHelper(preview);
				helper.Owner = new IntPtr(owner.Hwnd);
			}
			catch { }
			preview.ShowDialog();
        }

        private void btnFixNumbers_Click(object sender, RoutedEventArgs e)
        {
            TweetsRibbon.ShowFixNumbers();
        }

        void AddNewSender()
        {
            // Stores the request instead of sending it; btnDoNewSender_Click runs it, so
            // tbxNewSender.Text is read only after the user presses OK.
            onAddNewSenderOK = () =>
            {
                
                var li = Common.UI.OfficeAppInstance.LoginInfo;
                var req = new EndPoints.NewSenderReq()
                {
                    pass = li.pass,
                    sendertext = tbxNewSender.Text,
                    user = li.user,
                };

                Action<Exception> error_act = er =>
                {
                    ShowErrorMessage(er.ErrorMessage());
                };

                // The wait overlay covers the pane until the callback below fades it out, or until
                // ShowErrorMessage collapses it.
                Exts.Fade(gdWait, true, 0);

                using (Common.UI.OfficeAppInstance.AddErrorHandler(req, error_act))
                {
                    Common.UI.OfficeAppInstance.Api.NewSender(req).OnDone((err, res, text) =>
                    {
                        if (err != null)
                        {
                            error_act(err);
                        }
                        else if (res.code != 999)
                        {
                            string error_message;
                            // Codes missing from the NewSender table fall back to a generic
                            // message in the current language.
                            if (!Common.UI.Panes.ErrorCodes.NewSender.TryGetValue(res.code, out error_message))
                            {
                                error_message = !isAr ?
                                    "An error occurred while trying to request new sender name" :
                                    "حدث خطأ عند محاولة طلب اسم مرسل جديد !";
                            }

                            ShowErrorMessage(error_message);
                        }
                        else
                        {
                            ShowErrorMessage(isAr ?
                                   "تم تنفيذ طلبك بنجاح !" :
                                   "Your request executed successfully");
                            // On success the sender list reloads on the UI thread so the new name
                            // can appear.
                            Exts.DispatchAction(this, () => btnRefreshSenders_Click(null, null));
                        }

                        Exts.Fade(gdWait, false, 0);
                    }).Start();
                }
            };

            Exts.Fade(gdAddNewSender, true, 0);
        }

        /// <summary>
        /// Holds the pending new-sender request between showing the input panel and pressing OK.
        /// </summary>
        Action onAddNewSenderOK;

        bool isAr { get { return Common.UI.Panes.UI.LangueFlag.Instance.IsArabic; } }
        /// <summary>
        /// Also used for success text; it hides the wait overlay at once before showing the message
        /// overlay.
        /// </summary>
        void ShowErrorMessage(string error)
        {
            Exts.DispatchAction(this, () =>
            {
                gdWait.Visibility = System.Windows.Visibility.Collapsed;
                gdWait.Opacity = 0;
                tbxMessage.Text = error;
                Exts.Fade(gdMessage, true, 0);
            });
        }

        private void btnCancelNewSender_Click(object sender, RoutedEventArgs e)
        {
            Exts.Fade(gdAddNewSender, false, 0);
        }

        private void btnDoNewSender_Click(object sender, RoutedEventArgs e)
        {
            // The action is taken and cleared before it runs, so a second OK click sends nothing
            // until AddNewSender sets it again.
            var onOk = onAddNewSenderOK; onAddNewSenderOK = null;

            Exts.Fade(gdAddNewSender, false, 0);

			

			if (onOk != null) onOk();
        }

        private void btnMessageYes_Click(object sender, RoutedEventArgs e)
        {
            Exts.Fade(gdMessage, false, 0);
        }

        private void btnAddSenders_Click(object sender, RoutedEventArgs e)
        {
            AddNewSender();
        }
    }
}
