/*
 * Shows the user's contact groups as a tree, loads groups and their contacts from a remote API,
 * and lets the user add, delete and import contacts and groups. Every server call goes through
 * RunRequest, which fades in a wait overlay, treats response code 999 as success and otherwise
 * shows a mapped or fallback error in the message overlay. Success callbacks reload either the
 * whole group list (RefreshGroups) or one group's contacts (RefreshGroup), making collection
 * changes through DispatchAction. Delete confirmations park their request in OnMessageYes until
 * the user answers the message overlay. The unSorted pseudo-group appears only while
 * ShowAllContacts is set, and each rebuild of Items re-adds it first in that case.
 */
using DevExpress.Mvvm.POCO;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using SyveTo.Api;
using SyveTo.Common.UI.Panes;
using SyveTo.Common.UI.Panes.UI;
using SyveTo.EndPoints;

namespace SyveTo.Common.UI.Panes
{
    /// <summary>
    /// Interaction logic for Groups.xaml
    /// </summary>
    public partial class Groups : UserControl
    {
        /// <summary>
        /// Shared instance handed out by Instance; the public constructor still allows separate
        /// instances.
        /// </summary>
        private static Groups instance;
        /// <summary>
        /// Pseudo-group with no _native; RefreshGroup treats a null _native as a request for all of
        /// the user's contacts rather than one group's.
        /// </summary>
        private readonly ItemGroup unSorted = new ItemGroup{Title = "غير مصنف" };

        public static Groups Instance
        {
            get
            {
                // Created on first access and reused afterwards.
                return instance ?? (instance = new Groups());
            }
        }
        /// <summary>
        /// Root collection bound to the tree; RefreshGroups and ClearView clear and rebuild it in
        /// place.
        /// </summary>
        internal readonly ObservableCollection<BaseItem> Items;


        /// <summary>
        /// Pending confirmation action, set by the delete handlers and consumed by
        /// btnMessageYes_Click or dropped by btnMessageNo_Click.
        /// </summary>
        private Action OnMessageYes;
        /// <summary>
        /// While false, unSorted is kept out of Items and RefreshDefaultGroup sends no request.
        /// </summary>
        private static bool ShowAllContacts = false;

        public Groups()
        {
            InitializeComponent();

            // The tree and the field share one collection instance, so later Clear and Add calls
            // on Items update the tree directly.
            this.tree.ItemsSource = this.Items = new ObservableCollection<BaseItem>();
            if(ShowAllContacts)
                this.Items.Add(unSorted);
            
            // ViewModelSource.Create builds a DevExpress POCO view model whose properties raise
            // change notifications for the bindings.
            this.DataContext = ViewModelSource.Create<GroupsViewModel>();
            this.ViewModel.SetExportText(isAr);

            // Groups are fetched each time the control is loaded, not in the constructor.
            this.Loaded += (a, c) =>
            {
                this.RefreshGroups();
            };

            // Keeps the export text in step with language switches; any exception from the update
            // is swallowed so the switch itself is not interrupted.
            LangueFlag.Instance.OnUpdate += isAr =>
            {
                try
                {
                    this.ViewModel.SetExportText(isAr);
                }
                catch { }
            };
        }
        public GroupsViewModel ViewModel
        {
            get
            {
                GroupsViewModel v = null;
                // v stays null unless DispatchAction has run the action by the time it returns.
                this.DispatchAction(() => v = this.DataContext.As<GroupsViewModel>());
                return v;
            }
        }
        /// <summary>
        /// Breadth-first search below the tree control for the first element whose DataContext is
        /// the same object as ctx; returns null when none matches. Only realized visuals are
        /// searched, so items inside collapsed or virtualized nodes are not found.
        /// </summary>
        private FrameworkElement GetByCtx(object ctx)
        {
            Queue<FrameworkElement> queue = new Queue<FrameworkElement>();
            queue.Enqueue(this.tree);
            while (queue.Count > 0)
            {
                var obj = queue.Dequeue();
                if (obj.DataContext == ctx)
                {
                    return obj;
                }
                int childCount = VisualTreeHelper.GetChildrenCount(obj);
                for (int i = 0; i < childCount; i++)
                {
                    // Visuals that are not FrameworkElements are skipped together with everything
                    // beneath them.
                    if (VisualTreeHelper.GetChild(obj, i) is FrameworkElement child)
                        queue.Enqueue(child);
                }
            }
            return null;
        }

        /// <summary>
        /// Read on every use so messages follow the current language.
        /// </summary>
        bool isAr => LangueFlag.Instance.IsArabic;

        /// <summary>
        /// Reloads all of the user's contacts into unSorted; does nothing while ShowAllContacts is
        /// false.
        /// </summary>
        void RefreshDefaultGroup()
        {
            var req = new BaseReq
            {
                pass = OfficeAppInstance.LoginInfo.pass,
                user = OfficeAppInstance.LoginInfo.user
            };

            if(ShowAllContacts)
            this.RunRequest(req, OfficeAppInstance.Api.GetUserContact, ErrorCodes.UserContactsErrorCodes, res =>
            {
                this.DispatchAction(() =>
                {
                    // Clearing and refilling inside one dispatched action keeps the UI from
                    // showing a mix of old and new contacts.
                    unSorted.Items.Clear();
                    var items = res.contacts.Select(x => new BaseItem
                    {
                        Title = x.name,
                        _native = x
                    });
                    foreach (var x in items)
                    {
                        unSorted.Items.Add(x);
                    }
                    unSorted.UpdateItems();
                });

            }, isAr ? "حدث خطأ عند محاولة تحديث قائمة الأسماء" : "An error occurred while trying to refresh contacts",
            x =>
            {
                this.DispatchAction(() =>
                {
                    // Only these codes empty the group; other failures leave its current contacts
                    // in place.
                    if (x.code == -111 || x.code == -112)
                    {
                        unSorted.Items.Clear();
                        unSorted.UpdateItems();
                    }
                });
            });

        }
        /// <summary>
        /// Replaces the root list with the server's group tree. Subgroups come through ToViewGroup,
        /// but no contacts are loaded here; RefreshGroup does that per group.
        /// </summary>
        void RefreshGroups()
        {
            var req = new BaseReq
            {
                pass = OfficeAppInstance.LoginInfo.pass,
                user = OfficeAppInstance.LoginInfo.user
            };

            
                this.RunRequest(req, OfficeAppInstance.Api.GetUserGroup, ErrorCodes.UserGroupsErrorCodes, res =>
                {
                    this.DispatchAction(() =>
                    {
                        this.Items.Clear();
                        // Re-adding unSorted right after Clear keeps it first in the tree when it
                        // is shown.
                        if (ShowAllContacts)
                            this.Items.Add(this.unSorted);
                        foreach (var x in res.groups.Select(x => ToViewGroup(x)))
                        {
                            this.Items.Add(x);
                        }
                    });

                }, isAr ? "حدث خطأ عند محاولة تحديث مجموعات جهات الإتصال" : "An error occurred while trying to refresh groups",
                x =>
                {
                    this.DispatchAction(() =>
                    {
                        // Only code -117 empties the list; other failures keep the previous groups
                        // visible.
                        if (x.code == -117)
                        {
                            this.Items.Clear();
                            
                            if(ShowAllContacts)
                            this.Items.Add(this.unSorted);
                        }
                    });
                });
            
        }

        /// <summary>
        /// Recursive conversion that always gives a non-null Items: a null subgroups becomes an
        /// empty collection. Example: group A with subgroups [B] becomes ItemGroup A whose Items
        /// holds ItemGroup B with empty Items.
        /// </summary>
        public static ItemGroup ToViewGroup(SyveTo.EndPoints.Group x)
        {
            return new ItemGroup
            {
                Title = x.name,
                _native = x,
                Items = x.subgroups == null ? new ObservableCollection<BaseItem>() : new(x.subgroups.Select(y => ToViewGroup(y)))
            };
        }

        /// <summary>
        /// Empties the tree and unSorted's contacts locally, with no request.
        /// </summary>
        public void ClearView()
        {
            this.Items.Clear();
            this.unSorted.Items.Clear();
            if(ShowAllContacts)
            this.Items.Add(this.unSorted);
        }
        /// <summary>
        /// Reloads the contacts of one group while keeping its subgroup nodes. A null _native
        /// fetches all user contacts; otherwise the group's id is sent. Both paths share the done
        /// handler.
        /// </summary>
        void RefreshGroup(ItemGroup group)
        {
            Action<BaseResponse, IEnumerable<EndPoints.Contact>> done = (res, contacts) =>
            {

                this.DispatchAction(() =>
                {
                    // ToList snapshots the old contacts first; removing while enumerating the live
                    // Where query would modify the collection being iterated. Only non-group
                    // children are removed, so after the refill subgroups come first and contacts
                    // follow.
                    var old = group.Items.Where(x => !(x is ItemGroup)).ToList();
                    foreach (var x in old)
                    {
                        group.Items.Remove(x);
                    }
                    var items = contacts.Select(x => new BaseItem
                    {
                        Title = x.name,
                        _native = x
                    });
                    foreach (var x in items)
                    {
                        group.Items.Add(x);
                    }
                    group.UpdateItems();
                });
                
                
            };

            if (group._native == null)
            {
                var req = new BaseReq
                {
                    user = OfficeAppInstance.LoginInfo.user,
                    pass = OfficeAppInstance.LoginInfo.pass,
                };
                this.RunRequest(req, OfficeAppInstance.Api.GetUserContact, ErrorCodes.UserContact, res =>
                {

                    done(res, res.contacts);

                }, isAr ? "حدث خلل عند تحديث قائمة الأسماء" : "An error occurred while trying to refresh contacts", x =>
                {
                    this.DispatchAction(() =>
                    {
                        if (x.code == -111 || x.code == -112)
                        {
                            this.unSorted.Items.Clear();
                        }
                    });
                });
            }
            else
            {
                var req = new GetGroupContactReq
                {
                    user = OfficeAppInstance.LoginInfo.user,
                    pass = OfficeAppInstance.LoginInfo.pass,
                    grpid = group._native.id
                };
                this.RunRequest(req, OfficeAppInstance.Api.GetGroupContact, ErrorCodes.GroupContact, res =>
                {

                    done(res, res.contacts);

                }, isAr ? $"حدث خلل عند تحديث المجموعة [{group?.Title}]" : $"An error occurred while trying to refresh group [{group?.Title}]", x =>
                {
                    this.DispatchAction(() =>
                    {
                        // On these codes the whole Items collection is cleared, subgroup nodes
                        // included, not just the contacts.
                        if (x.code == -114 || x.code == -113 || x.code == -112)
                        {
                            group.Items.Clear();
                        }
                    });
                });
            }
        }

        private void btnRefreshSelGroup_Click(object sender, RoutedEventArgs e)
        {
            var group = ((sender as Button)?.CommandParameter as ItemGroup);
            if (group != null)
            {
                // Refreshes each group that Recurse yields from the clicked group by following
                // ItemGroup children. Each one starts its own request and wait overlay.
                foreach (var subGroup in group.Recurse(x => x.Items.Select(v => v as ItemGroup).Where(v => v != null)))
                    this.RefreshGroup(subGroup);
            }
        }

        private void btnMessageYes_Click(object sender, RoutedEventArgs e)
        {
            this.gdMessage.Fade(false);
            // The field is cleared before the call, so a repeated click cannot run the same action
            // twice, and an action that sets a new OnMessageYes is not wiped afterwards.
            var yes = this.OnMessageYes;
            this.OnMessageYes = null;
            yes?.Invoke();
        }

        private void btnMessageNo_Click(object sender, RoutedEventArgs e)
        {
            this.OnMessageYes = null;
            this.gdMessage.Fade(false); 
        }

        private void btnDoAddContact_Click(object sender, RoutedEventArgs e)
        {
            
            // The group chosen in the add-contact dialog decides the route: with no id, a
            // standalone contact is created; with an id, a one-item list is exported into that
            // group.
            var group = this.ViewModel.SelectedMainGroup;
            var grpID = (group?.GetID());
            if (grpID == null)
            {
                var req = new NewContactReq{
                    user = OfficeAppInstance.LoginInfo.user,
                    pass = OfficeAppInstance.LoginInfo.pass,
                    name = this.ViewModel.NewContactName,
                    mobile = this.ViewModel.NewContactMobile
                };
                this.RunRequest(req, OfficeAppInstance.Api.NewContact, ErrorCodes.NewContactsErrorCodes, res =>
                {
                    this.gdAddContact.Fade(false);
                    // A standalone add reloads the whole group list, not just one group.
                    this.RefreshGroups();

                }, isAr ? "حدث خطأ أثناء محاولة اضافة جهة اتصال جديدة !" : "An error occurred while trying to add new contact");
            }
            else
            {
                var req = new ExportToGroupReq{
                    user = OfficeAppInstance.LoginInfo.user,
                    pass = OfficeAppInstance.LoginInfo.pass,
                    group_id = grpID,
                    data = new List<EndPoints.Contact>()
                    {
                        new EndPoints.Contact{
                            name = this.ViewModel.NewContactName,
                            mobile =  this.ViewModel.NewContactMobile
                        }
                    }
                };
                this.RunRequest(req, OfficeAppInstance.Api.ExportToGroup, ErrorCodes.ExportToGroupErrorCodes, res =>
                {
                    this.gdAddContact.Fade(false);
                    // Only the target group is reloaded, so its subgroup nodes stay as they are.
                    this.RefreshGroup(group);

                }, isAr ? "حدث خطأ أثناء محاولة اضافة جهة اتصال جديدة !" : "An error occurred while trying to add new contact");
            }
        }
        public void AddContacts()
        {
        }

        /// <summary>
        /// Hides the wait overlay at once, without fading, and shows the message overlay with only
        /// the positive button.
        /// </summary>
        void ShowErrorMessage(string error)
        {
            this.DispatchAction(() =>
            {
                this.gdWait.Visibility = Visibility.Collapsed;
                this.gdWait.Opacity = 0;
                this.ViewModel.MessageBody = error;
                this.ViewModel.MessageNegativeVisibility = Visibility.Collapsed;
                this.ViewModel.MessagePositiveButton = isAr ? "موافق" : "Ok";
                this.gdMessage.Fade(true);
            });
        }
        /// <summary>
        /// Shared request path: shows the wait overlay, registers onErr for this request while the
        /// using block runs, then starts the call. In the completion callback, code 999 runs
        /// onSuccess and fades out the overlay. Any other code runs onError and then shows the text
        /// mapped from the code in messages, or UnknownError with the server's msg appended.
        /// </summary>
        void RunRequest<TReq, TRes>(TReq req, Func<TReq, Result<TRes>> func, Dictionary<int, string> messages, Action<TRes> onSuccess, string UnknownError, Action<TRes> onError = null)
            where TReq : AbstractReq
            where TRes : BaseResponse
        {
            this.gdWait.Fade(true);
            var st = DateTime.UtcNow;
            var onErr = new Action<Exception>(error =>
            {
                this.ShowErrorMessage(error != null ? error.ErrorMessage() : null);
                this.gdWait.Fade(false);
            });
            // The handler registration is disposed as soon as the block exits, right after Start
            // returns.
            using (OfficeAppInstance.AddErrorHandler(req, onErr))
            {
                func(req).OnDone((error, value, text) =>
               {
                   var elapsed = DateTime.UtcNow.Subtract(st).TotalSeconds;
                   // Keeps the wait overlay up for at least about a second. Example: a reply after
                   // 0.3 s is held until roughly 1.3 s, while a reply after 2 s is handled at
                   // once.
                   if (elapsed < 1.1) Thread.Sleep(1000);
                   if (error != null)
                   {
                       this.ShowErrorMessage(error != null ? error.ErrorMessage() : null);
                   }
                   else
                   {
                       var msg = "";
                       if (value.code == 999)
                       {
                           // onSuccess runs before the overlay starts fading out.
                           onSuccess(value);
                           this.DispatchAction(() => this.gdWait.Fade(false));
                       }
                       else
                       {
                           onError?.Invoke(value);
                           // Example: if code 5 is a key in messages, that text is shown. If the
                           // code is missing or messages is null, UnknownError is shown with
                           // value.msg added through AppendLine.
                           this.ShowErrorMessage(messages?.TryGetValue(value.code, out msg) ?? false ? msg : UnknownError.AppendLine(value.msg));
                       }
                   }
               }).Start();
            }
        }

        private void btnDoAddGroup_Click(object sender, RoutedEventArgs e)
        {

            var req = new NewGroupReq{
                user = OfficeAppInstance.LoginInfo.user,
                pass = OfficeAppInstance.LoginInfo.pass,
                name = this.ViewModel.NewGroupName,
                parent = this.ViewModel.AddAsSubGroup ? (this.ViewModel.SelectedMainGroup?.GetID()) : ""
            };
            this.RunRequest(req, OfficeAppInstance.Api.NewGroup, ErrorCodes.NewGroupErrorCodes, res =>
            {
                this.RefreshGroups();
                this.gdAddGroup.Fade(false);
            }, isAr ? "حدث خطأ أثناء محاولة اضافة مجموعة جديدة !" : "An error occurred while trying to add new group");
        }

        private void btnCancelAddGroup_Click(object sender, RoutedEventArgs e)
        {
            this.gdAddGroup.Fade(false);
        }

        private void btnCancelAddContact_Click(object sender, RoutedEventArgs e)
        {
            this.gdAddContact.Fade(false);
        }

        private void btnRefreshAll_Click(object sender, RoutedEventArgs e)
        {
            this.RefreshGroups();
        }

        private void gdAddContact_Click(object sender, MouseButtonEventArgs e)
        {
            this.ViewModel.NewContactName = "";
            this.ViewModel.NewContactMobile = "";

            // Flattens every group in the tree with its nested subgroups through Recurse, so a
            // contact can be added to a subgroup. The first entry becomes the default choice.
            var mainGroup = this.tree.ItemsSource?.OfType<ItemGroup>()?.ToList()?.SelectMany(kv => kv.Recurse(x => x.Items.Select(v => v as ItemGroup).Where(v => v != null)));
            this.ViewModel.MainGroups = new ObservableCollection<ItemGroup>(mainGroup ?? new List<ItemGroup>());
            this.ViewModel.SelectedMainGroup = mainGroup?.FirstOrDefault();
            this.gdAddContact.Fade(true);
        }

        private void gdAddGroup_Clcik(object sender, MouseButtonEventArgs e)
        {
            this.ViewModel.NewGroupName = "";
            this.ViewModel.AddAsSubGroup = false;
            var mainGroup = this.tree.ItemsSource?.OfType<ItemGroup>()?.ToList();

            this.ViewModel.NewGroupName = "";
            this.ViewModel.AddAsSubGroup = false;

            // Only top-level groups that have a server record are offered as parents, which leaves
            // out unSorted.
            this.ViewModel.MainGroups = new ObservableCollection<ItemGroup>((mainGroup ?? new List<ItemGroup>()).Where(x => x._native != null));
            this.ViewModel.SelectedMainGroup = mainGroup?.FirstOrDefault();
            this.gdAddGroup.Fade(true);
        }

        private void gdDelContact_Click(object sender, MouseButtonEventArgs e)
        {
            var selItem = this.gdView.SelectedItem.As<BaseItem>();
            // Group rows and items without an id are ignored, so only real contacts reach the
            // delete prompt.
            if (selItem is ItemGroup) return;
            if (selItem == null || selItem?.GetID() == null) return;
            var contactName = selItem.Title;
            this.ViewModel.MessageNegativeVisibility = Visibility.Visible;
            this.ViewModel.MessagePositiveButton = isAr ? "نعم" : "yes";
            var group = this.tree.SelectedItem.As<ItemGroup>();
            if (group == null) return;
            var groupID = (group?.GetID());
            // With no selected group id, "1" is sent and the prompt says the delete is permanent.
            // Inside a group, "0" is sent and the prompt names the group the contact is removed
            // from.
            var mDeleteFromAll = groupID == null ? "1" : "0";
            this.ViewModel.MessageBody = isAr ? $"هل انت متأكد أنك تريد حذف جهة الاتصال " + $"[{contactName}] " : "are you sure you wat to delete the contact" + $" [{contactName}] ";
            if (groupID == null)
                this.ViewModel.MessageBody += isAr ? "نهائيا" : "permanently";
            else
                this.ViewModel.MessageBody += (isAr ? "من المجموعة " : "from the group") +
                    $"[{group.Title}] ";

            this.ViewModel.MessageBody += isAr ? "؟" : "?";
            // The request waits for confirmation; selItem, groupID and the flag are captured when
            // the delete is clicked, not when it is confirmed.
            this.OnMessageYes = () =>
            {
                var req = new DeleteContactsReq
                {
                    user = OfficeAppInstance.LoginInfo.user,
                    pass = OfficeAppInstance.LoginInfo.pass,
                    contacts_ids = new List<string> { selItem.GetID() },
                    group_id = groupID,
                    delete_from_contacts = mDeleteFromAll
                };
                this.RunRequest(req, OfficeAppInstance.Api.DeleteContacts, ErrorCodes.NewGroupErrorCodes, res =>
                {
                    this.RefreshGroups();
                }, isAr ? "حدث خطأ أثناء محاولة حذف جهة الاتصال !" : "An error occurred while trying to remove contact");
            };
            this.gdMessage.Fade(true);
        }

        private void gdDelGroup_Click(object sender, MouseButtonEventArgs e)
        {
            var selItem = this.tree.SelectedItem.As<ItemGroup>();
            if (selItem == null || selItem?.GetID() == null) return;
            var groupName = selItem.Title;
            this.ViewModel.MessageBody = (isAr ? $"هل انت متأكد أنك تريد حذف المجموعة " : "Are you sure you want to remove the group") + $"\r\n[{groupName}] " + (isAr ? "نهائيا ؟" : "permanently");
            this.ViewModel.MessageNegativeVisibility = Visibility.Visible;
            this.ViewModel.MessagePositiveButton = isAr ? "نعم" : "yes";
            this.OnMessageYes = () =>
            {
                var req = new DeleteGroupReq
                {
                    user = OfficeAppInstance.LoginInfo.user,
                    pass = OfficeAppInstance.LoginInfo.pass,
                    group_id = selItem.GetID(),
                    delete_related_contacts = "1"
                };
                this.RunRequest(req, OfficeAppInstance.Api.DeleteGroup, ErrorCodes.NewGroupErrorCodes, res =>
                {
                    this.RefreshGroups();
                }, isAr ? "حدث خطأ أثناء محاولة حذف المجموعة !" : "An error occurred while trying to delete the group");
            };
            this.gdMessage.Fade(true);
        }

        private void gdImportExcel_Click(object sender, MouseButtonEventArgs e)
        {
            var imEx = new ImportExcelContacts();

            // Gathers every group and nested subgroup that has a server record. An empty result
            // stops the import before the window opens.
            var groups = this.tree?.Items?.OfType<ItemGroup>().SelectMany(group => group.Recurse(x => x.Items.Select(v => v as ItemGroup).Where(v => v != null)))
                .Where(x => x._native != null).ToList();

            if (groups == null || groups.Count == 0)
            {
                this.ShowErrorMessage(isAr ? "لا يمكن استيراد جهات الاتصال الى مجموع الاسماء غير المصنفة الرجاء اضافة مجموعة جديدة !" : "Can not import contact to the unclassified contacts");
                return;
            }

            imEx.ViewModel.Groups = groups;

            try
            {
                var wnd = OfficeAppInstance.Instance.ActiveWindowHandle;
                // Owning the dialog by the host's active window keeps it above that window. Any
                // failure is ignored, and the dialog still opens without an owner.
                new WindowInteropHelper(imEx).Owner = wnd;
            }
            catch
            { }

            // ShowDialog blocks until the import window is closed.
            imEx.ShowDialog();
        }
    }
}
