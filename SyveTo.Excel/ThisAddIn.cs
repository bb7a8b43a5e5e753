using System;
using SyveTo.Api;
using SyveTo.Common.UI;
using SyveTo.EndPoints;
using SyveTo.Excel.Properties;

namespace SyveTo.Excel
{
    /// <summary>
    /// The add-in that Excel loads: it connects to the gateway at the ApiUrl setting and starts the
    /// version check; at shutdown the ribbon detaches its panes.
    /// </summary>
    public partial class ThisAddIn
    {
        private void ThisAddIn_Startup(object sender, EventArgs e)
        {
            OfficeAppInstance.Api = RestClient.Create<SyveToApi>(Settings.Default.ApiUrl);
            VersionChecker.SetupErrors();
        }

        private void ThisAddIn_Shutdown(object sender, EventArgs e)
        {
            OfficeAppInstance.Instance?.OnShutDown();
        }

        private void InternalStartup()
        {
            this.Startup += new EventHandler(ThisAddIn_Startup);
            this.Shutdown += new EventHandler(ThisAddIn_Shutdown);
        }
    }
}
