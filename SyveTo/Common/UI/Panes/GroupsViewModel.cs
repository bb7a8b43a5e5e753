/*
 * Holds the state a groups pane binds to: entry fields for a new group or contact, the chosen
 * parent group and the list of main groups, message text and button visibility, and the import
 * source label, all as virtual properties in the DevExpress POCO view model style.
 */
using DevExpress.Mvvm.POCO;
using System.Collections.ObjectModel;
using System.Windows;

namespace SyveTo.Common.UI.Panes
{
    public class GroupsViewModel
    {


        public virtual string NewGroupName { get; set; }
        public virtual string NewContactName { get; set; }
        public virtual string  NewContactMobile { get; set; }
        public virtual bool AddAsSubGroup { get; set; }
        public virtual ItemGroup SelectedMainGroup { get; set; }
        public virtual ObservableCollection<ItemGroup> MainGroups { get; set; }
        public virtual string MessageBody { get; set; }
        public virtual string MessagePositiveButton { get; set; }
        public virtual Visibility MessageNegativeVisibility { get; set; }
        /// <summary>
        /// Read once when the view model is constructed, so the Excel import option reflects the
        /// host at that moment only.
        /// </summary>
        public virtual Visibility ImportFromExcelVisibility { get; set; } =  OfficeAppInstance.Instance.IsExcel ? Visibility.Visible : Visibility.Collapsed;
        public virtual string ImportFromAppTitle { get; set; }
        /// <summary>
        /// Chooses the Outlook label when the host is Outlook and the Excel label otherwise, in
        /// Arabic when isAr is true.
        /// </summary>
        internal void SetExportText(bool isAr)
        {
            ImportFromAppTitle =  isAr? (OfficeAppInstance.Instance.IsOutlook? "اوتلوك" : "اكسل ") : (OfficeAppInstance.Instance.IsOutlook ? "Outlook" : "Excel"); 
        }
    }
}
