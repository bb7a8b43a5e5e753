namespace SyveTo.Word
{
    partial class TweetsWord : Microsoft.Office.Tools.Ribbon.RibbonBase
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///Required constructor for the designer support.
        /// </summary>
        public TweetsWord()
            : base(Globals.Factory.GetRibbonFactory())
        {
            InitializeComponent();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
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
            this.btnFB = this.Factory.CreateRibbonButton();
            this.btnLogin = this.Factory.CreateRibbonButton();
            this.btnUSER = this.Factory.CreateRibbonButton();
            this.btnBALANCE = this.Factory.CreateRibbonButton();
            this.btnRefreshBalance = this.Factory.CreateRibbonButton();
            this.btnReports = this.Factory.CreateRibbonButton();
            this.btnContacts = this.Factory.CreateRibbonButton();
            this.btnDownload = this.Factory.CreateRibbonButton();
            this.btnSendMessage = this.Factory.CreateRibbonButton();
            this.btnChangeLanguae = this.Factory.CreateRibbonButton();
            this.btnCallUs = this.Factory.CreateRibbonButton();
            this.btnAboutApp = this.Factory.CreateRibbonButton();
            this.btnViewAboutApp = this.Factory.CreateRibbonButton();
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
            this.SyveTo.Label = "SyveTo رسائل";
            this.SyveTo.Name = "SyveTo";
            // 
            // grpHomePage
            // 
            this.grpHomePage.Items.Add(this.btnGoHomePage);
            this.grpHomePage.Items.Add(this.btnFB);
            this.grpHomePage.Label = "textgateway.example";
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
            this.group2.Items.Add(this.btnReports);
            this.group2.Name = "group2";
            // 
            // group3
            // 
            this.group3.Items.Add(this.btnContacts);
            this.group3.Items.Add(this.btnDownload);
            this.group3.Name = "group3";
            // 
            // group5
            // 
            this.group5.Items.Add(this.btnSendMessage);
            this.group5.Name = "group5";
            // 
            // group4
            // 
            this.group4.Items.Add(this.btnChangeLanguae);
            this.group4.Items.Add(this.btnCallUs);
            this.group4.Items.Add(this.btnAboutApp);
            this.group4.Items.Add(this.btnViewAboutApp);
            this.group4.Name = "group4";
            // 
            // btnGoHomePage
            // 
            this.btnGoHomePage.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnGoHomePage.Image = global::SyveTo.Word.Properties.Resources.logo;
            this.btnGoHomePage.Label = "SyveTo";
            this.btnGoHomePage.Name = "btnGoHomePage";
            this.btnGoHomePage.ShowImage = true;
            this.btnGoHomePage.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnGoHomePage_Click);
            // 
            // btnFB
            // 
            this.btnFB.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnFB.Image = global::SyveTo.Word.Properties.Resources.face;
            this.btnFB.Label = "Facebook";
            this.btnFB.Name = "btnFB";
            this.btnFB.ShowImage = true;
            this.btnFB.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnFB_Click);
            // 
            // btnLogin
            // 
            this.btnLogin.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnLogin.Image = global::SyveTo.Word.Properties.Resources.login;
            this.btnLogin.Label = "تسجيل الدخول";
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.ShowImage = true;
            this.btnLogin.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnLogin_Click);
            // 
            // btnUSER
            // 
            this.btnUSER.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnUSER.Image = global::SyveTo.Word.Properties.Resources.user;
            this.btnUSER.Label = "button1";
            this.btnUSER.Name = "btnUSER";
            this.btnUSER.ShowImage = true;
            // 
            // btnBALANCE
            // 
            this.btnBALANCE.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnBALANCE.Image = global::SyveTo.Word.Properties.Resources.balance;
            this.btnBALANCE.Label = "button2";
            this.btnBALANCE.Name = "btnBALANCE";
            this.btnBALANCE.ShowImage = true;
            this.btnBALANCE.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnBALANCE_Click);
            // 
            // btnRefreshBalance
            // 
            this.btnRefreshBalance.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnRefreshBalance.Enabled = false;
            this.btnRefreshBalance.Image = global::SyveTo.Word.Properties.Resources.reload;
            this.btnRefreshBalance.Label = "تحديث الرصيد";
            this.btnRefreshBalance.Name = "btnRefreshBalance";
            this.btnRefreshBalance.ShowImage = true;
            this.btnRefreshBalance.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnRefreshBalance_Click);
            // 
            // btnReports
            // 
            this.btnReports.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnReports.Enabled = false;
            this.btnReports.Image = global::SyveTo.Word.Properties.Resources.report;
            this.btnReports.Label = "تقارير الارسال";
            this.btnReports.Name = "btnReports";
            this.btnReports.ShowImage = true;
            this.btnReports.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnReports_Click);
            // 
            // btnContacts
            // 
            this.btnContacts.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnContacts.Enabled = false;
            this.btnContacts.Image = global::SyveTo.Word.Properties.Resources.user1;
            this.btnContacts.Label = "جهات الاتصال";
            this.btnContacts.Name = "btnContacts";
            this.btnContacts.ShowImage = true;
            this.btnContacts.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnContacts_Click);
            // 
            // btnDownload
            // 
            this.btnDownload.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnDownload.Image = global::SyveTo.Word.Properties.Resources.bimport;
            this.btnDownload.Label = "تصدير مجموعة";
            this.btnDownload.Name = "btnDownload";
            this.btnDownload.ShowImage = true;
            this.btnDownload.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnDownload_Click);
            // 
            // btnSendMessage
            // 
            this.btnSendMessage.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnSendMessage.Enabled = false;
            this.btnSendMessage.Image = global::SyveTo.Word.Properties.Resources.message;
            this.btnSendMessage.Label = "رسالة فردية";
            this.btnSendMessage.Name = "btnSendMessage";
            this.btnSendMessage.ShowImage = true;
            this.btnSendMessage.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnSendMessage_Click);
            // 
            // btnChangeLanguae
            // 
            this.btnChangeLanguae.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnChangeLanguae.Image = global::SyveTo.Word.Properties.Resources.لغة;
            this.btnChangeLanguae.Label = "تغيير اللغة";
            this.btnChangeLanguae.Name = "btnChangeLanguae";
            this.btnChangeLanguae.ShowImage = true;
            this.btnChangeLanguae.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnChangeLanguae_Click);
            // 
            // btnCallUs
            // 
            this.btnCallUs.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnCallUs.Image = global::SyveTo.Word.Properties.Resources.callus;
            this.btnCallUs.Label = "اتصل بنا";
            this.btnCallUs.Name = "btnCallUs";
            this.btnCallUs.ShowImage = true;
            this.btnCallUs.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnCallUs_Click);
            // 
            // btnAboutApp
            // 
            this.btnAboutApp.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnAboutApp.Image = global::SyveTo.Word.Properties.Resources.عن_البرنامج;
            this.btnAboutApp.Label = "كيفية الاستخدام";
            this.btnAboutApp.Name = "btnAboutApp";
            this.btnAboutApp.ShowImage = true;
            this.btnAboutApp.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnAboutApp_Click);
            // 
            // btnViewAboutApp
            // 
            this.btnViewAboutApp.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnViewAboutApp.Image = global::SyveTo.Word.Properties.Resources.bAboutApp;
            this.btnViewAboutApp.Label = "عن التطبيق";
            this.btnViewAboutApp.Name = "btnViewAboutApp";
            this.btnViewAboutApp.ShowImage = true;
            this.btnViewAboutApp.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnViewAboutApp_Click);
            // 
            // TweetsWord
            // 
            this.Name = "TweetsWord";
            this.RibbonType = "Microsoft.Word.Document";
            this.Tabs.Add(this.SyveTo);
           
            this.Load += new Microsoft.Office.Tools.Ribbon.RibbonUIEventHandler(this.TweetsWord_Load);
            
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

        #endregion

        internal Microsoft.Office.Tools.Ribbon.RibbonTab SyveTo;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup group1;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnLogin;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup group2;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnContacts;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnRefreshBalance;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup group3;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnSendMessage;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnReports;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup group4;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnCallUs;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnAboutApp;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnViewAboutApp;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup grpHomePage;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnGoHomePage;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnDownload;
        internal Microsoft.Office.Tools.Ribbon.RibbonLabel lblUserName;
        internal Microsoft.Office.Tools.Ribbon.RibbonLabel lblBalance;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup grpBALANCE;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnUSER;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnBALANCE;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnFB;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup group5;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnChangeLanguae;
    }

    partial class ThisRibbonCollection
    {
        internal TweetsWord Word
        {
            get { return this.GetRibbon<TweetsWord>(); }
        }
    }
}
