/*
 * Serves as the add-in's Office app inside Excel workbook windows, using a ribbon tab that opens
 * one task pane at a time, switches between logged-in and logged-out states, and reads cell values
 * from the active sheet. Each pane hosts a shared WPF control inside a WinForms ElementHost, and
 * existing panes are torn down before a new one is added. Login state is simply whether
 * OfficeAppInstance.LoginInfo is non-null, and button enablement and labels are recomputed from it
 * after each change. Balance refreshes run through the API, and their results reach the ribbon
 * controls through DispatchAction. Load must run first, because it sets the static instance, the
 * Dispatcher and the app registration that the rest relies on.
 */
using Microsoft.Office.Tools.Ribbon;
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Tools;
using SyveTo.Common.UI.Panes;
using System.Windows.Controls;

using SyveTo.EndPoints;
using SyveTo.Common.UI;
using System.Timers;
using System.Windows;
using SyveTo.Excel.Panes;
using SyveTo.Excel.Properties;
using SyveTo.Common.UI.Panes.UI;

namespace SyveTo.Excel
{
    public partial class TweetsRibbon : RibbonBase, IOfficeApp
    {
        /// <summary>
        /// Set in Load. ShowFixNumbers and the version checks read it, so they depend on Load
        /// having run.
        /// </summary>
        static TweetsRibbon instance;
        /// <summary>
        /// Set only by RaiseInvalidVersion and never cleared here. While it is true, the login pane
        /// will not open.
        /// </summary>
        bool isInvalidVersion;
        /// <summary>
        /// Last login response. A successful balance refresh writes the new balance back into it.
        /// </summary>
        LoginResponse userInfo;

        /// <summary>
        /// Captured in Load. DispatchAction sends every UI update through it.
        /// </summary>
        public System.Threading.SynchronizationContext Dispatcher { get; private set; }

        /// <summary>
        /// Runs on the UI thread when Excel shows the ribbon: this ribbon becomes the add-in's
        /// Office app, and its labels take the language flag now and follow it.
        /// </summary>
        private void TweetsRibbon_Load(object sender, RibbonUIEventArgs e)
        {
            instance = this;
            // Load runs on the UI thread, so its current context is the one to capture. A fresh
            // WinForms context stands in when none is installed yet.
            Dispatcher = System.Threading.SynchronizationContext.Current ?? new WindowsFormsSynchronizationContext();
            OfficeAppInstance.Instance = this;
            LangueFlag.Instance.OnUpdate += isArabic => ChangeLanguage();
            // Applied once here so the labels match the flag before any change event is raised.
            ChangeLanguage();
        }

        /// <summary>
        /// Excel offers no contact source, so the sequence is empty.
        /// </summary>
        public IEnumerable<OutlookContact> OutlookContacts()
        {
            yield break;
        }

        public IntPtr ActiveWindowHandle
        {
            // Reads the window handle through late binding. Any failure, such as no active window,
            // yields IntPtr.Zero instead of an exception.
            get { try {return new IntPtr((Globals.ThisAddIn.Application.ActiveWindow as dynamic).Hwnd); } catch { return IntPtr.Zero; } }
        }
        public void DispatchAction(Action act)
        {
            // Send is synchronous, so the caller waits until act has finished on the captured
            // context.
            Dispatcher.Send(state => act(), null);
        }

        bool isLoggedIn { get { return OfficeAppInstance.LoginInfo != null; } }
        public bool IsExcel { get { return true; } }
        public bool IsOutlook { get { return false; } }

        public void ShowLoginState(bool saved, BaseReq loginInfo, LoginResponse response)
        {
            // LoginInfo must be set first, because ChangeButtonsState and SetLoginButtonLabel both
            // read isLoggedIn. Only user and pass are copied into a new request object.
            OfficeAppInstance.LoginInfo = new BaseReq { pass = loginInfo.pass, user = loginInfo.user };
            this.ChangeButtonsState();
            this.RibbonUI.ActivateTab(this.SyveTo.ControlId.CustomId);
            this.userInfo = response;
            btnLogin.Image = Resources.logout;
            SetLoginButtonLabel();
            lblBalance.Label = string.Format("الرصيد : {0}", response.balance);
            lblUserName.Label = string.Format("الاسم : {0}", response.name);
            btnBALANCE.Label = response != null ? Exts.ToStrEx(response.balance) : null;
            btnUSER.Label = loginInfo != null ? Exts.ToStrEx(loginInfo.user) : null;
            
            // The balance group is shown only while logged in. Logging out hides it again.
            grpBALANCE.Visible = true;
            // Closes every pane, including the login pane that led here.
            this.HideAllPanes();
        }
       
       
        /// <summary>
        /// Opens the login pane and asks it to load stored credentials, unless the version was
        /// flagged invalid.
        /// </summary>
        private void ShowLogin()
        {
            if (instance.isInvalidVersion) return;
            ShowControl(Login.Instance, 410, "تسجيل الدخول");
            Login.Instance.GetSavedLogin();
        }

        private void HideAllPanes()
        {
            // The list is a snapshot, because HidePane removes panes from the collection while
            // this loop runs.
            foreach (var pane in Globals.ThisAddIn.CustomTaskPanes.ToList()) 
            {
                try
                {
                    pane.Visible = false;
                    HidePane(pane);
                }
                catch  
                {

                }
            }
            // A second pass removes anything the first pass left in the collection.
            var removePanes = Globals.ThisAddIn.CustomTaskPanes.ToList();
            foreach (var item in removePanes)
                Globals.ThisAddIn.CustomTaskPanes.Remove(item);
        }

        /// <summary>
        /// Each step has its own try, so a failing step, for example on a pane already disposed,
        /// does not stop the next one. Clearing the controls detaches the ElementHost before the
        /// pane is removed.
        /// </summary>
        public void HidePane(Microsoft.Office.Tools.CustomTaskPane pane)
        {

            try
            {
                pane.Visible = false;
            }
            catch
            {

            }
            try
            {
                pane.Control.Controls.Clear();
            }
            catch
            {

            }
            try
            {
                Globals.ThisAddIn.CustomTaskPanes.Remove(pane);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Shows control in a pane on the active window. If a visible pane there already hosts the
        /// same control, nothing changes. Hidden panes are torn down during the scan; then all
        /// panes are removed and a single new one is built. Any exception is logged through
        /// DumpError, not passed to the caller.
        /// </summary>
        void ShowControl(System.Windows.Controls.UserControl control, int width, string title)
        {
            try
            {
                title = "SyveTo";
                dynamic activeWindow = Globals.ThisAddIn.Application.ActiveWindow;
                dynamic paneWindow = activeWindow;
                foreach (var pane in Globals.ThisAddIn.CustomTaskPanes.ToList())
                {

                    try
                    {
                        if (pane.Visible)
                        {
                            paneWindow = pane.Window;

                            // A pane counts as being on the active window when it is the same
                            // object or has the same window handle.
                            if (paneWindow == activeWindow || paneWindow.Hwnd == activeWindow.Hwnd)
                            {
                                // A pane whose first control is not an ElementHost gives a null
                                // host. The inner catch then skips that pane.
                                var host = pane.Control.Controls[0] as System.Windows.Forms.Integration.ElementHost;
                                if (host.Child == control)
                                {
                                    // Clicking the button for a pane that is already open leaves
                                    // that pane as it is.
                                    return;
                                }

                            }


                        }
                        else
                        {
                            // A pane that is no longer visible, whatever hid it, is disposed here
                            // so such panes do not accumulate.
                            HidePane(pane);

                        }

                    }
                    catch
                    {

                    }
                }
                // The shared control may still be inside the panel of an earlier host. A WPF
                // element can have only one parent, so the panel is emptied before the control is
                // given to a new ElementHost.
                DockPanel panel = control.Parent as DockPanel;
                if (panel != null) panel.Children.Clear();

                // Guarantees at most one pane exists once the new one is added.
                HideAllPanes();

                Microsoft.Office.Tools.CustomTaskPane newPane = null;
                // Create a new instance of a user control.
                System.Windows.Forms.UserControl taskPaneView = new System.Windows.Forms.UserControl
                {
                    Dock = System.Windows.Forms.DockStyle.Fill
                };
                // Create an ElementHost control to add the user control to the task pane.
                System.Windows.Forms.Integration.ElementHost elementHost =
                    new System.Windows.Forms.Integration.ElementHost();
                elementHost.Dock = System.Windows.Forms.DockStyle.Fill;
                taskPaneView.Controls.Add(elementHost);
                elementHost.Child = control;
                // Binding the pane to activeWindow makes it appear in that workbook window only.
                newPane = Globals.ThisAddIn.CustomTaskPanes.Add(taskPaneView, title, activeWindow);
                newPane.Width = width;
                newPane.Visible = true;

                // The callback gets the scale factors, and the horizontal one scales the width.
                // For example, 410 at a factor of 1.5 becomes 615.
                Common.UI.Exts.MonitorDPI(control, (x, y) =>
                {
                    newPane.Width = (int)(width * x);
                });

            }
            catch (Exception ex)
            {
                Common.UI.Exts.DumpError(ex);
            }
        }




        /// <summary>
        /// Toggles the login state. Logging out clears LoginInfo before anything else, so the
        /// enablement and label updates see the logged-out state. Each pane singleton is then told
        /// to drop its session, the user and balance display is cleared, and every pane is torn
        /// down. Logging in only opens the login pane.
        /// </summary>
        private void btnLogin_Click(object sender, RibbonControlEventArgs e)
        {
            if (isLoggedIn)
            {
                OfficeAppInstance.LoginInfo = null;
                this.ChangeButtonsState();
                Login.Instance.UnLogin();
                SendSMS.Instance.UnLogin();
                SendVarSMS.Instance.UnLogin();
                ShowArchive.Instance.UnLogin();
                btnLogin.Image = Resources.login;
                SetLoginButtonLabel();
                lblBalance.Label = "";
                lblUserName.Label = "";
                btnBALANCE.Label = "";
                btnUSER.Label = "";
                grpBALANCE.Visible = false;
                Groups.Instance.ClearView();

                foreach (var pane in Globals.ThisAddIn.CustomTaskPanes.ToList())
                {
                    try
                    {
                        pane.Visible = false;
                        HidePane(pane);
                    }
                    catch 
                    {
                    }
                }
            }
            else
            {
                if (!instance.isInvalidVersion)
                {
                    ShowControl(Login.Instance, 410, "تسجيل الدخول");
                    Login.Instance.GetSavedLogin();
                }
            }
            
        }

        private void btnGoHomePage_Click(object sender, RibbonControlEventArgs e)
        {
            System.Diagnostics.Process.Start("http://www.sms-gateway.example/");
        }
        private void ChangeButtonsState()
        {
            // The chained assignment gives all eight buttons the same value. Login, language,
            // contact-us and about buttons are not touched.
            btnReports.Enabled = btnSendMessage.Enabled = btnSendVarSMS.Enabled = btnUpload.Enabled = btnDownload.Enabled = btnContacts.Enabled =  btnFixNumbers.Enabled = btnRefreshBalance.Enabled = isLoggedIn;
        }
        /// <summary>
        /// The request completes in a callback, so every ribbon write from it goes through
        /// DispatchAction. The button is disabled until the callback runs, which blocks a second
        /// concurrent request.
        /// </summary>
        private void btnRefreshBalance_Click(object sender, RibbonControlEventArgs e)
        {
            if (isLoggedIn && OfficeAppInstance.LoginInfo != null)
            {
                // The previous text is kept so it can be restored when the request fails.
                var old = lblBalance.Label;
                lblBalance.Label = "الرصيد";
                btnBALANCE.Label = "";
                btnRefreshBalance.Enabled = false;
                OfficeAppInstance.Api.CheckBalance(OfficeAppInstance.LoginInfo)
                .OnDone((error, response, text) =>
                {

                    // The new balance is shown only when there is no error and the status equals
                    // "success". Any other outcome restores the saved text.
                    if (error == null && response.status == "success")
                    {
                        DispatchAction(() =>
                        {
                            // Keeps userInfo in step with what the ribbon shows.
                            userInfo.balance = response.balance;
                            lblBalance.Label = string.Format("الرصيد : {0}", response.balance);
                            btnBALANCE.Label = string.Format("{0}", response.balance);
                        });

                    }
                    else
                    {
                        DispatchAction(() =>
                        {
                            lblBalance.Label = old;
                            btnBALANCE.Label = old;
                        });
                    }
                    // isLoggedIn is read when the callback runs. If the user logged out meanwhile,
                    // the button stays disabled.
                    DispatchAction(() => btnRefreshBalance.Enabled = isLoggedIn);
                }).Start();
            }
        }
        private void btnFixNumbers_Click(object sender, RibbonControlEventArgs e)
        {
            ShowFixNumbers();
        }
        /// <summary>
        /// Static so other code can open this pane through the stored instance. It requires Load to
        /// have run.
        /// </summary>
        public static void ShowFixNumbers() => instance.ShowControl(FixNumbers.Instance, 410, "معالجة الأرقام");

        private void btnContacts_Click(object sender, RibbonControlEventArgs e)
        {
            ShowControl(Groups.Instance, 410, "جهات الاتصال");
        }

        private void btnViewAbout_Click(object sender, RibbonControlEventArgs e)
        {
            ShowControl(AboutApp.Instance, 410, "عن التطبيق");
        }

        private void btnSendVarSMS_Click(object sender, RibbonControlEventArgs e)
        {
            ShowControl(SendVarSMS.Instance, 410, "ارسال رسالة متغيرات");
            // Runs even when ShowControl returned early because the pane was already open, so the
            // columns are refilled on every click.
            SendVarSMS.Instance.FillColumns();
            
        }


        private void btnSendMessage_Click(object sender, RibbonControlEventArgs e)
        {
            ShowControl(SendSMS.Instance, 410, "ارسال رسالة");

        }

        private void btnReports_Click(object sender, RibbonControlEventArgs e)
        {
            ShowControl(ShowArchive.Instance, 700, "عرض تقارير الإرسال");
        }

        private void btnCallUs_Click(object sender, RibbonControlEventArgs e)
        {
            ShowControl(CallUs.Instance, 280, "اتصل بنا");
        }

        /// <summary>
        /// Unlike the refresh path, this neither goes through DispatchAction nor updates userInfo.
        /// </summary>
        public void UpdateBalance(int remained_balance)
        {
            lblBalance.Label = string.Format("الرصيد : {0}", remained_balance);
            btnBALANCE.Label = string.Format("{0}", remained_balance);
        }

        /// <summary>
        /// Lazily yields the selected cells' values as strings, bounded by the sheet's last used
        /// cell. If the last used cell is C10, selecting all of column B yields rows 1 to 10 and
        /// then stops. Selecting all of row 2 yields columns A to C and skips the rest. A cell
        /// whose read throws is skipped.
        /// </summary>
        public IEnumerable<string> ExcelSelectedCells()
        {
            Range activeRange = Globals.ThisAddIn.Application.Selection as Range;
            Worksheet activeSheet = Globals.ThisAddIn.Application.ActiveSheet;

            // Because this is an iterator, the bounds are computed on the first MoveNext and not
            // when the method is called.
            int rows = activeSheet.Cells.SpecialCells(XlCellType.xlCellTypeLastCell).Row;
            int columns = activeSheet.Cells.SpecialCells(XlCellType.xlCellTypeLastCell).Column;

            foreach (Range cell in activeRange.Cells)
            {
                string val;
                try
                {
                    int row = cell.Row;
                    int column = cell.Column;

                    // Cells come row by row, so the loop stops at the first cell past the last row;
                    // a cell past the last column holds nothing and is skipped.
                    if (row > rows)
                    {
                        break;
                    }
                    if (column > columns)
                    {
                        continue;
                    }

                    Range range = activeSheet.Cells[row, column];

                    // Appending an empty string turns any value into text. A null cell gives "",
                    // and the number 5 gives "5".
                    val = (range.Value ?? "") + "";
                }
                catch { continue; }

                yield return val;
            }
        }

        /// <summary>
        /// Yields every row from 1 to the last used row, each as a list holding exactly as many
        /// entries as the last used column. For example, a last cell of C2 gives two lists of three
        /// strings. A failed read adds null, so column positions stay aligned.
        /// </summary>
        public IEnumerable<List<string>> ExcelRows()
        {
            Worksheet activeSheet = Globals.ThisAddIn.Application.ActiveSheet;

            int rows = activeSheet.Cells.SpecialCells(XlCellType.xlCellTypeLastCell).Row;
            int columns = activeSheet.Cells.SpecialCells(XlCellType.xlCellTypeLastCell).Column;

            for (int row = 1; row <= rows; row++)
            {
                List<string> rowlist = new List<string>();

                for (int col = 1; col <= columns; col++)
                {
                    try
                    {
                        Range range = activeSheet.Cells[row, col];

                        string val = ((range.Value ?? "") + "");

                        rowlist.Add(val);

                    }
                    catch
                    {
                        rowlist.Add(null);
                    }
                }

                yield return rowlist;
            }
        }


        private void btnBALANCE_Click(object sender, RibbonControlEventArgs e)
        {
            // Clicking the balance display runs the same refresh as the refresh button.
            this.btnRefreshBalance_Click(btnRefreshBalance, e);
        }
        private static bool IsArabic => LangueFlag.Instance.IsArabic;
        private void btnChangeLanguae_Click(object sender, RibbonControlEventArgs e)
        {
            // The ribbon is relabeled by ChangeLanguage, which Load subscribed to the flag's
            // OnUpdate event.
            LangueFlag.Instance.IsArabic = !IsArabic;
        }
        private void ChangeLanguage()
        {
            // Every label is set inside DispatchAction, so the update lands on the captured UI
            // context whichever thread raises the flag's event.
            DispatchAction(() =>
            {
                btnUpload.Label = IsArabic ? "تصدير جهات اتصال" : "Export Contacts";
                btnDownload.Label = IsArabic ? "استيراد مجموعة" : "Import Group";
                btnViewAbout.Label = IsArabic ? "عن التطبيق" : "About";
                btnRefreshBalance.Label = IsArabic ? "تحديث الرصيد" : "Refresh Balance";
                btnFixNumbers.Label = IsArabic ? "معالجة الأرقام" : "Fix Numbers";
                btnReports.Label = IsArabic ? "أرشيف الرسائل" : "Messages Archive";
                btnContacts.Label = IsArabic ? "جهات الاتصال" : "Contacts";
                btnSendVarSMS.Label = IsArabic ? "رسالة متغيرات" : "Var SMS";
                btnSendMessage.Label = IsArabic ? "رسالة فردية" : "Send SMS";
                btnCallUs.Label = IsArabic ? "اتصل بنا" : "Call Us";
                btnAboutApp.Label = IsArabic ? "كيفية الاستخدام" : "How To Use";
                btnChangeLanguae.Label = IsArabic ? "تغيير اللغة" : "Change Language";
                btnLogin.Label = !IsArabic ? (isLoggedIn ? "Log Out" : "Log In") : (isLoggedIn ? "تسجيل الخروج" : "تسجيل الدخول");
                this.SyveTo.Label = !IsArabic ? "SyveTo" : "SyveTo رسائل ";
            });
        }
        private void SetLoginButtonLabel()
        {
            // Chooses among four texts by language and login state, the same choice ChangeLanguage
            // makes. It is called after each login state change.
            btnLogin.Label = !IsArabic ? (isLoggedIn ? "Log Out" : "Log In") : (isLoggedIn ? "تسجيل الخروج" : "تسجيل الدخول");
        }
        private void btnFaceBook_Click(object sender, RibbonControlEventArgs e)
        {
            System.Diagnostics.Process.Start("https://www.facebook.com/examplesmsgateway");
        }

        private void btnAboutApp_Click(object sender, RibbonControlEventArgs e)
        {
            System.Diagnostics.Process.Start("http://www.sms-gateway.example/index.php/officeTUT");
        }

        private void btnUpload_Click(object sender, RibbonControlEventArgs e)
        {
            // The window's groups load when it is shown, and errors during that load are ignored.
            var window = new ImportExcelContacts();
            window.OnShown += delegate {

                try
                {
                    window.RefreshGroups();
                }
                catch
                {

                }
            };


            try
            {

                // Making the Excel window the owner centers the dialog on Excel. If setting the
                // owner throws, the dialog is centered on the screen.
                var handle = OfficeAppInstance.Instance.ActiveWindowHandle;
                new System.Windows.Interop.WindowInteropHelper(window)
                {
                    Owner = handle

                };

                window.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            }
            catch
            {
                window.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            }
            // Modal: the click handler waits here until the window closes.
            window.ShowDialog();

        }

        /// <summary>
        /// Same pattern as btnUpload_Click, using the group export window.
        /// </summary>
        private void btnDownload_Click(object sender, RibbonControlEventArgs e)
        {
            var window = new ExportGroups();
            window.OnShown += delegate {
                try
                {
                    window.RefreshGroups();
                }
                catch
                {

                }
            };

            try
            {

                var handle = OfficeAppInstance.Instance.ActiveWindowHandle;
                new System.Windows.Interop.WindowInteropHelper(window) { Owner = handle };
                window.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            }
            catch
            {
                window.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            }
            window.ShowDialog();
        }

        /// <summary>
        /// Blocks the login pane through the flag and disables the listed buttons, including login
        /// and language. It then tears down every pane, and the outer try also covers enumerating
        /// the collection.
        /// </summary>
        public void RaiseInvalidVersion()
        {
            isInvalidVersion = true;
            btnChangeLanguae.Enabled = btnLogin.Enabled = btnSendMessage.Enabled = btnContacts.Enabled = btnReports.Enabled = btnRefreshBalance.Enabled = btnUpload.Enabled = btnDownload.Enabled = false;
            try
            {
                foreach (var pane in Globals.ThisAddIn.CustomTaskPanes.ToList())
                {
                    try
                    {
                        pane.Visible = false;
                        HidePane(pane);
                    }
                    catch 
                    {
                    }

                }
            }
            catch 
            {
            }
        }

        /// <summary>
        /// Tears down each pane separately, so one failure does not stop the others.
        /// </summary>
        public void OnShutDown()
        {
            foreach (var pane in Globals.ThisAddIn.CustomTaskPanes.ToList())
            {
                try
                {
                    pane.Visible = false;
                    HidePane(pane);
                }
                catch 
                {

                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the tab with seven groups. The feature buttons start disabled until login, and
        /// the balance group and both labels start hidden. RibbonType ties the tab to Excel
        /// workbook windows. Load is wired last, and its ChangeLanguage call replaces the initial
        /// labels.
        /// </summary>
        private void InitializeComponent()
        {
            this.SyveTo = this.Factory.CreateRibbonTab();
            this.grpHomePage = this.Factory.CreateRibbonGroup();
            this.group1 = this.Factory.CreateRibbonGroup();
            this.lblUserName = this.Factory.CreateRibbonLabel();
            this.lblBalance = this.Factory.CreateRibbonLabel();
            this.grpBALANCE = this.Factory.CreateRibbonGroup();
            this.group2 = this.Factory.CreateRibbonGroup();
            this.group3 = this.Factory.CreateRibbonGroup();
            this.group5 = this.Factory.CreateRibbonGroup();
            this.group4 = this.Factory.CreateRibbonGroup();
            this.btnGoHomePage = this.Factory.CreateRibbonButton();
            this.btnFaceBook = this.Factory.CreateRibbonButton();
            this.btnLogin = this.Factory.CreateRibbonButton();
            this.btnUSER = this.Factory.CreateRibbonButton();
            this.btnBALANCE = this.Factory.CreateRibbonButton();
            this.btnRefreshBalance = this.Factory.CreateRibbonButton();
            this.btnFixNumbers = this.Factory.CreateRibbonButton();
            this.btnReports = this.Factory.CreateRibbonButton();
            this.btnContacts = this.Factory.CreateRibbonButton();
            this.btnUpload = this.Factory.CreateRibbonButton();
            this.btnDownload = this.Factory.CreateRibbonButton();
            this.btnSendVarSMS = this.Factory.CreateRibbonButton();
            this.btnSendMessage = this.Factory.CreateRibbonButton();
            this.btnChangeLanguae = this.Factory.CreateRibbonButton();
            this.btnCallUs = this.Factory.CreateRibbonButton();
            this.btnAboutApp = this.Factory.CreateRibbonButton();
            this.btnViewAbout = this.Factory.CreateRibbonButton();
            this.SyveTo.SuspendLayout();
            this.grpHomePage.SuspendLayout();
            this.group1.SuspendLayout();
            this.grpBALANCE.SuspendLayout();
            this.group2.SuspendLayout();
            this.group3.SuspendLayout();
            this.group5.SuspendLayout();
            this.group4.SuspendLayout();
            this.SuspendLayout();
            // 
            // SyveTo
            // 
            this.SyveTo.Groups.Add(this.grpHomePage);
            this.SyveTo.Groups.Add(this.group1);
            this.SyveTo.Groups.Add(this.grpBALANCE);
            this.SyveTo.Groups.Add(this.group2);
            this.SyveTo.Groups.Add(this.group3);
            this.SyveTo.Groups.Add(this.group5);
            this.SyveTo.Groups.Add(this.group4);
            this.SyveTo.Label = "SyveTo رسائل ";
            this.SyveTo.Name = "SyveTo";
            // 
            // grpHomePage
            // 
            this.grpHomePage.Items.Add(this.btnGoHomePage);
            this.grpHomePage.Items.Add(this.btnFaceBook);
            this.grpHomePage.Label = "sms-gateway.example";
            this.grpHomePage.Name = "grpHomePage";
            // 
            // group1
            // 
            this.group1.Items.Add(this.btnLogin);
            this.group1.Items.Add(this.lblUserName);
            this.group1.Items.Add(this.lblBalance);
            this.group1.Name = "group1";
            // 
            // lblUserName
            // 
            this.lblUserName.Label = " ";
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.Visible = false;
            // 
            // lblBalance
            // 
            this.lblBalance.Label = " ";
            this.lblBalance.Name = "lblBalance";
            this.lblBalance.Visible = false;
            // 
            // grpBALANCE
            // 
            this.grpBALANCE.Items.Add(this.btnUSER);
            this.grpBALANCE.Items.Add(this.btnBALANCE);
            this.grpBALANCE.Name = "grpBALANCE";
            this.grpBALANCE.Visible = false;
            // 
            // group2
            // 
            this.group2.Items.Add(this.btnRefreshBalance);
            this.group2.Items.Add(this.btnFixNumbers);
            this.group2.Items.Add(this.btnReports);
            this.group2.Name = "group2";
            // 
            // group3
            // 
            this.group3.Items.Add(this.btnContacts);
            this.group3.Items.Add(this.btnUpload);
            this.group3.Items.Add(this.btnDownload);
            this.group3.Name = "group3";
            // 
            // group5
            // 
            this.group5.Items.Add(this.btnSendVarSMS);
            this.group5.Items.Add(this.btnSendMessage);
            this.group5.Name = "group5";
            // 
            // group4
            // 
            this.group4.Items.Add(this.btnChangeLanguae);
            this.group4.Items.Add(this.btnCallUs);
            this.group4.Items.Add(this.btnAboutApp);
            this.group4.Items.Add(this.btnViewAbout);
            this.group4.Name = "group4";
            // 
            // btnGoHomePage
            // 
            this.btnGoHomePage.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnGoHomePage.Image = Resources.logo;
            this.btnGoHomePage.Label = "SyveTo";
            this.btnGoHomePage.Name = "btnGoHomePage";
            this.btnGoHomePage.ShowImage = true;
            this.btnGoHomePage.Click += new RibbonControlEventHandler(this.btnGoHomePage_Click);
            // 
            // btnFaceBook
            // 
            this.btnFaceBook.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnFaceBook.Image = Resources.face__1_;
            this.btnFaceBook.Label = "Facebook";
            this.btnFaceBook.Name = "btnFaceBook";
            this.btnFaceBook.ShowImage = true;
            this.btnFaceBook.Click += new RibbonControlEventHandler(this.btnFaceBook_Click);
            // 
            // btnLogin
            // 
            this.btnLogin.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnLogin.Image = Resources.login;
            this.btnLogin.Label = "تسجيل الدخول";
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.ShowImage = true;
            this.btnLogin.Click += new RibbonControlEventHandler(this.btnLogin_Click);
            // 
            // btnUSER
            // 
            this.btnUSER.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnUSER.Image = Resources.user;
            this.btnUSER.Label = "button1";
            this.btnUSER.Name = "btnUSER";
            this.btnUSER.ShowImage = true;
            // 
            // btnBALANCE
            // 
            this.btnBALANCE.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnBALANCE.Image = Resources.balance;
            this.btnBALANCE.Label = "button2";
            this.btnBALANCE.Name = "btnBALANCE";
            this.btnBALANCE.ShowImage = true;
            this.btnBALANCE.Click += new RibbonControlEventHandler(this.btnBALANCE_Click);
            // 
            // btnRefreshBalance
            // 
            this.btnRefreshBalance.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnRefreshBalance.Enabled = false;
            this.btnRefreshBalance.Image = Resources.reload;
            this.btnRefreshBalance.Label = "تحديث الرصيد";
            this.btnRefreshBalance.Name = "btnRefreshBalance";
            this.btnRefreshBalance.ShowImage = true;
            this.btnRefreshBalance.Click += new RibbonControlEventHandler(this.btnRefreshBalance_Click);
            // 
            // btnFixNumbers
            // 
            this.btnFixNumbers.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnFixNumbers.Enabled = false;
            this.btnFixNumbers.Image = Resources.wrench_and_screwdriver_in_cross;
            this.btnFixNumbers.Label = "معالجة الأرقام";
            this.btnFixNumbers.Name = "btnFixNumbers";
            this.btnFixNumbers.ShowImage = true;
            this.btnFixNumbers.Click += new RibbonControlEventHandler(this.btnFixNumbers_Click);
            // 
            // btnReports
            // 
            this.btnReports.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnReports.Enabled = false;
            this.btnReports.Image = Resources.report;
            this.btnReports.Label = "تقارير الارسال";
            this.btnReports.Name = "btnReports";
            this.btnReports.ShowImage = true;
            this.btnReports.Click += new RibbonControlEventHandler(this.btnReports_Click);
            // 
            // btnContacts
            // 
            this.btnContacts.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnContacts.Enabled = false;
            this.btnContacts.Image = Resources.user1;
            this.btnContacts.Label = "جهات الاتصال";
            this.btnContacts.Name = "btnContacts";
            this.btnContacts.ShowImage = true;
            this.btnContacts.Click += new RibbonControlEventHandler(this.btnContacts_Click);
            // 
            // btnUpload
            // 
            this.btnUpload.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnUpload.Enabled = false;
            this.btnUpload.Image = Resources.gexport;
            this.btnUpload.Label = "اضافة للمجموعات";
            this.btnUpload.Name = "btnUpload";
            this.btnUpload.ShowImage = true;
            this.btnUpload.Click += new RibbonControlEventHandler(this.btnUpload_Click);
            // 
            // btnDownload
            // 
            this.btnDownload.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnDownload.Enabled = false;
            this.btnDownload.Image = Resources.gimport;
            this.btnDownload.Label = "تصدير مجموعة";
            this.btnDownload.Name = "btnDownload";
            this.btnDownload.ShowImage = true;
            this.btnDownload.Click += new RibbonControlEventHandler(this.btnDownload_Click);
            // 
            // btnSendVarSMS
            // 
            this.btnSendVarSMS.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnSendVarSMS.Enabled = false;
            this.btnSendVarSMS.Image = Resources.var_message;
            this.btnSendVarSMS.Label = "رسالة متغيرات";
            this.btnSendVarSMS.Name = "btnSendVarSMS";
            this.btnSendVarSMS.ShowImage = true;
            this.btnSendVarSMS.Click += new RibbonControlEventHandler(this.btnSendVarSMS_Click);
            // 
            // btnSendMessage
            // 
            this.btnSendMessage.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnSendMessage.Enabled = false;
            this.btnSendMessage.Image = Resources.message;
            this.btnSendMessage.Label = "رسالة فردية";
            this.btnSendMessage.Name = "btnSendMessage";
            this.btnSendMessage.ShowImage = true;
            this.btnSendMessage.Click += new RibbonControlEventHandler(this.btnSendMessage_Click);
            // 
            // btnChangeLanguae
            // 
            this.btnChangeLanguae.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnChangeLanguae.Image = Resources.لغة__1_;
            this.btnChangeLanguae.Label = "تغيير اللغة";
            this.btnChangeLanguae.Name = "btnChangeLanguae";
            this.btnChangeLanguae.ShowImage = true;
            this.btnChangeLanguae.Click += new RibbonControlEventHandler(this.btnChangeLanguae_Click);
            // 
            // btnCallUs
            // 
            this.btnCallUs.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnCallUs.Image = Resources.callus;
            this.btnCallUs.Label = "اتصل بنا";
            this.btnCallUs.Name = "btnCallUs";
            this.btnCallUs.ShowImage = true;
            this.btnCallUs.Click += new RibbonControlEventHandler(this.btnCallUs_Click);
            // 
            // btnAboutApp
            // 
            this.btnAboutApp.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnAboutApp.Image = Resources.عم_البرنامج;
            this.btnAboutApp.Label = "كيفية الاستخدام";
            this.btnAboutApp.Name = "btnAboutApp";
            this.btnAboutApp.ShowImage = true;
            this.btnAboutApp.Click += new RibbonControlEventHandler(this.btnAboutApp_Click);
            // 
            // btnViewAbout
            // 
            this.btnViewAbout.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnViewAbout.Image = Resources.aboutApp;
            this.btnViewAbout.Label = "عن التطبيق";
            this.btnViewAbout.Name = "btnViewAbout";
            this.btnViewAbout.ShowImage = true;
            this.btnViewAbout.Click += new RibbonControlEventHandler(this.btnViewAbout_Click);
            // 
            // TweetsRibbon
            // 
            this.Name = "TweetsRibbon";
            this.RibbonType = "Microsoft.Excel.Workbook";
            this.Tabs.Add(this.SyveTo);
            this.Load += new RibbonUIEventHandler(this.TweetsRibbon_Load);
            this.SyveTo.ResumeLayout(false);
            this.SyveTo.PerformLayout();
            this.grpHomePage.ResumeLayout(false);
            this.grpHomePage.PerformLayout();
            this.group1.ResumeLayout(false);
            this.group1.PerformLayout();
            this.grpBALANCE.ResumeLayout(false);
            this.grpBALANCE.PerformLayout();
            this.group2.ResumeLayout(false);
            this.group2.PerformLayout();
            this.group3.ResumeLayout(false);
            this.group3.PerformLayout();
            this.group5.ResumeLayout(false);
            this.group5.PerformLayout();
            this.group4.ResumeLayout(false);
            this.group4.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
