/*
 * Runs the add-in's Word ribbon tab for sending text messages. Its buttons open shared WPF
 * controls inside a single custom task pane, open web pages, or switch the login state and the
 * language. The login state lives in OfficeAppInstance.LoginInfo: ShowLoginState fills it,
 * btnLogin_Click clears it, and ChangeButtonsState enables the account buttons from it.
 * TweetsWord_Load must run first, because it sets the static instance used by the static helpers
 * and the Dispatcher used by DispatchAction. The Excel and Outlook members of IOfficeApp return
 * empty results here.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms.Integration;
using SyveTo.Common.UI;
using Microsoft.Office.Tools;
using SyveTo.Common.UI.Panes;
using SyveTo.EndPoints;
using SyveTo.Word.Properties;
using Microsoft.Office.Interop.Word;
using System.Windows;
using System.Windows.Forms;
using System.Linq;
using System.Threading;
using SyveTo.Common.UI.Panes.UI;
using System.Windows.Interop;
using Microsoft.Office.Tools.Ribbon;


namespace SyveTo.Word
{
    public partial class TweetsWord : RibbonBase, global::SyveTo.Common.UI.IOfficeApp
    {
        /// <summary>
        /// Set in TweetsWord_Load; SendMessage, ShowLogin and ShowSendSMS reach the ribbon only
        /// through this field.
        /// </summary>
        static TweetsWord instance;
        /// <summary>
        /// Set only by RaiseInvalidVersion and never cleared in this class; once true, the login
        /// pane can no longer be opened.
        /// </summary>
        bool isInvalidVersion;
        /// <summary>
        /// Last login response; a successful balance refresh writes the new balance back into it.
        /// </summary>
        LoginResponse userInfo;

        /// <summary>
        /// Context captured in Load; DispatchAction uses Send, so a worker-thread caller waits
        /// until the action has run on it.
        /// </summary>
        public SynchronizationContext Dispatcher { get; private set; }

        /// <summary>
        /// Runs on the UI thread when Word shows the ribbon: this ribbon becomes the add-in's
        /// Office app, and its labels take the language flag now and follow it.
        /// </summary>
        private void TweetsWord_Load(object sender, RibbonUIEventArgs e)
        {
            instance = this;
            // With no context on the loading thread, a new Windows Forms context is used instead.
            Dispatcher = SynchronizationContext.Current ?? new WindowsFormsSynchronizationContext();
            OfficeAppInstance.Instance = this;
            // The handler ignores the flag value it receives; ChangeLanguage reads IsArabic again
            // itself.
            LangueFlag.Instance.OnUpdate += isArabic => ChangeLanguage();
            // Applies the current language once, so the labels are right before any flag change
            // happens.
            ChangeLanguage();
        }

        /// <summary>
        /// Hides and removes every task pane, swallowing errors for each pane and for the loop as a
        /// whole, then blocks the calling thread for 500 ms before returning.
        /// </summary>
        public void OnShutDown()
        {
            try
            {
                // ToList takes a snapshot, because HidePane removes panes from the collection
                // while the loop runs.
                foreach (var pane in Globals.ThisAddIn.CustomTaskPanes.ToList())
                {
                    try
                    {
                        pane.Visible = false;
                        HidePane(pane);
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

            System.Threading.Thread.Sleep(500);
        }
        /// <summary>
        /// Four separate try blocks keep the steps apart, so a failure in one still lets the later
        /// steps run: hide the pane, detach the WPF children, clear the WinForms controls, remove
        /// the pane.
        /// </summary>
        public void HidePane(CustomTaskPane pane)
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
                // A WPF element can have only one parent, so detaching Child lets the same control
                // instance be hosted again by a later ShowControl.
                var hosts = pane.Control.Controls.OfType<ElementHost>().ToList();
                foreach (var elementHost in hosts)
                    elementHost.Child = null;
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
        /// Word has no Outlook contacts, so the sequence is always empty.
        /// </summary>
        public IEnumerable<OutlookContact> OutlookContacts()
        {
            yield break;
        }
        /// <summary>
        /// Reads Hwnd through dynamic and converts it at pointer width; an IntPtr.Size of 4 means a
        /// 32-bit process. Any exception, including a value too large for ToInt32, returns
        /// IntPtr.Zero.
        /// </summary>
        public IntPtr ActiveWindowHandle
        {
            get
            {
                try
                {
                    IConvertible handleLong = (IConvertible)((dynamic)Globals.ThisAddIn.Application.ActiveWindow).Hwnd;
                    if (IntPtr.Size == 4)
                        return new IntPtr(handleLong.ToInt32(null));
                    else
                        return new IntPtr(handleLong.ToInt64(null));
                }
                catch
                {
                    return IntPtr.Zero;
                }
            }
        }
        public void DispatchAction(Action act)
        {
            // Send runs the action synchronously on the captured context.
            Dispatcher.Send(state => act(), null);
        }
        bool isLoggedIn
        {
            // Logged in exactly when the shared LoginInfo is non-null.
            get => OfficeAppInstance.LoginInfo != null;
        }

        public bool IsExcel => false;
        public bool IsOutlook => false;

        /// <summary>
        /// Without a login, this opens the login pane and discards content; otherwise the SMS pane
        /// is shown first and then receives the body.
        /// </summary>
        internal static void SendMessage(string content)
        {
            if (OfficeAppInstance.LoginInfo == null)
            {
                ShowLogin();
                return;
            }

            ShowSendSMS();
            SendSMS.Instance.SetMessageBody(content);
        }
        private void btnViewAboutApp_Click(object sender, RibbonControlEventArgs e)
        {
            ShowControl(AboutApp.Instance, 410, "عن التطبيق");
        }

        /// <summary>
        /// Only user and pass are copied into a new BaseReq. LoginInfo is set before
        /// ChangeButtonsState and SetLoginButtonLabel because both read isLoggedIn. The method ends
        /// by closing all panes, including the login pane.
        /// </summary>
        public void ShowLoginState(bool saved, BaseReq loginInfo, LoginResponse response)
        {
            {
                OfficeAppInstance.LoginInfo = new BaseReq()
                {
                    pass = loginInfo.pass,
                    user = loginInfo.user
                };
                ChangeButtonsState();
                // Brings the add-in's tab to the front; any failure is ignored.
                try { RibbonUI.ActivateTab(SyveTo.ControlId.CustomId); } catch { }
            }

            userInfo = response;
            btnLogin.Image = Resources.logout;
            SetLoginButtonLabel();
            // Example: a balance of 25 gives "الرصيد : 25", while btnBALANCE below shows the bare
            // value.
            lblBalance.Label = string.Format("الرصيد : {0}", response.balance);
            lblUserName.Label = string.Format("الاسم : {0}", response.name);
            btnBALANCE.Label = response != null ? response.balance.ToStrEx() : null;
            btnUSER.Label = loginInfo != null ? loginInfo.user.ToStrEx() : null;
            // The designer hides this group; it appears only after login, holding the user and
            // balance buttons.
            grpBALANCE.Visible = true;
            HideAllPanes();
        }

        /// <summary>
        /// Does nothing after RaiseInvalidVersion. Otherwise it opens the login pane and asks it to
        /// load the saved credentials.
        /// </summary>
        private static void ShowLogin()
        {
            if (instance.isInvalidVersion)
                return;

            instance.ShowControl(Login.Instance, 410, "تسجيل الدخول");
            Login.Instance.GetSavedLogin();
        }
        /// <summary>
        /// First hides each pane through HidePane. The second pass, which has no try, removes any
        /// pane that is still in the collection.
        /// </summary>
        private void HideAllPanes()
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
            var panes = Globals.ThisAddIn.CustomTaskPanes.ToList();
            foreach (var pane in panes)
                Globals.ThisAddIn.CustomTaskPanes.Remove(pane);
        }

        /// <summary>
        /// Keeps one pane at a time. Every pane gets the caption "SyveTo", whatever title the
        /// caller passes.
        /// </summary>
        private void ShowControl(System.Windows.Controls.UserControl control, int width, string title)
        {
            title = "SyveTo";
            var activeWindow = Globals.ThisAddIn.Application.ActiveWindow;
            var paneWindow = activeWindow;
            foreach (var pane in Globals.ThisAddIn.CustomTaskPanes.ToList())
            {
                try
                {
                    // Visible panes are checked for this same control in this window; invisible
                    // ones are torn down.
                    if (pane.Visible)
                    {
                        paneWindow = pane.Window;

                        // The Hwnd comparison also matches two different references that point to
                        // the same window.
                        if (paneWindow == activeWindow ||
                             paneWindow.Hwnd == activeWindow.Hwnd)
                        {
                            // Panes built below hold an ElementHost first; any other content
                            // throws, and the catch skips that pane.
                            var host = pane.Control.Controls[0] as ElementHost;
                            // The control is already shown in this window, so a repeated click
                            // leaves the pane as it is.
                            if (host.Child == control)
                                return;
                        }
                    }
                    else
                        HidePane(pane);
                }
                catch
                { }

            }

            try
            {
                // Frees the control from a DockPanel parent so it can become the ElementHost's
                // child.
                var dockPanel = control.Parent as System.Windows.Controls.DockPanel;
                if (dockPanel != null)
                    dockPanel.Children.Clear();

                HideAllPanes();

                CustomTaskPane pane = null;
                var userControl = new System.Windows.Forms.UserControl { Dock = DockStyle.Fill };
                var host = new ElementHost();
                host.Dock = DockStyle.Fill;
                userControl.Controls.Add(host);
                host.Child = control;
                // Binding the pane to the active document window makes it appear in that window
                // only.
                pane = Globals.ThisAddIn.CustomTaskPanes.Add(
                         userControl, title, activeWindow);


                // Closing the pane releases the control so it can be hosted again later.
                pane.VisibleChanged += (e, v) =>
                 {
                     if (pane.Visible == false)
                         host.Child = null;
                 };
                pane.Width = width;
                pane.Visible = true;

                // The callback's first argument scales the base width: 410 at 1.5 gives 615.
                control.MonitorDPI((x, y) =>
                {
                    pane.Width = (int)(width * x);
                });

            }
            catch (Exception err)
            {
                // Errors are logged through DumpError and do not reach the ribbon click.
                err.DumpError();
            }
        }

        private void btnLogin_Click(object sender, RibbonControlEventArgs e)
        {
            // Logout clears LoginInfo first, so that ChangeButtonsState and SetLoginButtonLabel
            // see the logged-out state. It then resets each shared control's session, blanks the
            // labels and closes the panes.
            if (isLoggedIn)
            {
                OfficeAppInstance.LoginInfo = null;
                ChangeButtonsState();
                Login.Instance.UnLogin();
                SendSMS.Instance.UnLogin();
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
                // Login stays blocked after RaiseInvalidVersion.
                if (!instance.isInvalidVersion)
		        {  
                    ShowControl(Login.Instance, 410, "تسجيل الدخول");
                    Login.Instance.GetSavedLogin();
		        }
	        } 

        }

        private void btnGoHomePage_Click(object sender, RibbonControlEventArgs e)
        {
            System.Diagnostics.Process.Start("http://www.textgateway.example/");
        }
        private void ChangeButtonsState()
        {
            // Only these five account buttons follow isLoggedIn; the login, language and help
            // buttons are left alone.
            btnSendMessage.Enabled = btnDownload.Enabled = btnRefreshBalance.Enabled = btnContacts.Enabled = btnReports.Enabled = isLoggedIn;
        }

        /// <summary>
        /// Shows a placeholder and disables the button until the request finishes. The callback may
        /// run off the UI thread, so every label change goes through DispatchAction. A transport
        /// error or a status other than "success" restores the old label text.
        /// </summary>
        private void btnRefreshBalance_Click(object sender, RibbonControlEventArgs e)
        {
            if (isLoggedIn && OfficeAppInstance.LoginInfo != null)
            {
                var old = lblBalance.Label;
                lblBalance.Label = "الرصيد";
                btnBALANCE.Label = "";
                btnRefreshBalance.Enabled = false;
                OfficeAppInstance.Api.CheckBalance(OfficeAppInstance.LoginInfo).OnDone((error, response, text) =>
                {
                    if (error == null)
                    {
                        if (response.status == "success")
                        {
                            DispatchAction(() =>
                            {
                                userInfo.balance = response.balance;
                                lblBalance.Label = string.Format("الرصيد : {0}", response.balance);
                                btnBALANCE.Label = string.Format("{0}", response.balance);
                            });
                        }
                        else
                            DispatchAction(() =>
                            {
                                lblBalance.Label = old;
                                btnBALANCE.Label = old;
                            });
                    }
                    else
                        DispatchAction(() =>
                        {
                            lblBalance.Label = old;
                            btnBALANCE.Label = old;
                        });

                    // Runs for every outcome, but re-enables the button only if the user is still
                    // logged in.
                    DispatchAction(() => btnRefreshBalance.Enabled = isLoggedIn);

                }).Start();
            }
        }

        private void btnContacts_Click(object sender, RibbonControlEventArgs e)
        {
            ShowControl(Groups.Instance, 410, "جهات الاتصال");
        }

        private static void ShowSendSMS()
        {
            instance.ShowControl(SendSMS.Instance, 410, "ارسال رسالة");
        }

        private void btnSendMessage_Click(object sender, RibbonControlEventArgs e)
        {
            ShowSendSMS();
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
        /// Example: 40 gives "الرصيد : 40" on the label and "40" on the button; userInfo is left
        /// unchanged.
        /// </summary>
        public void UpdateBalance(int remained_balance)
        {
            lblBalance.Label = string.Format("الرصيد : {0}", remained_balance);
            btnBALANCE.Label = string.Format("{0}", remained_balance);
        }
        /// <summary>
        /// Word has no worksheet, so there are no rows.
        /// </summary>
        public IEnumerable<List<string>> ExcelRows()
        {
            yield break;
        }
        public IEnumerable<string> ExcelSelectedCells()
        {
            yield break;
        }

        /// <summary>
        /// Clicking the balance figure runs the refresh, which checks the login itself.
        /// </summary>
        private void btnBALANCE_Click(object sender, RibbonControlEventArgs e)
        {
            btnRefreshBalance_Click(btnRefreshBalance, e);
        }
        static bool IsArabic => LangueFlag.Instance.IsArabic;
        /// <summary>
        /// The login label depends on both the language and the login state, so there are four
        /// possible texts.
        /// </summary>
        void ChangeLanguage()
        {
            DispatchAction(() =>
            {
                btnDownload.Label = IsArabic ? "استيراد مجموعة" : "Import Group";
                btnViewAboutApp.Label = IsArabic ? "عن التطبيق" : "About";
                btnRefreshBalance.Label = IsArabic ? "تحديث الرصيد" : "Refresh Balance";
                btnReports.Label = IsArabic ? "أرشيف الرسائل" : "Messages Archive";
                btnContacts.Label = IsArabic ? "جهات الاتصال" : "Contacts";
                btnSendMessage.Label = IsArabic ? "رسالة فردية" : "Send SMS";
                btnCallUs.Label = IsArabic ? "اتصل بنا" : "Call Us";
                btnAboutApp.Label = IsArabic ? "كيفية الاستخدام" : "How To Use";
                btnChangeLanguae.Label = IsArabic ? "تغيير اللغة": "Change Language";
                btnLogin.Label = IsArabic ? (isLoggedIn ? "تسجيل الخروج" : "تسجيل الدخول") : (isLoggedIn ? "Log Out" : "Log In");
                SyveTo.Label = IsArabic ? "SyveTo رسائل " : "SyveTo";
            });
        }
         
        /// <summary>
        /// Same login label expression as in ChangeLanguage, but set directly without dispatching.
        /// </summary>
        void SetLoginButtonLabel()
        {
            btnLogin.Label = IsArabic ? (isLoggedIn ? "تسجيل الخروج" : "تسجيل الدخول") : (isLoggedIn ? "Log Out" : "Log In");
        } 
        private void btnFB_Click(object sender, RibbonControlEventArgs e)
        {
            System.Diagnostics.Process.Start("https://www.facebook.com/textgateway");
        }

        private void btnChangeLanguae_Click(object sender, RibbonControlEventArgs e)
        {
            // Sets no label itself; the labels change only if the flag raises OnUpdate, which Load
            // subscribed to.
            LangueFlag.Instance.IsArabic = !IsArabic;
        }

        private void btnAboutApp_Click(object sender, RibbonControlEventArgs e)
        {
            System.Diagnostics.Process.Start("http://www.textgateway.example/index.php/officeTUT");
        }

        /// <summary>
        /// Opens a modal WPF window owned by the Word window, so it centers on that window. If the
        /// owner cannot be set, the window centers on the screen instead. Errors while refreshing
        /// the groups on show are ignored.
        /// </summary>
        private void btnDownload_Click(object sender, RibbonControlEventArgs e)
        {
            var window = new ExportGroups();
            window.OnShown += () =>
            {
                try
                {
                    window.RefreshGroups();
                }
                catch { }
            };
            try
            {
                var handle = OfficeAppInstance.Instance.ActiveWindowHandle;
                new System.Windows.Interop.WindowInteropHelper(window).Owner = handle;
                window.WindowStartupLocation =
                    System.Windows.WindowStartupLocation.CenterOwner;
            }
            catch
            {
                window.WindowStartupLocation =
                    System.Windows.WindowStartupLocation.CenterScreen;
            }

            window.ShowDialog();
        }
        /// <summary>
        /// Sets the flag, disables the account buttons and the login button, and closes all panes;
        /// nothing in this class enables them again.
        /// </summary>
        public void RaiseInvalidVersion()
        {
            isInvalidVersion = true;

            btnDownload.Enabled = btnRefreshBalance.Enabled = btnReports.Enabled = btnContacts.Enabled = btnSendMessage.Enabled = btnLogin.Enabled = false;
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
    }
}
