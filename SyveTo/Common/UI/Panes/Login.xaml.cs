/*
 * A WPF login pane that handles sign-in, registration, account activation and password reset. Each
 * of these goes through RunRequest, which shows a wait overlay, attaches an error handler to the
 * request, runs the API call and sends the result either to a success callback or to the shared
 * message overlay. Login credentials can be remembered between runs: the constructor fills the
 * fields from an encrypted JSON file in the user's application data folder. After a successful
 * login, that file is either rewritten with newly salted data or deleted, depending on the
 * checkbox. Text-change handlers enable the login and register buttons only while their fields are
 * filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;

using SyveTo.EndPoints;
using SyveTo.Api;
using SyveTo.Common.UI;

namespace SyveTo.Common.UI.Panes
{
	public partial class Login : UserControl
	{
		static Login _instance;
		/// <summary>
		/// Creates one shared pane on first access and returns that same pane afterwards; the
		/// public constructor still allows separate instances.
		/// </summary>
		public static Login Instance
		{
			get { return _instance ?? (_instance = new Login()); }
		}
		bool isAr
		{
			get { return UI.LangueFlag.Instance.IsArabic; }
		}

		/// <summary>
		/// This is the shape of the file on disk: SavedState holds the encrypted JSON of a
		/// StateData, and Salt holds the value appended to settingsKey to form that save's key.
		/// </summary>
		private class State
		{
			public string SavedState { get; set; }
			public string Salt { get; set; }
		}
		public class StateData
		{
			public string User { get; set; }
			public string Password { get; set; }
		}
		string settingsPath
		{
			get { return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SyveTo", "configure.json"); }
		}
		string settingsKey = "!#@123!@#412;qfmwkldfm 32oiurm21cu4rm12";
		/// <summary>
		/// Any failure while reading, parsing or decrypting is swallowed, and an empty StateData is
		/// returned, so the constructor puts null User and Password into the fields instead of
		/// failing.
		/// </summary>
		public StateData GetSavedLogin()
		{
			var file = settingsPath;
			if (System.IO.File.Exists(file))
			{
				try
				{
					var st = System.IO.File.ReadAllText(file);
					var state = st.FromJson<State>();
					var dec = Encryption.Decrypte(state.SavedState, settingsKey + state.Salt);
					var data = dec.FromJson<StateData>();
					return data;
				}
				catch { }
			}
			return new StateData();
		}
		void DeleteSaveLogin()
		{
			try
			{
				var path = settingsPath;
				if (System.IO.File.Exists(path))
					System.IO.File.Delete(path);
			}
			catch { }
		}
		void SaveLoginData(string user, string pass)
		{
			try
			{
				// The 9 bytes from FillRandom encode to a 12-character Base64 salt (9 is a
				// multiple of 3, so there is no padding), and a fresh salt is produced on each
				// save.
				var salt = Encryption.ToBase64(Encryption.FillRandom(new byte[9]));
				var loginData = Encryption.Encrypte(new StateData { User = user, Password = pass }.ToJson(), settingsKey + salt);
				var state = new State { Salt = salt, SavedState = loginData };
				var data = state.ToJson();
				var path = settingsPath;
				var pathName = System.IO.Path.GetDirectoryName(path);
				// The second Exists check skips the write if the folder still isn't there, and the
				// surrounding catch means a failed save never stops the login from completing.
				if (!System.IO.Directory.Exists(pathName))
					System.IO.Directory.CreateDirectory(pathName);
				if (System.IO.Directory.Exists(pathName))
					System.IO.File.WriteAllText(path, data);

			}
			catch { }
		}
		public Login()
		{
			InitializeComponent();
			var data = GetSavedLogin();
			tbxUser.Text = data.User;
			tbxPass.Password = data.Password;
		}

		private void btnDoLogin_Click(object sender, RoutedEventArgs e)
		{
			BaseReq req = new BaseReq { pass = tbxPass.Password, user = tbxUser.Text };
			// IsChecked is nullable, so an indeterminate checkbox counts as not saving; the value
			// is read before the request starts, so toggling it while waiting has no effect.
			bool saveLogin = cbxSaveLogin.IsChecked.HasValue ? cbxSaveLogin.IsChecked.Value : false;
			RunRequest(req, OfficeAppInstance.Api.Login, ErrorCodes.LoginErrorCodes, (userInfo) =>
			{
				this.DispatchAction(() =>
				{

					// Saving or deleting runs on the UI thread and only after a successful login,
					// so failed attempts leave any stored credentials as they were.
					if (saveLogin)
					{
						SaveLoginData(req.user, req.pass);
					}
					else
						DeleteSaveLogin();
					OfficeAppInstance.Instance.ShowLoginState(saveLogin, req, userInfo);
				});
			}, isAr ? "حدث خطأ عند محاولة تسجيل الدخول، الرجاء المحاولة مرة أخرى !" : "An error occurred while trying to login, please try again later" );
		}

		/// <summary>
		/// Shows both errors and success notices; it dispatches to the UI thread itself because it
		/// is called from request callbacks, and it hides the wait overlay at once instead of
		/// fading it.
		/// </summary>
		void ShowErrorMessage(string response)
		{
			this.DispatchAction(() =>
			{
				gdWait.Visibility = System.Windows.Visibility.Hidden;
				gdWait.Opacity = 0;
				tbxMessage.Text = response;
				this.gdMessage.Fade(true, 0);
			});
		}
		public void UnLogin()
		{

		}
		/// <summary>
		/// Clears every field before showing the form, so values from an earlier attempt never
		/// reappear.
		/// </summary>
		private void btnRegister_Click(object sender, RoutedEventArgs e)
		{

			tbxEmailRegister.Text = "";
			tbxMobileRegister.Text = "";
			tbxNameRegister.Text = "";
			tbxPassConfirmRegister.Password = "";
			tbxPassRegister.Password = "";
			tbxUserRegister.Text = "";

			this.gdRegister.Fade(true, 0);
		}

		private void btnRestore_Click(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			tbxMobileRestore.Text = "";
			tbxUserRestore.Text = "";

			this.gdResetPassword.Fade(true, 0);
		}



		private void btnDoRegister_Click(object sender, RoutedEventArgs e)
		{
			RegisterReq req = new RegisterReq
			{
				pass = tbxPassRegister.Password,
				user = tbxUserRegister.Text,
				email = tbxEmailRegister.Text,
				mobile = tbxMobileRegister.Text,
				name = tbxNameRegister.Text
			};
			RunRequest(req, OfficeAppInstance.Api.Register, ErrorCodes.RegisterErrorCodes, (res) =>
			{
				this.DispatchAction(() =>
				{
					gdRegister.Visibility = System.Windows.Visibility.Hidden;
					gdRegister.Opacity = 0;
					this.gdActivateAccount.Fade(true, 0);
				});
				// This is called outside the DispatchAction above; that works because
				// ShowErrorMessage dispatches on its own.
				ShowErrorMessage(isAr ? "تم تسجيل الحساب بنجاح !" : "Registration done successfully");
			}, isAr ? "حدث خطأ أثناء محاولة تسجيل مستخدم جديد، الرجاء المحاولة مرة أخرى !" : "An error occurred while during the registration, please try again later");
		}

		/// <summary>
		/// The Func returns an unstarted Result, so OnDone is attached before Start is called. On
		/// success, onSuccess runs on the calling thread, and callers wrap any UI work in
		/// DispatchAction.
		/// </summary>
		void RunRequest<TReq, TRes>(TReq req, Func<TReq, Api.Result<TRes>> func, Dictionary<int, string> messages, Action<TRes> onSuccess, string UnknownError)
			where TReq : AbstractReq
			where TRes : BaseResponse
		{
			this.gdWait.Fade(true, 0);
			var st = DateTime.UtcNow;
			Action<Exception> errHandler = (Exception error) =>
			{
				ShowErrorMessage(  error == null ? null : error.ErrorMessage());
				this.gdWait.Fade(false , 0);
			};
			// The handle from AddErrorHandler is disposed when this block exits, right after Start
			// is called.
			using (OfficeAppInstance.AddErrorHandler(req, errHandler))
			{

				func(req).OnDone((error, value, text) =>
				{
					// This keeps the wait overlay up for roughly a second or more: a reply after
					// 0.3 s triggers a full 1000 ms sleep, so the result appears at about 1.3 s,
					// while a reply after 1.5 s is shown at once.
					var delta = DateTime.UtcNow.Subtract(st).TotalSeconds;
					if (delta < 1.1)
						System.Threading.Thread.Sleep(1000);
					if (error != null)
					{
						ShowErrorMessage( error == null ? null : error.ErrorMessage());
					}
					else
					{
						string msg = "";
						// Code 999 is treated as success; every other code is reported as a
						// failure.
						if (value.code == 999)
						{
							onSuccess(value);
							this.DispatchAction(() => { this.gdWait.Fade(false, 0); });
						}
						else
						{
							// An unknown code, or a null dictionary, falls back to UnknownError
							// combined with the server's msg through AppendLine.
							ShowErrorMessage(((messages != null) && messages.TryGetValue(value.code, out msg)) ? msg : UnknownError.AppendLine(value.msg));
						}
					}
				}).Start();
			}
		}

		private void btnDoRestore_Click(object sender, RoutedEventArgs e)
		{
			ResetPasswordReq req = new ResetPasswordReq
			{
				mobile = tbxMobileRestore.Text,
				user = tbxUserRestore.Text
			};
			RunRequest(req, OfficeAppInstance.Api.ResetPassword, ErrorCodes.ResetPasswordErrorCodes, (res) =>
			{
				this.DispatchAction(() =>
				{
					this.gdResetPassword.Visibility = System.Windows.Visibility.Hidden;
					this.gdResetPassword.Opacity = 0;
					ShowErrorMessage( isAr ? "تم اعادة تعيين كلمة المرور !" : "The password is reset successfully");
				});
			}, isAr ? "حدث خطأ أثناء محاولة اعادة تعيين كلمة المرور، الرجاء المحاولة مرة أخرى !" : "An error occurred while trying to reset the password, please try again later");
		}

		private void btnDismissMessage_Click(object sender, RoutedEventArgs e)
		{
			this.gdMessage.Fade(false, 0);
		}

		private void btnActivateAccount_Click(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			tbxCodeActivate.Text = "";
			tbxPassActivate.Password = "";
			tbxUserActivate.Text = "";

			this.gdActivateAccount.Fade(true, 0);
		}

		private void btnDoActivate_Click(object sender, RoutedEventArgs e)
		{
			ActivateAccountReq req = new ActivateAccountReq
			{
				code = tbxCodeActivate.Text,
				pass = tbxPassActivate.Password,
				user = tbxUserActivate.Text
			};
			RunRequest(req, OfficeAppInstance.Api.ActivateAccount, ErrorCodes.ActivateAccountErrorCodes, (res) =>
			{
				this.DispatchAction(() =>
				{
					this.gdActivateAccount.Visibility = System.Windows.Visibility.Hidden;
					this.gdActivateAccount.Opacity = 0;
					ShowErrorMessage(isAr ? "تم تفعيل الحساب !" : "The account is activated successfully");
				});
			}, isAr ? "حدث خطأ أثناء محاولة تفعيل الحساب، الرجاء المحاولة مرة أخرى !" : "An error occurred while trying to activate the account, please try again later");
		}

		/// <summary>
		/// The register text boxes share the password handler, so all six fields are checked again
		/// after every change.
		/// </summary>
		private void tbxsRegister_TextChanged(object sender, TextChangedEventArgs e)
		{
			tbxPassRegister_PasswordChanged(sender, e);
		}

		private void tbxPassRegister_PasswordChanged(object sender, RoutedEventArgs e)
		{
			// The button is disabled first, so any check that returns early leaves it disabled. It
			// is re-enabled only when the two passwords match and all six fields contain
			// non-whitespace text.
			btnDoRegister.IsEnabled = false;
			if (tbxPassConfirmRegister.Password != tbxPassRegister.Password)
				return;

			var all = new string[] { tbxEmailRegister.Text, tbxMobileRegister.Text
			, tbxNameRegister.Text, tbxPassConfirmRegister.Password, tbxPassRegister.Password, tbxUserRegister.Text };

			if (all.Any(x => (x == null) || string.IsNullOrEmpty(x) || string.IsNullOrWhiteSpace(x)))
				return;
			btnDoRegister.IsEnabled = true;
		}

		/// <summary>
		/// The password box raises a RoutedEventArgs event, so this overload updates the watermark
		/// and then passes nulls to the TextChangedEventArgs overload; the cast picks that
		/// overload.
		/// </summary>
		private void tbxsLogin_TextChanged(object sender, RoutedEventArgs e)
		{
			if (sender == tbxPass)
				passWaterMark.Visibility = TextEmptyToVisibility.Test(sender.As<PasswordBox>().Password);
			tbxsLogin_TextChanged(null, (TextChangedEventArgs)null);
		}
		private void tbxsLogin_TextChanged(object sender, TextChangedEventArgs e)
		{
			// IsNullOrWhiteSpace already covers the null and empty tests, so a user name of only
			// spaces keeps the button disabled.
			btnLogin.IsEnabled = false;
			System.Predicate<string> check = (x) => x == null || string.IsNullOrEmpty(x) || string.IsNullOrWhiteSpace(x);
			if (check(tbxPass.Password) || check(tbxUser.Text))
				return;

			btnLogin.IsEnabled = true;
		}

		private void btnCancelActivate_Click(object sender, RoutedEventArgs e)
		{
			this.gdActivateAccount.Fade(false, 0);
		}

		private void btnCancelRegister_Click(object sender, RoutedEventArgs e)
		{
			this.gdRegister.Fade(false, 0);
		}

		private void btnCancelRestore_Click(object sender, RoutedEventArgs e)
		{
			this.gdResetPassword.Fade(false, 0);
		}


		/// <summary>
		/// Only the activation password box updates this watermark; events from any other sender
		/// are ignored.
		/// </summary>
		private void tbxPassActivate_PasswordChanged(object sender, RoutedEventArgs e)
		{
			if (sender == tbxPassActivate)
				waterRestorePass.Visibility = TextEmptyToVisibility.Test(sender.As<PasswordBox>().Password);
		}

		private void doLogin_KeyUp(object sender, KeyEventArgs e)
		{
			// Enter starts a login only when no overlay is showing, so it cannot fire during a
			// pending request or while a dialog is open.
			if (e.Key != Key.Return)
				return;
			if (this.gdWait.Visibility == System.Windows.Visibility.Visible)
				return;
			if (this.gdMessage.Visibility == System.Windows.Visibility.Visible)
				return;
			if (this.gdActivateAccount.Visibility == System.Windows.Visibility.Visible)
				return;
			if (this.gdRegister.Visibility == System.Windows.Visibility.Visible)
				return;
			if (this.gdResetPassword.Visibility == System.Windows.Visibility.Visible)
				return;
			var all = new string[] { tbxUser.Text, tbxPass.Password };
			// This calls the click handler directly instead of going through btnLogin, so the
			// emptiness test is repeated here with IsEmpty.
			if (all.All(x => !x.IsEmpty()))
				btnDoLogin_Click(null, null);
		}
	}
}
