/*
 * Drives a WPF pane for writing and sending SMS messages. Once login info exists, it loads contact
 * groups and sender names from the API. Recipients come from a tree, a contact dialog or selected
 * Excel cells, and the message is sent after a yes/no confirmation. Each refresh starts one or
 * more API requests whose callbacks share an error list and a locked counter; the callback that
 * brings the counter to zero either reports the collected errors or hides the wait overlay.
 * Overlays are shown and hidden with Exts.Fade, and pending actions wait in fields such as onYes
 * until the matching button takes them. UnLogin resets the model so the next layout pass reloads
 * everything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using SyveTo.EndPoints;
using SyveTo.Common.UI.Panes;
using SyveTo.Common.UI.Panes.UI;

namespace SyveTo.Common.UI.Panes
{
    /// <summary>
    /// Interaction logic for SendSMS.xaml
    /// </summary>
    public partial class SendSMS : UserControl
    {
        /// <summary>
        /// Backing field for Instance, created on first access and reused afterwards.
        /// </summary>
        private static SendSMS _SendSMS;

        /// <summary>
        /// Bound view model. Its properties are virtual because ViewModelSource.Create builds a
        /// DevExpress POCO subclass that raises change notifications for virtual properties.
        /// </summary>
        public class Model
        {
            public virtual string MessageBody { get; set; }
            public virtual string MessagePositiveButton { get; set; }
            public virtual Visibility MessageNegativeVisibility { get; set; } = Visibility.Visible;
            public virtual ObservableCollection<BaseItem> Items { get; set; } = new ObservableCollection<BaseItem>();
            /// <summary>
            /// Placeholder group shown at the top of the tree only when ViewUnSorted is true;
            /// double-clicking it never adds it as a recipient.
            /// </summary>
            public virtual ItemGroup unSorted { get; set; } = new ItemGroup { Title = "غير مصنف" };
            public virtual List<Sender> Senders { get; set; }
            public virtual Sender Sender { get; set; }
        }

        /// <summary>
        /// Static, so it applies to every contacts refresh of every instance, checked each time the
        /// tree is rebuilt.
        /// </summary>
        public static bool ViewUnSorted = false;

        private bool isAr => LangueFlag.Instance.IsArabic;

        public SendSMS()
        {
            // DataContext is set before InitializeComponent, so bindings in the XAML resolve
            // against the model from the start.
            this.DataContext = ViewModelSource.Create(() => new Model());
            InitializeComponent();

            // The Excel recipient option and its panel appear only when the host application is
            // Excel; btnSend_Click checks this same visibility before reading cells.
            gdFromExcel.Visibility = cbxFromExcel.Visibility = (OfficeAppInstance.Instance.IsExcel) ? Visibility.Visible : Visibility.Collapsed;

            // LayoutUpdated fires on every layout pass; the handler uses infoUpdated so loading
            // happens once per login.
            this.LayoutUpdated += SendSMS_LayoutUpdated;
        }

        /// <summary>
        /// Run once when the user dismisses the message overlay, then cleared.
        /// </summary>
        private Action onMessageDismiss;
        /// <summary>
        /// Set by btnRequestSenders_Click and consumed by btnDoNewSender_Click.
        /// </summary>
        private Action onAddNewSenderOK;
        /// <summary>
        /// Holds the send action while the yes/no prompt is open; Yes runs it, No discards it.
        /// </summary>
        private Action onYes;

        /// <summary>
        /// Only the positive button text and the body change; MessageNegativeVisibility is left as
        /// it was.
        /// </summary>
        public void ShowYesNoMessage(string message)
        {
            DataModel.MessagePositiveButton = !isAr ? "Yes" : "نعم";
            DataModel.MessageBody = message;
            Exts.Fade(gdMessageYesNo, true, 0);
        }

        /// <summary>
        /// Refreshes contacts and senders in parallel behind the wait overlay and reports all
        /// failures together once both have finished.
        /// </summary>
        private void loadRefresh()
        {
            Exts.Fade(gdWait, true, 0);

            // Starts at the number of requests. Contacts and senders each decrement it once, so
            // the second callback to finish gets 0 and calls done.
            var count = 2;
            var counterLock = new object();

            var errors = new List<string>();
            Action<string> addError = error => { lock (errors) errors.Add(error); };
            Func<int> decrease = () => { lock (counterLock) return --count; };

            Action done = () =>
            {
                // Blank entries are filtered out and duplicates removed. For example, two requests
                // failing with the same network error produce one message instead of two.
                var ers = errors.Where(x => !Exts.IsEmpty(x)).Distinct().ToList();
                var message = "";
                // With several errors, a language-dependent header is followed by the errors
                // joined with commas, e.g. header + "A,B". A single error is shown alone.
                if (ers.Count > 1) message = (isAr ? "حدثت عدة أخطاء عند تحديث جهات الإتصال و اسماء المرسلين: \r\n" : "few errors occurred while trying to refresh contacts and sender names: \r\n") + ers.Aggregate((i, j) => $"{i},{j}");
                else if (ers.Count == 1) message = ers[0];
                Exts.DispatchAction(this, () =>
                {
                    // Errors replace the wait overlay with the message overlay; with none, the
                    // wait overlay simply fades out.
                    if (ers.Count > 0)
                        ShowMessage(message);
                    else
                        Exts.Fade(gdWait, false, 0);
                });
            };

            // Both requests share this credentials object, read from the current login info.
            var req = new BaseReq { user = OfficeAppInstance.LoginInfo.user, pass = OfficeAppInstance.LoginInfo.pass };

            Action<Exception> onError = err =>
            {
                // Exception messages go into the same list as API error codes, so done reports
                // both kinds together.
                addError(err != null ? Exts.ErrorMessage(err) : null);
            };

            DoRefreshContacts(onError, addError, req, decrease, done);
            DoRefreshSenders(onError, addError, req, decrease, done);
        }

        private bool infoUpdated = false;
        private void SendSMS_LayoutUpdated(object sender, EventArgs e)
        {

            // Waits until login info is available, then loads once; UnLogin sets infoUpdated back
            // to false so the next login reloads.
            if (!infoUpdated && OfficeAppInstance.LoginInfo != null)
            {
                infoUpdated = true;
                loadRefresh();
            }
        }

        /// <summary>
        /// The DataContext is read inside Exts.DispatchAction and returned after that call; the
        /// result is null if DataContext isn't a Model.
        /// </summary>
        public Model DataModel
        {
            get
            {
                Model dataModel = null;
                Exts.DispatchAction(this, () => { dataModel = this.DataContext as Model; });
                return dataModel;
            }
        }

        public static SendSMS Instance
        {
            // Created lazily on first use; later calls return the same control.
            get { return _SendSMS ?? (_SendSMS = new SendSMS()); }
        }

        public void SetMessageBody(string content)
        {
            // Writes the body through the dispatcher, which also triggers tbxSMSBody_TextChanged
            // to update the counters.
            Exts.DispatchAction(this, () => tbxSMSBody.Text = content);
        }

        private ItemGroup RefreshGroup(ItemGroup group)
        {
            return group;
        }

        private void btnRefreshSelGroup_Click(object sender, RoutedEventArgs e)
        {
            // The group comes from the clicked button's CommandParameter; any other sender or
            // parameter does nothing.
            var button = sender as Button;
            var group = button?.CommandParameter as ItemGroup;
            if (group != null)
            {
                // Exts.Recurse walks the group and every nested ItemGroup, skipping items that
                // aren't groups.
                foreach (var g in Exts.Recurse(group, x => x.Items.Select(v => v as ItemGroup).Where(v => v != null))) RefreshGroup(g);
            }
        }


        private void tree_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The item is added only if it isn't the unSorted placeholder and isn't already in
            // tbxPhones by Equals, so double-clicking twice never duplicates a recipient.
            var item = tree.SelectedItem as BaseItem;
            if (item != null)
                if (item != DataModel.unSorted)
                    if (!tbxPhones.GetItems().Any(x => x.Equals(item)))
                        tbxPhones.InsertItem(item);
            // Marks the routed event handled even when nothing was added, so handlers further up
            // don't act on the same double-click.
            e.Handled = true;
        }

        /// <summary>
        /// Recursively turns an API group and its subgroups into ItemGroup nodes, keeping the
        /// source object in _native. For example, A with subgroups B and C, where C contains D,
        /// becomes A[B, C[D]]; a null subgroups list gives an empty Items collection.
        /// </summary>
        private ItemGroup ToViewGroup(Group x)
        {
            return new ItemGroup
            {
                Title = x.name,
                _native = x,
                Items = x.subgroups == null ? new ObservableCollection<BaseItem>() : new ObservableCollection<BaseItem>(x.subgroups.Select(y => ToViewGroup(y))),
            };
        }

        /// <summary>
        /// Same counter-and-error pattern as loadRefresh, but with one request, so the contacts
        /// callback alone reaches zero and calls done.
        /// </summary>
        private void btnRefreshGroups_Click(object sender, RoutedEventArgs e)
        {
            Exts.Fade(gdWait, true, 0);

            var count = 1;
            var counterLock = new object();

            var errors = new List<string>();
            Action<string> addError = error => { lock (errors) errors.Add(error); };
            Func<int> decrease = () => { lock (counterLock) { return --count; } };

            Action done = () =>
            {
                var ers = errors.Where(x => !Exts.IsEmpty(x)).Distinct().ToList();
                var message = "";
                if (ers.Count > 1) message = (isAr ? "حدثت عدة أخطاء عند تحديث جهات الإتصال: \r\n" : "few errors occurred while trying to refresh contacts : \r\n") + ers.Aggregate((i, j) => $"{i},{j}");
                else if (ers.Count == 1) message = ers[0];
                Exts.DispatchAction(this, () =>
                {
                    if (ers.Count > 0)
                        ShowMessage(message);
                    else
                        Exts.Fade(gdWait, false, 0);
                });
            };

            var req = new BaseReq { user = OfficeAppInstance.LoginInfo.user, pass = OfficeAppInstance.LoginInfo.pass };
            Action<Exception> onError = err =>
            {
                addError(err != null ? Exts.ErrorMessage(err) : null);
            };

            DoRefreshContacts(onError, addError, req, decrease, done);
        }

        private void DoRefreshSenders(Action<Exception> errorAct, Action<string> addError, BaseReq req, Func<int> decrease, Action done)
        {
            // The error handler is registered for req before the request starts and is disposed
            // when the using block ends.
            using (OfficeAppInstance.AddErrorHandler(req, errorAct))
            OfficeAppInstance.Api.GetUserSender(req).OnDone((err, res, text) =>
            {
                // Built up front from res?.msg so it is safe when res is null; it is used only
                // when no known error code matches.
                var defErrorMessage = Exts.AppendLine(isAr ? "حدث خطأ عند محاولة تحديث قائمة المرسلين" : "An error occurred while trying to refresh sender names", res?.msg);
                // A code of 999 counts as success here and in every other API callback in this
                // pane.
                if (err == null && res.code == 999)
                {
                    // Keeps the user's current choice across refreshes: the new list is searched
                    // for a sender with the same text. If none matches, Sender becomes null. With
                    // no prior choice, the first sender is selected, or null for an empty list.
                    var old = DataModel.Sender?.text;
                    DataModel.Senders = res.senders;
                    if (old != null)
                    {
                        var oldItem = DataModel.Senders?.Where(x=>x?.text == old).FirstOrDefault();
                        DataModel.Sender = oldItem;
                    }
                    else DataModel.Sender = DataModel.Senders?.FirstOrDefault();
                }
                else
                {
                    string message = "";
                    // API failures are looked up in UserSenderErrorCodes by code. TryGetValue
                    // overwrites message, but the ternary replaces a failed lookup with
                    // defErrorMessage.
                    if (err == null)
                        message = ErrorCodes.UserSenderErrorCodes.TryGetValue(res.code, out message) ? message : defErrorMessage;
                    else
                        message = Exts.ErrorMessage(err);
                    addError(message);
                }
                // Runs whether the request succeeded or failed, so done is always reached once the
                // count hits zero.
                if (decrease() == 0)
                    done();
            }).Start();
        }

        private void DoRefreshContacts(Action<Exception> errorAct, Action<string> addError, BaseReq req, Func<int> decrease, Action done)
        {
            using (OfficeAppInstance.AddErrorHandler(req, errorAct))
                OfficeAppInstance.Api.GetUserGroup(req).OnDone((err, res, str) =>
                {
                    // On success the tree is rebuilt on the UI thread, because Items is bound to
                    // it.
                    if (err == null && res.code == 999)
                        Exts.DispatchAction(this, () =>
                        {
                            // Clearing first means a refresh replaces the tree instead of
                            // appending duplicate groups.
                            DataModel.Items.Clear();

                            if (ViewUnSorted)
                                DataModel.Items.Add(DataModel.unSorted);

                            foreach (var viewGroup in res.groups.Select(x => ToViewGroup(x)))
                            {
                                foreach (var i in viewGroup.Items.OfType<ItemGroup>()) RefreshGroup(i);
                                DataModel.Items.Add(RefreshGroup(viewGroup));
                            }
                        });
                    else
                    if (err != null)
                    {
                        addError(Exts.ErrorMessage(err));
                    }
                    else
                    {
                        string message = "";
                        string defMessage = isAr ? "حدث خطأ عند محاولة البحث عن مجموعات جهات الاتصال" : "An error occurred while trying to find contact groups";
                        addError(ErrorCodes.UserGroupsErrorCodes.TryGetValue(res.code, out message) ? message : defMessage);
                    }
                    // Decremented after every outcome, matching the count set by the caller.
                    if (decrease() == 0) done();
                }).Start();
        }

        private void RunRequests()
        {
        }

        private void ShowMessage(string message)
        {
            Exts.DispatchAction(this, () =>
            {
                // The wait overlay is hidden at once, not faded, so it never overlaps the message
                // overlay as it appears.
                gdWait.Visibility = Visibility.Collapsed;
                gdWait.Opacity = 0;
                tbxMessage.Text = message;
                Exts.Fade(gdMessage, true, 0);
            });
        }

        private void btnDismissMessage_Click(object sender, RoutedEventArgs e)
        {
            // The action is taken and the field cleared before running it, so it runs at most once
            // per assignment even if the action shows another message.
            var action = onMessageDismiss;
            onMessageDismiss = null;
            Exts.Fade(gdMessage, false, 0);
            if (action != null)
                action();
        }

        /// <summary>
        /// Projects each item through cast, drops items whose cast is null, then drops null text
        /// values. For example, with cast = as ItemGroup, a plain contact is skipped and a group
        /// yields its GetID().
        /// </summary>
        private IEnumerable<string> GetTextValue<T, TObj>(IEnumerable<T> list, Func<T, TObj> cast, Func<TObj, string> getTextValue)
        {
            return list.Select(n => new { n, g = cast(n) }).Where(a => a.g != null).Select(a => new { a.n, id = getTextValue(a.g) }).Where(a => a.id != null).Select(a => a.id);
        }

        public void UnLogin()
        {
            // Resetting infoUpdated lets the next layout pass with valid login info load contacts
            // and senders again.
            infoUpdated = false;
            // A fresh model drops the groups, senders and selected sender from the previous
            // session.
            this.DataContext = ViewModelSource.Create(() => new Model());
            tbxSMSBody.Text = "";
            tbxPhones.ClearItems();
        }



        private void btnSend_Click(object sender, RoutedEventArgs e)
        {
            // Materialized once; the three projections and the Excel concatenation below are lazy
            // and are evaluated only by SafeAggregate.
            var ids = tbxPhones.GetItems().ToList();
            var groups = GetTextValue(ids, x => x as ItemGroup, x => x.GetID());
            var numbers = GetTextValue(ids, x => x as BaseItem, x => x.GetMobile());
            var refs = GetTextValue(ids, x => x as Ref<string>, x => x.Value);

            // Excel cells count only when the option is visible and checked, and only non-empty,
            // all-digit cells are kept; for example "0501234567" passes, but "050-123" does not.
            if (cbxFromExcel.Visibility == Visibility.Visible && cbxFromExcel.IsChecked == true)
            {
                refs = refs.Concat(OfficeAppInstance.Instance.ExcelSelectedCells().Where(x => !Exts.IsEmpty(x)).Where(x => x != null ? x.All(Char.IsDigit) : false));
            }
            // Ref values and Excel cells come before contact numbers, all comma-joined; for
            // example refs ["111"] and numbers ["222"] give "111,222".
            var allnumbers = Exts.SafeAggregate(refs.Concat(numbers), (x, y) => $"{x},{y}");
            var allgroups = Exts.SafeAggregate(groups, (x, y) => $"{x},{y}");

            var info = OfficeAppInstance.LoginInfo;
            var req = new SendSMSReq
            {
                groups = allgroups,
                to = allnumbers,
                message = string.Intern(new string(tbxSMSBody?.Text?.Where(x => x != '\r').ToArray() ?? new char[0])),
                pass = info?.pass,
                sender = DataModel.Sender?.text,
                user = info?.user,
            };

            Action<Exception> act = er => ShowMessage(Exts.ErrorMessage(er));
            // The request is built now but sent only if the user confirms, so edits made while the
            // prompt is open don't change what is sent.
            onYes = () =>
            {
                Exts.Fade(gdWait, true, 0);
                using (OfficeAppInstance.AddErrorHandler(req, act))
                OfficeAppInstance.Api.SendSMS(req).OnDone((err, res, text) =>
                {
                    Exts.Fade(gdWait, false, 0);
                    if (err == null && res.code == 999)
                    {
                        // The English text is a single sentence; the Arabic text adds lines for
                        // total cost, message count, failed numbers and remaining balance.
                        var message = (!isAr ? "The message was sent successfully" : Exts.AppendLine(Exts.AppendLine(Exts.AppendLine(Exts.AppendLine("تم ارسال الرسالة بنجاح", (!isAr ? "Total cost" : "التكلفة الإجمالية : ") + res.cost), (!isAr ? "Messages Count" : "عدد الرسائل : ") + res.messages_count), (!isAr ? "Failde Numbers" : "عدد الأرقام التي فشلت : ") + res.error_nums), (!isAr ? "Remaining Balance" : "الرصيد المتبقي : ") + res.remained_balance));
                        ShowMessage(message);
                        // The host's balance display is updated from the value the server
                        // returned.
                        OfficeAppInstance.Instance.UpdateBalance(res.remained_balance);
                    }
                    else
                    {
                        var defaultErrorMessage = Exts.AppendLine((!isAr ? "An error occurred while trying to send the message" : "حدث خطأ اثناء محاولة ارسال الرسالة"), res?.msg);
                        string message = "";
                        if (err != null) message = Exts.ErrorMessage(err);
                        else message = ErrorCodes.SendSMSErrorCodes.TryGetValue(res.code, out message) ? message : defaultErrorMessage;
                        ShowMessage(message);
                    }

                }).Start();
            };

            // Only shows the prompt; the send happens when btnMessageYes_Click runs onYes.
            ShowYesNoMessage(isAr ? "هل انت متأكد انك تريد ارسال الرسالة ؟" : "Are you you want to send the message ?");
        }

        private void btnUnSelectSendersView_Click(object sender, RoutedEventArgs e)
        {
            // Clears the selected sender, so the next send carries a null sender.
            DataModel.Sender = null;
        }

        private void btnRefreshSendersView_Click(object sender, RoutedEventArgs e)
        {
            Exts.Fade(gdWait, true, 0);

            // A cloned login object serves as the request, so later changes to LoginInfo don't
            // alter this refresh.
            var info = OfficeAppInstance.LoginInfo?.Clone();
            // If nobody is logged in, the wait overlay is hidden again and nothing is refreshed.
            if (info == null)
            {
                Exts.Fade(gdWait, false, 0);
                return;
            }

            // Only the senders request runs, so its own callback brings the count to zero.
            var count = 1;
            var counterLock = new object();

            var errors = new List<string>();
            Action<string> addError = error => { lock (errors) errors.Add(error); };
            Func<int> decrease = () => { lock (counterLock) return --count; };

            Action done = () =>
            {
                var ers = errors.Where(x => !Exts.IsEmpty(x)).Distinct().ToList();
                var message = "";
                if (ers.Count > 1) message = (isAr ? "حدثت عدة أخطاء عند تحديث اسماء المرسلين: \r\n" : "few errors occurred while trying to refresh senders : \r\n") + ers.Aggregate((i, j) => $"{i},{j}");
                else if (ers.Count == 1) message = ers[0];
                Exts.DispatchAction(this, () =>
                {
                    if (ers.Count > 0)
                        ShowMessage(message);
                    else
                        Exts.Fade(gdWait, false, 0);
                });
            };

            Action<Exception> onError = x => addError(x != null ? Exts.ErrorMessage(x) : null);
            // Shares DoRefreshSenders with loadRefresh, so the previously selected sender is kept
            // when its text still exists.
            DoRefreshSenders(onError, addError, info, decrease, done);
        }

        /// <summary>
        /// True only when the character appears in englishCharacters, so a single character outside it
        /// makes the whole body use the 70-character limit.
        /// </summary>
        private bool isEnglishMessageCharacter(char v)
        {
            return englishCharacters.Contains(v);
        }

        /// <summary>
        /// Includes '\n' and '\r', so line breaks alone don't move the body to the 70-character
        /// limit.
        /// </summary>
        static readonly string englishCharacters = "\n\r @£$¥èéùìòÇØøÅåΔ_ΦΓΛΩΠΨΣΘΞ^{}\\[~]|€ÆæßÉ!\"#¤%&'()*+,-./0123456789:;<=>?¡ABCDEFGHIJKLMNOPQRSTUVWXYZÄÖÑÜ§¿abcdefghijklmnopqrstuvwxyzäöñüà";


        private void tbxSMSBody_TextChanged(object sender, TextChangedEventArgs e)
        {
            var text = sender?.As<TextBox>()?.Text ?? "";
            // Carriage returns are excluded so the count matches the body that btnSend_Click
            // sends.
            var count = text.Where(x => x != '\r').Count();
            var isEng = text.All(isEnglishMessageCharacter);
            // A single message holds 160 characters when every character is in englishCharacters,
            // otherwise 70. Once the body exceeds one message, each part holds 157 or 67, so 161
            // table characters give ceil(161 / 157) = 2 messages and 140 other characters give
            // ceil(140 / 67) = 3.
            double limit = isEng ? 160 : 70;

            if (limit == 70 && count > 70)
                limit = 67;
            else if (limit == 160 && count > 160)
                limit = 157;

            // Boundary cases: exactly 160 table characters stay at limit 160 for 1 message; 71
            // other characters switch to 67 and give ceil(71 / 67) = 2.
            var messagesCount = Math.Ceiling(count / limit);

            lblCharsCount.Text = count.ToString();
            // An empty body gives ceil(0) = 0, which Math.Max shows as 1.
            lblMsgsCount.Text = Math.Max(messagesCount, 1).ToString();
        }

        private void btnViewContacts_Click(object sender, RoutedEventArgs e)
        {
            var window = new ContactSelector().With(x =>
            {
                x.TargetSelector = tbxPhones;
                // The tree's items are copied into a new collection, so the Outlook group inserted
                // below doesn't appear in this pane's tree.
                var newItems = new ObservableCollection<BaseItem>(tree.ItemsSource.OfType<BaseItem>());
                if (OfficeAppInstance.Instance.IsOutlook)
                {
                    x.OutlookGroup = new ItemGroup { Title = "" };
                    newItems.Insert(0, x.OutlookGroup);
                }
                x.tree.ItemsSource = x.Items = newItems;
                // Sets the Outlook group title from the current language, using v as the Arabic
                // flag, and keeps it in step while the window is open.
                Panes.UI.LangueFlag.Instance.BindActionToWindow(x, v => { if (x.OutlookGroup != null) x.OutlookGroup.Title = v ? "جهات اتصال اوتلوك" : "Outlook Contacts"; });
            });
            try
            {
                var handle = OfficeAppInstance.Instance.ActiveWindowHandle;
                // Makes the Office window the owner; any failure is ignored and the dialog opens
                // without an owner.
                new System.Windows.Interop.WindowInteropHelper(window).Owner = handle;
            }
            catch
            {
            }
            // Blocks until the dialog closes; selected contacts reach tbxPhones through
            // TargetSelector.
            window.ShowDialog();
        }
        private void btnRequestSenders_Click(object sender, RoutedEventArgs e)
        {
            // Only stored here; it runs when btnDoNewSender_Click confirms, reading tbxNewSender
            // at that moment.
            onAddNewSenderOK = () =>
            {
                var login = OfficeAppInstance.LoginInfo;
                var req = new NewSenderReq()
                {
                    pass = login.pass,
                    sendertext = tbxNewSender.Text,
                    user = login.user,
                };
                Action<Exception> act = er => { ShowMessage(Exts.ErrorMessage(er)); };
                Exts.Fade(gdWait, true, 0);
                using (OfficeAppInstance.AddErrorHandler(req, act))
                OfficeAppInstance.Api.NewSender(req).OnDone((err, res, text) =>
                {
                    Exts.Fade(gdWait, false, 0);
                    if (err != null)
                        act(err);
                    else if (res.code == 999)
                    {
                        // On success, a senders refresh is queued to run when the user dismisses
                        // the success message, so the list is reloaded.
                        onMessageDismiss = () => Exts.DispatchAction(this, () => btnRefreshSendersView_Click(null, null));
                        ShowMessage(!isAr ? "Your request is executed successfully" : "تم تنفيذ طلبك بنجاح !");
                    }
                    else
                    {
                        string message;
                        if (!ErrorCodes.NewSender.TryGetValue(res.code, out message))
                            message = !isAr ? "An error occurred while trying to reqiest new sender name" : "حدث خطأ عند محاولة طلب اسم مرسل جديد !";
                        ShowMessage(message);
                    }
                }).Start();
            };
            // The input is cleared before the panel is shown, so each request starts empty.
            tbxNewSender.Text = "";
            Exts.Fade(gdAddNewSender, true, 0);
        }

        private void btnCancelNewSender_Click(object sender, RoutedEventArgs e)
        {
            // Leaves onAddNewSenderOK set; it is replaced the next time the request panel opens.
            Exts.Fade(gdAddNewSender, false, 0);
        }

        private void btnDoNewSender_Click(object sender, RoutedEventArgs e)
        {
            // Taken and cleared before running, so a second OK click does nothing until the panel
            // is opened again.
            var action = onAddNewSenderOK;
            onAddNewSenderOK = null;
            Exts.Fade(gdAddNewSender, false, 0);
            if (action != null)
                action();
        }

        private void btnMessageNo_Click(object sender, RoutedEventArgs e)
        {
            // Discarding the pending action means a later Yes click does nothing.
            onYes = null;
            Exts.Fade(gdMessageYesNo, false, 0);
        }

        private void btnMessageYes_Click(object sender, RoutedEventArgs e)
        {
            // Cleared before running, so the send request starts at most once per confirmation.
            var action = onYes;
            onYes = null;
            Exts.Fade(gdMessageYesNo, false, 0);
            if (action != null)
                action();
        }
    }
}
