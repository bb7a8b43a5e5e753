/*
 * A WPF window loads the user's contact groups from a remote API. It shows them as a tree beside a
 * filterable contact list, and hands the contacts the user picks to a PhoneTagBox or to
 * subscribers of its events. Every API call goes through RunRequest: it shows a wait overlay,
 * starts the request, and either passes a code-999 response to a success callback or shows a
 * message overlay. RefreshGroups rebuilds the top-level Items when the window loads and on
 * refresh-all, while RefreshGroup fills the contacts of one group. The remaining classes are XAML
 * markup extensions: value converters, color adjusters and a packed-image loader.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Windows.Threading;
using System.Resources;
using System.Windows.Interop;
using System.IO;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;
using SyveTo.Api;
using SyveTo.Common.UI.Panes.UI;
using SyveTo.EndPoints;

namespace SyveTo.Common.UI.Panes
{
    /// <summary>
    /// Interaction logic for ContactSelector.xaml
    /// </summary>
    public partial class ContactSelector : Window
    {
        /// <summary>
        /// Action run by the message overlay's Yes button; the No button discards it.
        /// </summary>
        Action OnMessageYes;

        /// <summary>
        /// Top level of the tree; RefreshGroups clears and refills it, putting OutlookGroup first
        /// when it is set.
        /// </summary>
        public ObservableCollection<BaseItem> Items { get { return this._Items; } set { this._Items = value; } } ObservableCollection<BaseItem> _Items = new ObservableCollection<BaseItem>();

        /// <summary>
        /// When set, double-click and Add go to this box instead of the AddOrRemove and
        /// AddIfNotExist events.
        /// </summary>
        public PhoneTagBox TargetSelector { get; set; }

        public TreeView Tree { get { return tree; } }
        /// <summary>
        /// Reads the view model back from DataContext through DispatchFunc, so the message helpers
        /// can reach it from request callbacks.
        /// </summary>
        public ContactSelectorViewModel ViewModel { get { return this.DispatchFunc(() => DataContext.As<ContactSelectorViewModel>()); } }
        public ContactSelector()
        {
            LangueFlag.Instance.BindToWindow(this,
                arabic: "اختيار الأسماء", english: "Choose Contacts");
            // The DataContext is set before InitializeComponent so bindings resolve against the
            // ViewModelSource proxy, which raises change notifications for the view model's
            // virtual properties.
            DataContext = ViewModelSource.Create<ContactSelectorViewModel>();
            InitializeComponent();
            Loaded += (a, c) =>
            {
                // Any exception thrown while starting the load is swallowed so the window still
                // opens; failures reported by the request itself reach the message overlay.
                try { RefreshGroups(); }catch { }
            };
        }
        /// <summary>
        /// Runs a setup callback on this window and returns it, so a caller can set TargetSelector
        /// or OutlookGroup in one expression; a null callback does nothing.
        /// </summary>
        public ContactSelector With(Action<ContactSelector> dealWithMe)
        {
            dealWithMe?.Invoke(this);
            return this;
        }

        private void btnMessageYes_Click(object sender, RoutedEventArgs e)
        {

            gdMessage.Fade(false);
            // The action is copied and cleared before it runs, so it runs at most once, and an
            // action that sets a new OnMessageYes keeps that new value.
            var onYes = OnMessageYes;
            OnMessageYes = null;
            onYes?.Invoke();
        }

        private void btnMessageNo_Click(object sender, RoutedEventArgs e)
        {
            OnMessageYes = null;
            gdMessage.Fade(false);
        }

        private void btnRefreshSelGroup_Click(object sender, RoutedEventArgs e)
        {
            // RefreshGroup runs for each group that Recurse yields from the clicked group,
            // descending only through children that are ItemGroup, and each call starts its own
            // request.
            ItemGroup group = (sender as Button)?.CommandParameter as ItemGroup;
            if (group != null) foreach (var item in group.Recurse((x) => x.Items.Select((v) => v as ItemGroup).Where((v) => v != null)))
                    RefreshGroup(item);
        }

        bool isAr {
            get => LangueFlag.Instance.IsArabic;
        }

        /// <summary>
        /// Optional local group; when set it is pinned first in Items and RefreshGroup fills it
        /// from OutlookContacts() rather than from the API.
        /// </summary>
        public ItemGroup OutlookGroup { get; set; }

        /// <summary>
        /// Hides the wait overlay at once (collapsed, opacity 0, no fade) and shows a one-button
        /// notice: the negative button is hidden and the positive button reads "Ok" in the current
        /// language.
        /// </summary>
        void ShowErrorMessage(string error)
        {
            this.DispatchAction(() =>
            {
                gdWait.Visibility = Visibility.Collapsed;
                gdWait.Opacity = 0;
                ViewModel.MessageBody = error;
                ViewModel.MessageNegativeVisibility = Visibility.Collapsed;
                ViewModel.MessagePositiveButton = (isAr ? "موافق" : "Ok");
                gdMessage.Fade(true);
            });
        }

        /// <summary>
        /// Request pipeline shared by both refresh methods. An error goes to ShowErrorMessage; code
        /// 999 calls onSuccess, then fades the wait overlay. Any other code calls onError, then
        /// shows messages[code], or UnknownError with value.msg appended when the code is missing
        /// or messages is null. For example, a code absent from the dictionary shows UnknownError
        /// followed by the server's msg.
        /// </summary>
        void RunRequest<TReq, TRes>(TReq req, Func<TReq, Result<TRes>> func,
            Dictionary<int, string> messages, Action<TRes> onSuccess,
            string UnknownError, Action<TRes> onError = null)
            where TReq : AbstractReq
            where TRes : BaseResponse
        {
            gdWait.Fade(true);
            var st = DateTime.UtcNow;
            Action<Exception> errorHandler = (error) =>
            {
                ShowErrorMessage((error != null) ? error.ErrorMessage() : null);
                gdWait.Fade(false);
            };
            // errorHandler stays registered for req only while this using block runs, and the
            // block ends once Start() has returned.
            using (OfficeAppInstance.AddErrorHandler(req, errorHandler))
            { func(req).OnDone((error, value, text) =>
            {
                var elapsed = DateTime.UtcNow.Subtract(st).TotalSeconds;
                // Pads fast responses with a fixed 1000 ms rather than the remaining time: 0.3 s
                // elapsed becomes about 1.3 s, while 1.2 s elapsed gets no delay.
                if (elapsed < 1.1) Thread.Sleep(1000);
                if (error != null)
                {
                    ShowErrorMessage((error != null) ? error.ErrorMessage() : null);
                    return;
                }
                var message = "";
                // 999 is the success code; onSuccess runs before the wait overlay fades, and
                // callers wrap their own UI changes in DispatchAction.
                if (value.code == 999)
                {
                    onSuccess(value);
                    this.DispatchAction(() => gdWait.Fade(false));
                    return;
                }
                // onError runs before the message is shown, so callers can clear stale nodes for
                // specific codes.
                onError?.Invoke(value);
                ShowErrorMessage((messages?.TryGetValue(value.code, out message) ?? false) ? message: UnknownError.AppendLine(value.msg));
            }).Start(); }
        }


        void RefreshGroup(ItemGroup group)
        {
            // Replaces only the plain contact children and leaves subgroup nodes in place, so the
            // fresh contacts end up after the subgroups. The removals are collected into a list
            // first, because removing from the collection while enumerating it would throw.
            Action<BaseResponse, IEnumerable<Contact>> done = (res, contacts) =>
            {
                this.DispatchAction(() =>
                {
                    var it = group.Items.Where(x => !(x is ItemGroup)).ToList();
                    foreach (var item in it) group.Items.Remove(item);
                    var items = contacts.Select(x => new BaseItem { Title = x.name, _native = x });
                    foreach (var item in items) group.Items.Add(item);
                    group.UpdateItems();
                });
            };
            if (object.ReferenceEquals(group, OutlookGroup) && OutlookGroup != null)
            {
                // This path is synchronous: it makes no request, shows no wait overlay, and
                // replaces the whole Items collection. Each name falls back to the email, then to
                // the mobile, so an entry with empty name and email is titled by its mobile.
                group.Items = new ObservableCollection<BaseItem>(OfficeAppInstance.Instance.OutlookContacts()
                    .Select(x => new BaseItem
                    {
                        _native = new Contact { email = x.Email, mobile = x.Mobile,
                            name = (!x.Name.IsEmpty() ? x.Name : (!x.Email.IsEmpty() ? x.Email : x.Mobile))
                        },
                        Title = (!x.Name.IsEmpty() ? x.Name : (!x.Email.IsEmpty() ? x.Email : x.Mobile))
                    }));
            }
            else
            {
                // A group with no native Group behind it is left unchanged.
                if (group._native != null)
                {
                    var req = new GetGroupContactReq {
                        user = OfficeAppInstance.LoginInfo.user, pass = OfficeAppInstance.LoginInfo.pass, grpid = group._native.id };
                    RunRequest(req,
                        (x) => OfficeAppInstance.Api.GetGroupContact(x),
                        ErrorCodes.GroupContact,
                        (res) => done(res, res.contacts),
                        isAr ? $"حدث خلل عند تحديث المجموعة [{group?.Title}]" : $"An error occurred while trying to refresh [{group?.Title}]",
                        (x) => this.DispatchAction(() => {
                            // These three codes empty the whole group, subgroup nodes included.
                            if (x.code == -114 || x.code == -113 || x.code == -112) { group.Items.Clear(); }
                    }));
                }
            }
        }

        /// <summary>
        /// Converts an API group and its subgroups recursively; a null subgroups list gives an
        /// empty collection. Contacts are not loaded here, only later by RefreshGroup.
        /// </summary>
        public static ItemGroup ToViewGroup(SyveTo.EndPoints.Group x)
        {
            return new ItemGroup
            {
                Title = x.name,
                _native = x,
                Items = x.subgroups == null ? new ObservableCollection<BaseItem>() : new ObservableCollection<BaseItem>(x.subgroups.Select(y => ToViewGroup(y)))
            };
        }
        /// <summary>
        /// On success, replaces the whole top level. Code -117 leaves only OutlookGroup, if set,
        /// and any other failure keeps the current tree.
        /// </summary>
        void RefreshGroups()
        {
            var req = new EndPoints.BaseReq { pass = OfficeAppInstance.LoginInfo.pass, user = OfficeAppInstance.LoginInfo.user };
            RunRequest(req,
                (x) => OfficeAppInstance.Api.GetUserGroup(x), ErrorCodes.UserGroupsErrorCodes,
                (res) => this.DispatchAction(() =>
                {
                    Items.Clear();
                    if (OutlookGroup != null) Items.Add(OutlookGroup);
                    foreach (var item in res.groups.Select(x => ToViewGroup(x)))
                    {
                        Items.Add(item);
                    }
                }),
                (isAr ? "حدث خطأ عند محاولة تحديث مجموعات جهات الإتصال": "An error occurred while trying to refresh groups"),
                x => this.DispatchAction(() => { if (x.code == -117) { Items.Clear();
                        if (OutlookGroup != null) Items.Add(OutlookGroup);
                    }
                }));
        }

        private void btnRefreshAll_Click(object sender, RoutedEventArgs e)
        {
            RefreshGroups();
        }

        private void btnDone_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void tbxFilter_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Setting Filter makes the view re-run it, so it is reassigned on every keystroke to
            // apply the new text.
            gdView.Items.Filter = FilterItems;
        }

        bool FilterItems(object obj)
        {
            // Case-insensitive substring match on Title or Mobile, with a null field treated as
            // empty; empty filter text matches every item.
            var onText = tbxFilter.Text.ToLower();
            return obj.As<BaseItem>().With(x => (x.Title ?? "").ToLower().Contains(onText) ||
            (x.Mobile ?? "").ToLower().Contains(onText));
        }

        /// <summary>
        /// Raised only when TargetSelector is null.
        /// </summary>
        public event Action<BaseItem> AddOrRemove;

        private void gdView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Toggles the selected list entry in the target.
            var target = gdView.SelectedItem.As<BaseItem>();
            if (target!=null)
            { if (TargetSelector != null) TargetSelector.AddOrRemove(target);
            else AddOrRemove?.Invoke(target); }

        }

        private void tree_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Same routing as the list. A selected tree node may itself be an ItemGroup, and it is
            // passed on as is.
            var target = tree.SelectedItem.As<BaseItem>();
            if (target != null)
            { if (TargetSelector != null) TargetSelector.AddOrRemove(target);
                else AddOrRemove?.Invoke(target); }
        }
        /// <summary>
        /// Raised once for each selected item, only when TargetSelector is null.
        /// </summary>
        public event Action<BaseItem> AddIfNotExist;
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Adds every selected list item and never removes one, unlike double-click.
            var selection = gdView.SelectedItems.OfType<BaseItem>();
            foreach (var item in selection) if (TargetSelector != null) TargetSelector.AddIfNotExist(item); else AddIfNotExist?.Invoke(item);
        }

        /// <summary>
        /// Backs the message overlay; the virtual properties let the ViewModelSource proxy raise
        /// change notifications for them.
        /// </summary>
        public class ContactSelectorViewModel
        {
            public virtual string MessageBody { get; set; }

            public virtual string MessagePositiveButton { get; set; }
            public virtual Visibility MessageNegativeVisibility { get; set; }
        }
    }

    /// <summary>
    /// Returns TrueValue or FalseValue based on IConvertible.ToBoolean: 0 gives FalseValue and 3
    /// gives TrueValue. Values without an IConvertible, and failed conversions such as the string
    /// "yes", give FalseValue.
    /// </summary>
    public class ValueSelector: MarkupExtension, IValueConverter
    {
        public object TrueValue { get; set; }
        public object FalseValue { get; set; }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try { return value.As<IConvertible>()?.ToBoolean(null) ?? false ? TrueValue : FalseValue; }
            catch { return FalseValue; }
        }

        

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new Exception("no supported");

        /// <summary>
        /// Returning this lets the class be used inline in XAML as its own converter.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider) => this;
    }

    /// <summary>
    /// Maps a truthy value to RightToLeft and anything else, including failed conversions, to
    /// LeftToRight.
    /// </summary>
    public class LanguageDirection : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                var f = value.As<IConvertible>()?.ToBoolean(null) ?? false;
                if (f) return FlowDirection.RightToLeft;
                return FlowDirection.LeftToRight;
            }
            catch { return FlowDirection.LeftToRight; }
        }



        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new Exception("no supported");

        public override object ProvideValue(IServiceProvider serviceProvider) => this;
    }

    /// <summary>
    /// A group with a nonzero numberofcontact shows "Title - count", such as "Friends - 12". A
    /// non-group value shows its ToString(), and null stays null.
    /// </summary>
    public class GroupTitle: MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return null;
            var group = value.As<ItemGroup>();
            if (group == null) return value?.ToString();
            if (group._native != null && group._native.numberofcontact !=0) return string.Format("{0} - {1}", group.Title, group._native.numberofcontact);
            return group.Title;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new Exception("no supported");

        public override object ProvideValue(IServiceProvider serviceProvider) => (this);
    }


    /// <summary>
    /// True only for a Sender whose trimmed status is exactly "Active", compared case-sensitively;
    /// any other value gives false.
    /// </summary>
    public class CheckSelectedSender: MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            (value as SyveTo.EndPoints.Sender)?.status?.Trim() == "Active";

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new Exception("no supported");

        public override object ProvideValue(IServiceProvider serviceProvider) => (this);
    }

    /// <summary>
    /// Accepts a SolidColorBrush or a Color and returns a new brush with the HSL shift applied; any
    /// other value passes through unchanged.
    /// </summary>
    public class HueEffectBrush: MarkupExtension, IValueConverter
    {
        public int Hue { get; set; }
        public int Sat { get; set; }
        public int Light { get; set; }

        HueSaturationLightness effect = null;

        /// <summary>
        /// Created on first use, so Hue, Sat and Light are read only once; later changes to them
        /// have no effect.
        /// </summary>
        HueSaturationLightness Effect { get => effect ?? (effect = new HueSaturationLightness(Hue, Sat,Light)); }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Color? f = default(Color?);
            f = (value as SolidColorBrush)?.Color; if (!f.HasValue) if (value is Color) f = (Color)value;
            if (f.HasValue)
            {
                return new SolidColorBrush(Effect.Apply(f.Value));
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }

    /// <summary>
    /// Keeps only plain contacts; the result is a deferred LINQ sequence, not an observable
    /// collection.
    /// </summary>
    public class OnlyItems : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as IEnumerable)?.OfType<BaseItem>()?.Where(x => !(x is ItemGroup));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }

    /// <summary>
    /// Keeps only ItemGroup entries, again as a deferred LINQ sequence.
    /// </summary>
    public class OnlyGroups : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as IEnumerable)?.OfType<BaseItem>()?.Where(x => x is ItemGroup);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }

    /// <summary>
    /// Same as HueEffectBrush but returns a Color rather than a brush.
    /// </summary>
    public class HueEffectColor : MarkupExtension, IValueConverter
    {
        public int Hue { get; set; }
        public int Sat { get; set; }
        public int Light { get; set; }

        HueSaturationLightness effect = null;

        HueSaturationLightness Effect { get => effect ?? (effect = new HueSaturationLightness(Hue, Sat, Light)); }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Color? f = default(Color?);
            f = (value as SolidColorBrush)?.Color; if (!f.HasValue) if (value is Color) f = (Color)value;
            if (f.HasValue)
            {
                return Effect.Apply(f.Value);
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }


    public class TextEmptyToVisibility : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// Visible when IsEmptyNotWS holds for the string, Collapsed otherwise.
        /// </summary>
        public static Visibility Test(string value)=> value.IsEmptyNotWS() ? Visibility.Visible : Visibility.Collapsed;
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Test(value.As<string>());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public override object ProvideValue(IServiceProvider serviceProvider) => (this);
    }

    /// <summary>
    /// Brush-returning variant; the base class passes in a Color, which this wraps in a
    /// SolidColorBrush.
    /// </summary>
    public class ToGreen : ToGreenColor
    {

        protected override object CreateValue(object value)
            => new SolidColorBrush((Color)value);
    }

    /// <summary>
    /// Computes a Color once, when the XAML loads. A blue-ish color is shifted by
    /// HueSaturationLightness.ToGreen when IsExcel is true or there is no
    /// OfficeAppInstance.Instance (the null case counts as true); every other color is returned
    /// unchanged.
    /// </summary>
    public class ToGreenColor : MarkupExtension
    {
        bool IsBlueColor(Color Color)
        {
            var ch = Exts.ToHsv("", Color.R, Color.G, Color.B);
            // Blue-ish means saturation and value above 50 and hue strictly between 160 and 260.
            return ch.Saturation > 50 && ch.Value > 50 && ch.Hue < 260 && ch.Hue > 160;
        }

        public Brush Color { get; set; }
        protected virtual object CreateValue(object value) => value;
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // A missing Color or one that is not a SolidColorBrush becomes black.
            var f = Color?.As<SolidColorBrush>()?.Color ?? Colors.Black;

            if (!(OfficeAppInstance.Instance?.IsExcel ?? true) || !IsBlueColor(f)) return CreateValue(f);
            return CreateValue(HueSaturationLightness.ToGreen.Apply(f));
        }
    }

    public class LImage : MarkupExtension
    {
        public string URI { get; set; }

        /// <summary>
        /// Joins the parts with a single '/'. Runs of '/' or '\' at either edge of a part shrink to
        /// one, so "//a/" contributes "/a/". A '/' is added before a part only when the text so far
        /// does not already end in a separator.
        /// </summary>
        static string Combine(params string[] args)
        {
            var a = new StringBuilder();
            foreach (var ar in args)
            {
                int s = 0, e = 0;
                while (s < ar.Length && (ar[s] == '/' || ar[s] == '\\')) s++; s--;
                while (e < ar.Length && (ar[ar.Length - 1 - e] == '/' || ar[ar.Length - 1 - e] == '\\')) e++; e--;
                if (a.Length > 0 && (a[a.Length - 1] != '/' && a[a.Length - 1] !='\\')) a.Append('/');
                if (s < 0) s = 0;
                if (e < 0) e = 0;

                a.Append(ar.Substring(s, ar.Length - s - e));
            }
            return a.ToString();
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            try
            {
                // Splits on both separator kinds and drops the empty segments, so "Images//ok.png"
                // gives two parts.
                var parts = URI.Split('\\', '/').Where(x => !String.IsNullOrEmpty(x)).ToArray();

                var path = "";
                // Joins all segments but the last with '/'. For a one-segment URI, Aggregate
                // throws on the empty sequence and path stays "". For example,
                // "Images/Icons/ok.png" gives path "Images/Icons" and fileName "ok.png".
                try { path = parts.Reverse().Skip(1).Reverse().Aggregate((x, y )=> string.Format("{0}/{1}",x,y)); } catch { }
                var fileName = parts.LastOrDefault();
                var root = "pack://application:,,,/SyveTo.Common.UI;component/";
                var uri = Combine(root, path, fileName);
                var image = new BitmapImage();
                // Setting UriSource between BeginInit and EndInit makes the load happen at
                // EndInit. Any exception, including one from a null URI, makes this return null.
                image.BeginInit();
                image.UriSource = new Uri(uri);
                image.EndInit();
                return image;
            }
            catch (Exception) { return null; }
        }
    }
}
