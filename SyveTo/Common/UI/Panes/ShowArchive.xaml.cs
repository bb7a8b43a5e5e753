using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using SyveTo.EndPoints;

namespace SyveTo.Common.UI.Panes
{
    /// <summary>
    /// The Reports pane: the messages this account has sent, from the gateway's archive.
    /// </summary>
    public partial class ShowArchive : UserControl
    {
        static ShowArchive instance;
        public static ShowArchive Instance { get { return instance ?? (instance = new ShowArchive()); } }

        bool isAr { get { return UI.LangueFlag.Instance.IsArabic; } }

        public ShowArchive()
        {
            InitializeComponent();
            // Loaded fires each time the pane enters the visual tree, so the archive reloads every
            // time the pane is shown again.
            Loaded += (a, c) => RefreshArchive();
        }

        public void UnLogin()
        {
            // Clears the grid so the previous account's messages are not left on screen after
            // logout.
            gdArchive.ItemsSource = null;
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshArchive();
        }

        private void btnDismissMessage_Click(object sender, RoutedEventArgs e)
        {
            gdMessage.Fade(false, 0);
        }

        void ShowErrorMessage(string response)
        {
            this.DispatchAction(() =>
            {
                gdWait.Visibility = Visibility.Hidden;
                gdWait.Opacity = 0;
                tbxMessage.Text = response;
                gdMessage.Fade(true, 0);
            });
        }

        /// <summary>
        /// Loads the archive of the logged-in account; nothing is asked before a login.
        /// </summary>
        void RefreshArchive()
        {
            var login = OfficeAppInstance.LoginInfo;
            if (login == null) return;
            var req = new GetArchiveReq { user = login.user, pass = login.pass };
            var st = DateTime.UtcNow;
            // Also registered as the request's error handler below; either way it must hide the
            // wait overlay shown before the call.
            Action<Exception> errHandler = error =>
            {
                ShowErrorMessage(error == null ? null : error.ErrorMessage());
                gdWait.Fade(false, 0);
            };
            gdWait.Fade(true, 0);
            using (OfficeAppInstance.AddErrorHandler(req, errHandler))
            {
                OfficeAppInstance.Api.GetArchive(req).OnDone((error, value, text) =>
                {
                    // Keeps the overlay from flashing: an answer after 0.3 s keeps it up about 1.3
                    // s, while one after 1.2 s adds no delay.
                    if (DateTime.UtcNow.Subtract(st).TotalSeconds < 1.1)
                        Thread.Sleep(1000);
                    string msg;
                    if (error != null)
                        ShowErrorMessage(error.ErrorMessage());
                    else if (value.code == 999)
                        this.DispatchAction(() =>
                        {
                            gdArchive.ItemsSource = value.messages;
                            gdWait.Fade(false, 0);
                        });
                    else
                        ShowErrorMessage(ErrorCodes.ArchiveErrorCodes.TryGetValue(value.code, out msg) ? msg :
                            (isAr ? "حدث خطأ عند محاولة عرض التقارير" : "An error occurred while trying to load the reports").AppendLine(value.msg));
                }).Start();
            }
        }
    }
}
