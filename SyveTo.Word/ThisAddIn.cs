using System;
using Microsoft.Office.Core;
using SyveTo.Api;
using SyveTo.Common.UI;
using SyveTo.EndPoints;
using SyveTo.Word.Properties;

namespace SyveTo.Word
{
    /// <summary>
    /// The add-in that Word loads: it connects to the gateway at the ApiUrl setting, starts the
    /// version check and adds a right-click entry that sends the selected text as an SMS.
    /// </summary>
    public partial class ThisAddIn
    {
        /// <summary>
        /// Kept in a field so the entry and its handler live as long as the add-in.
        /// </summary>
        private CommandBarButton sendSelectionEntry;

        private void ThisAddIn_Startup(object sender, EventArgs e)
        {
            OfficeAppInstance.Api = RestClient.Create<SyveToApi>(Settings.Default.ApiUrl);
            VersionChecker.SetupErrors();

            sendSelectionEntry = (CommandBarButton)Application.CommandBars["Text"].Controls.Add(MsoControlType.msoControlButton, Temporary: true);
            sendSelectionEntry.Caption = "SyveTo SMS";
            sendSelectionEntry.Click += (CommandBarButton ctrl, ref bool cancelDefault) => TweetsWord.SendMessage(Application.Selection.Text);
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
