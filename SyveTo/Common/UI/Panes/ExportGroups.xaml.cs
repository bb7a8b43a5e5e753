/*
 * Supplies a WPF window that lists the user's contact groups in a tree, refreshes them from the
 * API and exports the checked groups to .xls files in a folder the user picks. The same file holds
 * the XAML helpers the window's markup uses: an image extension that picks a green or blue
 * variant, an icon converter for groups and contacts, and two multi-value converters. Requests go
 * through RunRequest, which shows the gdWait overlay and maps response codes to messages, or
 * RunBinRequest, which streams a file body. ShowErrorMessage is the shared path that hides the
 * overlay and shows the message popup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using SyveTo.Api;
using SyveTo.EndPoints;
using System.Collections.ObjectModel;
using System.Threading;

namespace SyveTo.Common.UI.Panes {
	/// <summary>
	/// Markup extension that turns a relative image path into a BitmapImage loaded from this
	/// assembly's resources, inserting a colour folder before the file name.
	/// </summary>
	public class TImage : MarkupExtension {
		public string URI {
			get; set;
		}

		/// <summary>
		/// Joins path pieces with '/', trimming repeated separators at both ends of each piece down
		/// to one, and adds '/' only when the text so far does not already end in a separator.
		/// </summary>
		static string Combine(params string[] args) {
			StringBuilder result = new StringBuilder();
			foreach (string a in args) {
				int first = 0;
				while ((first < a.Length) && ((a[first] == '/') || (a[first] == '\\')))
					first++;
				// Backing off by one keeps a single leading separator when there were any; with
				// none, first becomes -1 and is clamped to 0 below.
				first--;

				int last = 0;
				while ((last < a.Length) && ((a[a.Length - 1 - last] == '/') || (a[a.Length - 1 - last] == '\\')))
					last++;
				last--;

				// The mainRoot piece ends in '/', so no extra separator goes between it and the
				// folder.
				if ((result.Length > 0) && (result[result.Length - 1] != '/') && (result[result.Length - 1] != '\\'))
					result.Append('/');

				if (first < 0)
					first = 0;
				if (last < 0)
					last = 0;

				result.Append(a.Substring(first, a.Length - first - last));
			}
			return result.ToString();
		}
		/// <summary>
		/// Any failure, including a null URI or a bad URI string, makes the extension return null
		/// instead of throwing.
		/// </summary>
		public override object ProvideValue(IServiceProvider serviceProvider) {
			try {
				var parts = URI.Split(new char[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
				string folder = "";
				try {
					// Joins every part except the last with '/'. A one-part URI leaves an empty
					// sequence, Aggregate throws, and the catch leaves folder as "".
					folder = parts.
							Reverse().
							Skip(1).
							Reverse().
							Aggregate((x, y) => string.Format("{0}/{1}", x, y));
				} catch { }

				var fileName = parts.LastOrDefault();
				// With no instance, the green (Excel) set is used.
				bool isExcel = OfficeAppInstance.Instance?.IsExcel ?? true;
				var mainRoot = "pack://application:,,,/SyveTo.Common.UI;component/";
				var src = Combine(mainRoot, folder, isExcel ?"green":"blue", fileName);

				BitmapImage retval = new BitmapImage();
				retval.BeginInit();
				retval.UriSource = new Uri(src);
				retval.EndInit();

				return retval;
			} catch {
				return null;
			}
		}
	}
}
namespace SyveTo.Common.UI.Panes {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Windows.Data;
    using System.Windows.Markup;

    /// <summary>
    /// Value converter for tree icons: an ItemGroup gets group.png and any other value, null
    /// included, gets user.png. ProvideValue returns the converter itself so XAML can use it
    /// inline.
    /// </summary>
    public class ItemImage : MarkupExtension, IValueConverter {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            var retval = "pack://application:,,,/SyveTo.Common.UI;component/Images/";
            if (value is ItemGroup)
                retval += "group.png";
            else retval += "user.png";
            return new Uri(retval);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            throw new Exception("Not supported");
        }

        public override object ProvideValue(IServiceProvider serviceProvider) {
            return this;
        }
    }
}
namespace SyveTo.Common.UI.Panes {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Windows.Data;
    using System.Windows.Markup;

    /// <summary>
    /// Multi-value converter that gives true when the string forms of the first two bound values
    /// differ.
    /// </summary>
    public class ToStringNotEqual : MarkupExtension, IMultiValueConverter {
        public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            var x = value.Get(0);
            var y = value.Get(1);
            return !x.ToStrEx().Equals(y.ToStrEx());
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture) {
            throw new NotSupportedException();
        }

        public override object ProvideValue(IServiceProvider serviceProvider) {
            return this;
        }
    }
}
namespace SyveTo.Common.UI.Panes {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Windows.Data;
    using System.Windows.Markup;

    /// <summary>
    /// Gives true only when the first value is the boolean true and the second is an ItemGroup.
    /// Fewer than two values throws IndexOutOfRangeException.
    /// </summary>
    public class AndIsGroup : MarkupExtension, IMultiValueConverter {
        public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            var x = value[0];
            var y = value[1];
            return (x is bool) && ((bool)x) && (y is ItemGroup);
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture) {
            throw new Exception("Not supported");
        }

        public override object ProvideValue(IServiceProvider serviceProvider) {
            return this;
        }
    }
}
namespace SyveTo.Common.UI.Panes {
    using DevExpress.Mvvm;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Windows;

    /// <summary>
    /// The properties are virtual so that DevExpress ViewModelSource.Create can generate a subclass
    /// that raises change notifications when they are set.
    /// </summary>
    public class ExportGroupsViewModel {
        public virtual string MessageBody { get; set; }
        public virtual Visibility MessageNegativeVisibility { get; set; }
        public virtual string MessagePositiveButton { get; set; }
    }
}
namespace SyveTo.Common.UI.Panes {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Data;
	using System.Windows.Documents;
	using System.Windows.Media.Animation;
	using System.Windows.Media.Imaging;
	using System.Windows.Shapes;
	using System.Collections.ObjectModel;
	using SyveTo.EndPoints;
	using System.Threading;
	using Ookii.Dialogs.Wpf;
	using System.IO;
	using System.Net;

	/// <summary>
	/// Interaction logic for ExportGroups.xaml
	/// </summary>
	public partial class ExportGroups : Window {
		/// <summary>
		/// Worker thread for the current export; the Closing handler and btnExportClick check
		/// IsAlive on it to see whether an export is running.
		/// </summary>
		Thread exportingThread;

		public ExportGroups() {
			// DataContext is set before InitializeComponent so the XAML bindings find the view
			// model as soon as they are created.
			DataContext = DevExpress.Mvvm.POCO.ViewModelSource.Create<ExportGroupsViewModel>();
			InitializeComponent();
			tree.ItemsSource = this.Items = new ObservableCollection<BaseItem>();
			ContentRendered += new EventHandler(ExportGroups_ContentRendered);
			Closing += (a, c) => {
				// Closing while an export runs asks first; No keeps the window open and the export
				// running.
				if (exportingThread?.IsAlive ?? false) {
					try {
						var msg = isAr ? "هل تريد ايقاف عملية التنزيل ؟!" : "Are you sure you want to stop downloading";
						var title = isAr ? "تأكيد" : "Confirm";
						var stop = MessageBox.Show(msg, title,
							MessageBoxButton.YesNo, MessageBoxImage.Warning,
							MessageBoxResult.Yes,
							isAr ? MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading : MessageBoxOptions.None)
							== MessageBoxResult.Yes;

						// Abort raises ThreadAbortException on the worker, whose catch swallows it
						// and whose finally block still runs.
						if (stop)
							exportingThread.Abort();
						else
							c.Cancel = true;
					} catch { }
				}
			};
		}

		public event Action OnShown;
		/// <summary>
		/// ContentRendered can fire more than once; the firstRender flag limits OnShown to the
		/// first time.
		/// </summary>
		private void ExportGroups_ContentRendered(object sender, EventArgs e) {
			if (firstRender)
				OnShown?.Invoke();
			firstRender = false;
		}

		ObservableCollection<BaseItem> Items { get; set; }

		bool cancel = false;
		public ExportGroupsViewModel ViewModel {
			get {
				// ShowErrorMessage sets these properties from inside DispatchAction, so the view
				// model is read there as well.
				return this.DispatchFunc(() => {
					var model = this.DataContext.As<ExportGroupsViewModel>();
					return model;
				});
			}
		}

		#region btnRefreshSelGroup_Click
		private void btnRefreshSelGroup_Click(object sender, RoutedEventArgs e) {
			var selGroup = (sender as Button)?.CommandParameter as ItemGroup;
			if (selGroup != null) {
				// Refreshes each group yielded by Recurse, which follows the child ItemGroups of
				// each group.
				foreach (var group in selGroup.Recurse(x => x.Items.Select(v => v as ItemGroup).Where(v => v != null)))
					RefreshGroup(group);
			}
		}

		private void RefreshGroup(ItemGroup group) {
			// Replaces only the contact entries of the group with the fetched contacts, keeping
			// its subgroups, then lets UpdateItems recompute the group's state.
			Action<BaseResponse, IEnumerable<Contact>> done = (res, contacts) => {
				this.DispatchAction(() => {
					var all = group.Items.Where(x => !(x is ItemGroup)).ToList();
					foreach (var item in all) {
						group.Items.Remove(item);
					}

					var groupContacts = contacts.Select(x => new BaseItem { Title = x.name, _native = x });
					foreach (var x in groupContacts) {
						group.Items.Add(x);
					}

					group.UpdateItems();
				});
			};

			// Groups with no _native object have no server id, so nothing is requested for them.
			if (group._native != null) {
				var getGroupContactReq = new GetGroupContactReq {
					user = OfficeAppInstance.LoginInfo.user,
					pass = OfficeAppInstance.LoginInfo.pass,
					grpid = group._native.id
				};

				RunRequest(getGroupContactReq, OfficeAppInstance.Api.GetGroupContact,
					ErrorCodes.GroupContact,
					res => done(res, res.contacts),
					isAr ? $"حدث خلل عند تحديث المجموعة [{group?.Title}]" : $"An error occurred while trying to refresh group [{group?.Title}]",
					res => {
						// For codes -112, -113 and -114 the group is emptied entirely, subgroups
						// included, on top of the message RunRequest shows.
						this.DispatchAction(() => {
							//-112 -113 -114
							if ((res.code == -114) || (res.code == -113) || (res.code == -112)) {
								//remove all
								group.Items.Clear();
							}
						});
					});
			}
		}
		#endregion

		#region btnExportClick
		private void btnExportClick(object sender, RoutedEventArgs e) {
			// A second click while an export runs is ignored.
			if (exportingThread?.IsAlive ?? false)
				return;

			var allGroups = Items
				.Where(x => x is ItemGroup)
				.SelectMany(group => group.As<ItemGroup>().Recurse(x => x.Items.Select(v => v as ItemGroup).Where(v => v != null)));

			// ToList fixes the selection on the UI thread before the worker thread starts.
			var selected = allGroups.Where(v => v.IsChecked).ToList();
			if (selected.Count < 1) {
				ShowErrorMessage(isAr ?
					"الرجاء اختيار المجموعات المراد تصديرها !!" :
					"Please select groups to be exported !!");
				return;
			}

			var folder = SelectFolder();
			if (folder == null)
				return;

			// {0} is the group, {1} the current position and {2} the total, e.g. "2 of 5" followed
			// by the group line.
			var fmt = isAr ? "{1} من {2}\r\nيتم تصدير المجموعة [{0}]  " : "{1} of {2}\r\nExporting group [{0}]";
			int count = selected.Count;
			int index = 1;

			SyveTo.Common.UI.Exts.Fade(gdExportingProgress, true, 0);
			(exportingThread = new Thread(
				new ThreadStart(() => {
					try {
						List<string> errors = new List<string>();
						foreach (var group in selected) {
							if (cancel) return;

							this.DispatchAction(() => tbxProgress.Text = string.Format(fmt, group.ToStrEx(), index, count));
							// DispatchAction waits for the UI thread, so the counter is shown
							// before it is increased here.
							index++;
							// ExportGroup runs its request synchronously, so groups download one
							// after another on this thread.
							ExportGroup(folder, group,
								p => {
									this.DispatchAction(() => {
										// A negative progress value switches the bar to
										// indeterminate; otherwise it shows a 0–100 percentage.
										if (p < 0)
											prgValue.IsIndeterminate = true;
										else {
											prgValue.IsIndeterminate = false;
											prgValue.Maximum = 100;
											prgValue.Value = p;
										}
									});
								},
								errors);
						}

						// Duplicate messages are merged and at most five are listed. The block
						// runs only when more than one error was collected; more than five raw
						// errors, duplicates counted, adds a note that there were others.
						var errmsg = errors.Distinct().Take(5).SafeAggregate((x, y) => x + "\r\n" + y);
						if (errors.Count > 1) {
							errmsg = (isAr ? "حدث عدة اخطاء عند تصدير ملفات الاكسل" : "Some errors occurred while exporting Excel fiels") +
								":\r\n" + errmsg;

							if (errors.Count > 5)
								errmsg += "\r\n" + (isAr ? "حدثت اخطاء اخرى" : "extra error happend");
							ShowErrorMessage(errmsg);
						}
					} catch (ThreadAbortException) {

					} catch (Exception x) {
						ShowErrorMessage(x.ErrorMessage());
					} finally {
						// Runs after success, error or abort alike: opens the folder for the .xls
						// files and hides both overlays.
						SyveTo.Common.UI.Exts.OpenInExplorer(folder, "*.xls");
						SyveTo.Common.UI.Exts.Fade(gdExportingProgress, false, 0);
						SyveTo.Common.UI.Exts.Fade(gdWait, false, 0);
					}
				}))).Start();
		}

		/// <summary>
		/// Shows the folder picker owned by this window; null means the user cancelled.
		/// </summary>
		private string SelectFolder() {
			var dialog = new VistaFolderBrowserDialog();
			var result = dialog.ShowDialog(this);
			if (result == true)
				return dialog.SelectedPath;
			return null;
		}

		private void ExportGroup(string folder, ItemGroup g, Action<int> progress, List<string> errors) {
			if (g == null) return;
			// Characters that a file name cannot hold become '_', e.g. "Sales/East" gives "12-Sales_East".
			string nameWithoutExt = g.GetID() + "-" + string.Join("_", g.Title.ToStrEx().Split(System.IO.Path.GetInvalidFileNameChars()));
			// If "12-Sales.xls" exists, the loop tries "12-Sales(1).xls", then "12-Sales(2).xls",
			// until a free name is found.
			string name = nameWithoutExt + ".xls";
			string path = System.IO.Path.Combine(folder, name);
			int i = 0;
			while (System.IO.File.Exists(path)) {
				name = nameWithoutExt + string.Format("({0}).xls", (++i));
				path = System.IO.Path.Combine(folder, name);
			}
			// The file is created before the request, so a failed download can leave it behind.
			var fileIO = System.IO.File.OpenWrite(path);

			if (cancel) return;

			var exportReq = new ExportGropReq {
				grpid = g.GetID(),
				pass = OfficeAppInstance.LoginInfo.pass,
				user = OfficeAppInstance.LoginInfo.user
			};
			RunBinRequest(exportReq,
				OfficeAppInstance.Api.ExportGroupAsExcelFile,
				(error) => {
					// Runs when the transfer ends; the stream is closed first whatever the
					// outcome.
					try { fileIO.Close(); } catch { }
					var unknown = isAr ? "حدث خطأ اثناء محاولة تنزيل ملف الاكسل" : "an error happened while trying to download excel file !!";
					try {
						// Only a WebException adds an error here: its response body is read as a
						// BaseResponse and the code is looked up in ErrorCodes.ExportAsExcel. Any
						// failure while reading falls back to the generic message.
						if (error is WebException) {
							var web = error as WebException;
							var stream = web.Response.GetResponseStream();
							var str = new StreamReader(stream).ReadToEnd();
							var resp = JsonUtils.FromJson<BaseResponse>(str);
							string message;
							if (!ErrorCodes.ExportAsExcel.TryGetValue(resp.code, out message))
								message = unknown;

							errors.Add(message);
						}
					} catch {
						errors.Add(unknown);
					}
				},
				(buffer, count, current, total) => {
					// E.g. 512 of 2048 bytes received reports 25. Each chunk is written at the
					// current end of the file.
					progress?.Invoke((int)(current * 100 / total));
					fileIO.Write(buffer, 0, (int)(count));
				});
		}
		#endregion
		private void btnCancelClick(object sender, RoutedEventArgs e) {
			this.Close();
		}

		#region btnRefreshAll_Click
		private void btnRefreshAll_Click(object sender, RoutedEventArgs e) {
			RefreshGroups();
		}

		void ShowErrorMessage(string error) {
			this.DispatchAction(() => {
				// The wait overlay is hidden at once rather than faded, so the message popup is
				// not covered.
				gdWait.Visibility = Visibility.Collapsed;
				gdWait.Opacity = 0;
				ViewModel.MessageBody = error;
				ViewModel.MessageNegativeVisibility = Visibility.Collapsed;
				ViewModel.MessagePositiveButton = isAr ? "موافق" : "Ok";
				SyveTo.Common.UI.Exts.Fade(gdMessage, true, 0);
			});
		}

		/// <summary>
		/// Shows the wait overlay, registers err as the error handler for this request for the
		/// lifetime of the using block, and runs the request with StartSync. Progress chunks go to
		/// onProgress and the final outcome to onDone.
		/// </summary>
		private void RunBinRequest<TReq>(TReq req, Func<TReq, BinResult> func, Action<Exception> onDone, OnDataReaded onProgress) where TReq : AbstractReq {
			SyveTo.Common.UI.Exts.Fade(gdWait, true, 0);

			Action<Exception> err = error => {
				ShowErrorMessage(error != null ? error.ErrorMessage() : null);
				SyveTo.Common.UI.Exts.Fade(gdWait, false, 0);
			};


			using (OfficeAppInstance.AddErrorHandler(req, err)) {
				var request = func(req);
				request.Progress += onProgress;
				request
					.OnDone(error => {
						onDone?.Invoke(error);
					}).StartSync();
			}
		}

		#region RefreshGroups
		/// <summary>
		/// Loads the user's groups and replaces the whole tree with them; response code -117 clears
		/// the tree as well as showing the message.
		/// </summary>
		public void RefreshGroups() {
			var req = new SyveTo.EndPoints.BaseReq {
				pass = OfficeAppInstance.LoginInfo.pass,
				user = OfficeAppInstance.LoginInfo.user,
			};

			RunRequest(req, OfficeAppInstance.Api.GetUserGroup,
				ErrorCodes.UserGroupsErrorCodes,
				res => {
					this.DispatchAction(() => {
						Items.Clear();
						foreach (var group in res.groups.Select(x => Groups.ToViewGroup(x))) {
							Items.Add(group);
						}
					});
				},
				isAr ? "حدث خطأ عند محاولة تحديث مجموعات جهات الإتصال" : "An error occurred while trying to refresh groups",
				res => {
					this.DispatchAction(() => {
						if (res.code == -117) {
							Items.Clear();
						}
					});
				});
		}

		/// <summary>
		/// Runs an API request that returns a coded response. Code 999 counts as success and calls
		/// onSuccess. Any other code calls onError, then shows the message from the messages map,
		/// or UnknownError followed by the server's msg when the map has no entry or is null.
		/// </summary>
		private void RunRequest<TReq, TRes>(TReq req, Func<TReq, Api.Result<TRes>> func, Dictionary<int, string> messages, Action<TRes> onSuccess, string UnknownError, Action<TRes> onError = null)
			where TReq : AbstractReq
			where TRes : BaseResponse {
			SyveTo.Common.UI.Exts.Fade(gdWait, true, 0);
			var st = DateTime.UtcNow;

			Action<Exception> err = error => {
				ShowErrorMessage(error != null ? error.ErrorMessage() : null);
				SyveTo.Common.UI.Exts.Fade(gdWait, false, 0);
			};


			using (OfficeAppInstance.AddErrorHandler(req, err)) {
				var request = func(req);
				request
					.OnDone((error, value, text) => {
						// Keeps the wait overlay up for a minimum time: a reply at 0.3 s sleeps 1
						// s more, while one at 1.5 s does not wait.
						var elapsed = DateTime.UtcNow.Subtract(st).TotalSeconds;
						if (elapsed < 1.1)
							Thread.Sleep(1000);

						if (error != null) {
							ShowErrorMessage(error != null ? error.ErrorMessage() : null);
						} else {
							var errorMessage = "";
							if (value.code == 999) {
								onSuccess.Invoke(value);
								this.DispatchAction(() => SyveTo.Common.UI.Exts.Fade(gdWait, false, 0));
							} else {
								// onError runs before the message is shown, and ShowErrorMessage
								// hides the wait overlay itself.
								onError?.Invoke(value);
								ShowErrorMessage(
									(messages?.TryGetValue(value.code, out errorMessage) ?? false) ?
									errorMessage : UnknownError.AppendLine(value.msg));
							}
						}
					}).Start();
			}
		}
		#endregion

		/// <summary>
		/// Read on each use, so every message picks up the language in effect at that moment.
		/// </summary>
		bool isAr { get { return UI.LangueFlag.Instance.IsArabic; } }
		bool firstRender = true;
		#endregion

		#region Message Popup
		/// <summary>
		/// Action run by the popup's Yes button.
		/// </summary>
		private Action OnMessageYes;
		private void btnMessageNo_Click(object sender, RoutedEventArgs e) {
			OnMessageYes = null;
			SyveTo.Common.UI.Exts.Fade(gdMessage, false, 0);
		}

		private void btnMessageYes_Click(object sender, RoutedEventArgs e) {
			SyveTo.Common.UI.Exts.Fade(gdMessage, false, 0);
			// The handler is cleared before it is called, so it can set a new handler without that
			// one being lost.
			var onYes = OnMessageYes;
			OnMessageYes = null;
			onYes?.Invoke();
		}
		#endregion
	}
}
