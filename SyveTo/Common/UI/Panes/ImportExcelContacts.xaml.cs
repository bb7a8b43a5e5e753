/*
 * Builds a contact list from the host application and sends it to a chosen group on the server.
 * Under Excel it reads the sheet's rows, treats the first non-empty row as the column headers, and
 * rebuilds the preview list whenever the name or mobile column selection changes. Otherwise it
 * loads contacts from Outlook on a background thread. Every server call goes through RunRequest,
 * which shows the wait overlay and then either runs a success callback or shows the message
 * overlay with an error text. The view model must be set as DataContext before
 * InitializeComponent, and the column-change handler must be subscribed before the default columns
 * are selected.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using DevExpress.Mvvm.POCO;
using DevExpress.Mvvm.DataAnnotations;
using SyveTo.Api;
using SyveTo.Common.UI.Panes.UI;
using SyveTo.EndPoints;

namespace SyveTo.Common.UI.Panes
{
    public partial class ImportExcelContacts : Window
    {
        /// <summary>
        /// Reads the DataContext through DispatchFunc, so request callbacks can use the view model
        /// as well as the UI code.
        /// </summary>
        public ImportsModel ViewModel
        {
            get
            {
                return this.DispatchFunc(() => DataContext.As<ImportsModel>());
            }
        }

        /// <summary>
        /// Shows the wait overlay and starts the call. If the response arrives within 1.1 seconds,
        /// the callback sleeps one more second: a 0.2 s reply finishes after about 1.2 s, while a
        /// 1.2 s reply is not delayed. Response code 999 counts as success. onSuccess is invoked
        /// directly, without dispatching, so callbacks that change view-model properties or close
        /// the window wrap that work in DispatchAction themselves.
        /// </summary>
        private void RunRequest<TReq, TRes>(TReq req, Func<TReq, Result<TRes>> func, Dictionary<int, string> messages, Action<TRes> onSuccess, string UnknownError, Action<TRes> onError = null)
            where TReq : AbstractReq
            where TRes : BaseResponse
        {
            this.gdWait.Fade(true, 0);

            var st = DateTime.UtcNow;
            // The registration returned by AddErrorHandler is disposed as soon as Start returns,
            // not when the response arrives.
            using (OfficeAppInstance.AddErrorHandler(req, (error) => { this.ShowErrorMessage(error?.ErrorMessage()); this.gdWait.Fade(false, 0); }))
                func(req).OnDone((error, value, text) =>
                {
                    var elapsed = DateTime.UtcNow.Subtract(st).TotalSeconds;
                    if (elapsed < 1.100) Thread.Sleep(1000);
                    if (error != null) { this.ShowErrorMessage(error?.ErrorMessage()); }
                    else
                    {
                        var message = "";
                        if (value.code == 999)
                        {
                            onSuccess(value);
                            this.DispatchAction(() => this.gdWait.Fade(false, 0));
                        }
                        else
                        {
                            onError?.Invoke(value);
                            // Uses the mapped text for a known code. An unmapped code, or a null
                            // map, falls back to UnknownError followed by the server's msg through
                            // AppendLine.
                            this.ShowErrorMessage(messages?.TryGetValue(value.code, out message) == true ? message : UnknownError.AppendLine(value.msg));
                        }
                    }
                }).Start();
        }

        /// <summary>
        /// Chooses between the Arabic and English text for every message and button label in this
        /// window.
        /// </summary>
        bool isAr { get { return Panes.UI.LangueFlag.Instance.IsArabic; } }

        /// <summary>
        /// Hides the wait overlay at once by collapsing it and zeroing its opacity, without fading.
        /// It then shows the message overlay with only the positive button, and is safe to call
        /// from request callbacks because it dispatches.
        /// </summary>
        void ShowErrorMessage(string error)
        {
            this.DispatchAction(() =>
            {
                this.gdWait.Visibility = Visibility.Collapsed;
                this.gdWait.Opacity = 0;

                ViewModel.MessageBody = error;
                ViewModel.MessageNegativeVisibility = Visibility.Collapsed;
                ViewModel.MessagePositiveButton = !isAr? "Ok" : "موافق";
                this.gdMessage.Fade(true, 0);
            });
        }

        /// <summary>
        /// One row of the preview list. Email is only filled in on the Outlook path; Excel rows
        /// carry only a name and a mobile.
        /// </summary>
        public class Contact
        {
            public virtual string Name { get; set; }
            public virtual string Mobile { get; set; }
            public virtual string Email { get; set; }
        }

        /// <summary>
        /// A null group gives a null group_id. On success the window closes, and failures are
        /// mapped through ExportToGroupErrorCodes.
        /// </summary>
        public void AddContact(ItemGroup group, List<SyveTo.EndPoints.Contact> data)
        {
            var groupid = group?.GetID();
            var req = new ExportToGroupReq { user = OfficeAppInstance.LoginInfo.user, pass = OfficeAppInstance.LoginInfo.pass, group_id = groupid, data = data };
            this.RunRequest(req, OfficeAppInstance.Api.ExportToGroup, ErrorCodes.ExportToGroupErrorCodes,
                (res) =>
                {
                    this.DispatchAction(this.Close);
                }, !isAr? "An error occurred while trying to import the contacts" : "حدث خطأ أثناء محاولة استيراد جهات الاتصال !");
        }

        /// <summary>
        /// A DevExpress POCO view model: ViewModelSource.Create generates change notification for
        /// the virtual properties, which the bindings rely on.
        /// </summary>
        public class ImportsModel
        {
            public virtual string NewGroupName { get; set; }
            public virtual bool AddAsSubGroup { get; set; }
            public virtual ItemGroup SelectedMainGroup { get; set; }
            public virtual ObservableCollection<ItemGroup> MainGroups { get; set; }
            public virtual string MessageBody { get; set; }
            public virtual string MessagePositiveButton { get; set; }
            public virtual Visibility MessageNegativeVisibility { get; set; }

            public virtual List<ItemGroup> Groups { get; set; }
            public virtual ItemGroup SelectedGroup { get; set; }

            /// <summary>
            /// Raised by both column-selection setters so the window can rebuild Numbers from Data.
            /// </summary>
            public event Action OnSelectedNameMobileColumnChanged;

            [BindableProperty(OnPropertyChangedMethodName = "SelectedNameColumnUpdated")]
            public virtual Ref<string> SelectedNameColumn { get; set; }
            protected void SelectedNameColumnUpdated(Ref<string> oldValue)
            {
                OnSelectedNameMobileColumnChanged?.Invoke();
            }

            /// <summary>
            /// The header cells of the first data row. A selection is turned back into a cell
            /// position with Columns.IndexOf.
            /// </summary>
            public virtual List<Ref<string>> Columns { get; set; }

            [BindableProperty(OnPropertyChangedMethodName = "SelectedMobileColumnUpdated")]
            public virtual Ref<string> SelectedMobileColumn { get; set; }
            protected void SelectedMobileColumnUpdated(Ref<string> oldValue)
            {
                OnSelectedNameMobileColumnChanged?.Invoke();
            }

            /// <summary>
            /// The contacts previewed and imported. Data holds the sheet rows after the header row.
            /// </summary>
            public virtual List<Panes.ImportExcelContacts.Contact> Numbers { get; set; }
            public virtual List<List<string>> Data { get; set; }
        }

        public ImportExcelContacts()
        {

            UI.LangueFlag.Instance.BindToWindow(this,
              "تصدير جهات الاتصال من Excel",
              "Export Contacts From Excel");


            // The model is assigned before InitializeComponent so the XAML bindings find it.
            this.DataContext = ViewModelSource.Create<ImportsModel>();
            ViewModel.OnSelectedNameMobileColumnChanged += ViewModel_OnSelectedNameMobileColumnChanged;

            InitializeComponent();

            try
            {
                if (OfficeAppInstance.Instance.IsExcel)
                {
                    var rows = OfficeAppInstance.Instance.ExcelRows();
                    // Keeps only rows with at least one non-empty cell and caps them at 100000
                    // including the header. For example, rows [header, r1, blank, r2] give Columns
                    // from the header and Data [r1, r2].
                    var data = rows.Where(x => x.Any(v => !v.IsEmpty())).Take(100000).ToList();

                    ViewModel.Columns = data.FirstOrDefault()?.Select(x => new UI.Ref<string>(x)).ToList();
                    // By default the name comes from the first column and the mobile from the
                    // second. With a single column there is no mobile default. Data is handed
                    // over after both, so neither selection builds the list alone.
                    ViewModel.SelectedNameColumn = ViewModel.Columns?.FirstOrDefault();
                    ViewModel.SelectedMobileColumn = ViewModel.Columns?.Skip(1)?.FirstOrDefault();
                    ViewModel.Data = data.Skip(1).ToList();
                    // Called explicitly because the selection setters above ran while Data was
                    // still null.
                    ViewModel_OnSelectedNameMobileColumnChanged();
                }
                else
                {
                    // Outlook contacts are read off the UI thread. Only contacts that have a
                    // mobile are kept, and they are handed to the view model through the
                    // dispatcher. Failures are swallowed and leave Numbers unset.
                    new Thread(() =>
                    {
                        try
                        {
                            var contacts = OfficeAppInstance.Instance.OutlookContacts().Where(x => !x.Mobile.IsEmpty()).Select(v => new Contact
                            {
                                Email = v.Email,
                                Mobile = v.Mobile,
                                Name = v.Name,
                            }).ToList();

                            this.DispatchAction(() => ViewModel.Numbers = contacts);
                        }
                        catch { }
                    }).Start();
                }
            }
            catch
            {
            }


            // ContentRendered can fire more than once; the handler raises OnShown only on the
            // first render.
            this.ContentRendered += ImportExcelContacts_ContentRendered;
        }

        /// <summary>
        /// In Outlook mode the column pickers are hidden. The second child of nRows is removed
        /// twice, which drops what were originally its second and third children, and the grid is
        /// reduced to one row. Each call with true removes two more children.
        /// </summary>
        public void SetupAppType(bool isOutlook)
        {
            this.MailHeader.Visibility = isOutlook ? Visibility.Visible : Visibility.Collapsed;
            this.gdSelNumberColumn.Visibility = !isOutlook ? Visibility.Visible : Visibility.Collapsed;
            this.gdSelNameColumn.Visibility = !isOutlook ? Visibility.Visible : Visibility.Collapsed;

            if (isOutlook)
            {
                this.nRows.Children.RemoveAt(1);
                this.nRows.Children.RemoveAt(1);
                this.nRows.Rows = 1;
            }
        }

        public event Action OnShown;

        bool firstRender = true;
        private void ImportExcelContacts_ContentRendered(object sender, EventArgs e)
        {
            if (firstRender) OnShown?.Invoke();
            firstRender = false;
        }



        public void RefreshGroups()
        {
            var req = new BaseReq { user = OfficeAppInstance.LoginInfo.user, pass = OfficeAppInstance.LoginInfo.pass };
            this.RunRequest(req, OfficeAppInstance.Api.GetUserGroup,
                ErrorCodes.UserGroupsErrorCodes,
                (res) =>
                {
                    this.DispatchAction(() =>
                        {
                            // Converts the returned groups to view groups and passes each top
                            // group to Exts.Recurse with a selector of its ItemGroup children.
                            // SelectMany then flattens the results, and only groups whose _native
                            // is set are kept. The first group becomes the selection.
                            ViewModel.Groups = res.groups.Select(x => ContactSelector.ToViewGroup(x)).OfType<ItemGroup>().SelectMany(group => Exts.Recurse(group, x => x.Items.Select(v => v as ItemGroup).Where(v => v != null))).Where(x => x._native != null).ToList();
                            ViewModel.SelectedGroup = ViewModel.Groups.FirstOrDefault();
                        });
                }, !isAr ? "An error occurred while trying to refresh groups" : "حدث خطأ عند محاولة تحديث مجموعات جهات الإتصال",
                (x) =>
                {
                    // A -117 response code clears the group list. Other error codes leave the list
                    // unchanged.
                    this.DispatchAction(() => { if (x.code == -117) ViewModel.Groups = null; });

                });
        }

        private void ViewModel_OnSelectedNameMobileColumnChanged()
        {
            // Example: with Columns [N, P, E], mobile P and name N, numIndex is 1 and nameIndex is
            // 0. A row ["a", "1"] becomes Name a and Mobile 1, while a row ["a"] has no mobile and
            // is dropped.
            var numIndex = ViewModel.Columns.IndexOf(ViewModel.SelectedMobileColumn);
            var nameIndex = ViewModel.Columns.IndexOf(ViewModel.SelectedNameColumn);

            // Each data row is mapped by column position. With no column chosen, or in rows shorter
            // than the chosen index, the field is null, and rows without a mobile value are dropped.
            if (ViewModel.Data == null) ViewModel.Numbers = null;
            else
                ViewModel.Numbers = ViewModel.Data.Select(x => new Contact
                {
                    Mobile = numIndex >= 0 && x?.Count > numIndex ? x[numIndex] : null,
                    Name = nameIndex >= 0 && x?.Count > nameIndex ? x[nameIndex] : null
                }).Where(x => !x.Mobile.IsEmpty()).ToList();
        }



        private void btnCancelClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Import needs at least one contact and a selected group. The preview rows are then copied
        /// into the endpoint's Contact shape, including a null Email for Excel rows.
        /// </summary>
        private void btnImportClick(object sender, RoutedEventArgs e)
        {
            if ((ViewModel?.Numbers?.Count ?? 0) == 0)
            {
                ShowErrorMessage(!isAr ? "No Contacts to import" : "لا يوجد اسماء لاستيرادها !");
                return;
            }
            if (ViewModel.SelectedGroup == null)
            {
                ShowErrorMessage(!isAr ? "Please select the group the import contacts to it" : "الرجاء اختيار المجموعة التي تريد استيراد الاسماء اليها !");
                return;
            }


            this.AddContact(ViewModel.SelectedGroup, ViewModel.Numbers.Select(x => new SyveTo.EndPoints.Contact { mobile = x.Mobile, name = x.Name, email = x.Email }).ToList());
        }

        /// <summary>
        /// Both message buttons only hide the overlay, since ShowErrorMessage collapses the
        /// negative button.
        /// </summary>
        private void btnMessageYes_Click(object sender, RoutedEventArgs e)
        {
            this.gdMessage.Fade(false, 0);
        }

        private void btnMessageNo_Click(object sender, RoutedEventArgs e)
        {
            this.gdMessage.Fade(false, 0);
        }

        /// <summary>
        /// Resets the add-group form. The parent choices are the current groups that have a _native
        /// value, and the first current group is preselected as the parent.
        /// </summary>
        private void btnAddNewGroup_Click(object sender, RoutedEventArgs e)
        {
            var oldGroups = ViewModel.Groups;
            ViewModel.NewGroupName = "";
            ViewModel.AddAsSubGroup = false;
            ViewModel.MainGroups = new ObservableCollection<ItemGroup>((oldGroups ?? new List<ItemGroup>()).Where(x => x._native != null));
            ViewModel.SelectedMainGroup = oldGroups?.FirstOrDefault();
            this.gdAddGroup.Fade(true, 0);
        }

        private void btnRefreshGRoups_Click(object sender, RoutedEventArgs e)
        {
            this.RefreshGroups();
        }

        private void btnDoAddGroup_Click(object sender, RoutedEventArgs e)
        {
            // The selected parent's ID is sent only when AddAsSubGroup is set; otherwise parent is
            // an empty string. On success the groups are fetched again and the form is hidden.
            var req = new NewGroupReq { user = OfficeAppInstance.LoginInfo.user, pass = OfficeAppInstance.LoginInfo.pass, name = ViewModel.NewGroupName, parent = ViewModel.AddAsSubGroup ? ViewModel.SelectedMainGroup?.GetID() : "" };
            this.RunRequest(req, OfficeAppInstance.Api.NewGroup, ErrorCodes.NewGroupErrorCodes, (res) => {
                this.RefreshGroups();
                this.gdAddGroup.Fade(false, 0);
            }, !isAr? "An error occurred while trying to add new group" : "حدث خطأ أثناء محاولة اضافة مجموعة جديدة !");
        }

        private void btnCancelAddGroup_Click(object sender, RoutedEventArgs e)
        {
            this.gdAddGroup.Fade(false, 0);
        }
    }
}
