namespace SyveTo.Excel
{
    partial class TweetsRibbon : Microsoft.Office.Tools.Ribbon.RibbonBase
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public TweetsRibbon()
            : base(Globals.Factory.GetRibbonFactory())
        {
            InitializeComponent();
        }

        internal Microsoft.Office.Tools.Ribbon.RibbonTab SyveTo;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup grpHomePage;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup group1;
        internal Microsoft.Office.Tools.Ribbon.RibbonLabel lblUserName;
        internal Microsoft.Office.Tools.Ribbon.RibbonLabel lblBalance;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup grpBALANCE;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup group2;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup group3;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup group5;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup group4;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnGoHomePage;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnFaceBook;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnLogin;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnUSER;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnBALANCE;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnRefreshBalance;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnFixNumbers;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnReports;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnContacts;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnUpload;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnDownload;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnSendVarSMS;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnSendMessage;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnChangeLanguae;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnCallUs;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnAboutApp;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnViewAbout;
    }
}
