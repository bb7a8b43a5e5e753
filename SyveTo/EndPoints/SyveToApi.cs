/*
 * Describes the server API as one interface. Attributes give every method an HTTP verb and a
 * relative route, and a JSON Content-Type header covers the whole interface. Requests travel as a
 * JSON body, except for AppVersion, whose two arguments are query values. Most calls return a
 * typed Result, and a few test members differ from that pattern.
 */
using System;
using System.Net;
using System.Reflection;
using SyveTo.Api;
using System.IO.Compression;

namespace SyveTo.EndPoints
{
	#region APIs
	[HeaderValue("Content-Type", "application/json")]
	public interface SyveToApi
	{
		/// <summary>
		/// Callback that takes the exception, the interface method involved and that method's
		/// argument array.
		/// </summary>
		Action<Exception, MethodInfo, object[]> OnError { get; set; }

		CookieContainer Cookies { get; set; }
		IWebProxy Proxy { get; set; }

		/// <summary>
		/// TestGet is get-only, while TestSet is set-only.
		/// </summary>
		string TestGet { get; }
		string TestSet { set; }

		[Get("/get_app_version")]
		Result<AppVersionResponse> AppVersion([Query("type")] int type, [Query("version")] string version);

		/// <summary>
		/// The only call here that returns BinResult instead of a Result type.
		/// </summary>
		[Post("/group_as_excel")]
		BinResult ExportGroupAsExcelFile([JsonBody] ExportGropReq req);

		[Post("/getuserinfo")]
		Result<UserInfoResponse> GetUserInfo([JsonBody] BaseReq req);

		[Post("/chk_user")]
		Result<LoginResponse> Login([JsonBody] BaseReq req);

		[Post("/chk_balance")]
		Result<LoginResponse> CheckBalance([JsonBody] BaseReq req);

		/// <summary>
		/// These two share the /chk_balance route with CheckBalance and differ only in their
		/// declared return type: an untyped Result here and a plain string below.
		/// </summary>
		[Post("/chk_balance")]
		Result TestResCheckBalance([JsonBody] BaseReq req);

		[Post("/chk_balance")]
		string TestErrorCheckBalance([JsonBody] BaseReq req);

		[Post("/activate")]
		Result<ActivateAccountRes> ActivateAccount([JsonBody] ActivateAccountReq req);

		[Post("/get_archive")]
		Result<GetArchiveRes> GetArchive([JsonBody] GetArchiveReq req);

		[Post("/exportToGroup")]
		Result<ExportToGroupRes> ExportToGroup([JsonBody] ExportToGroupReq req);

		[Post("/groupcontact")]
		Result<GetGroupContactRes> GetGroupContact([JsonBody] GetGroupContactReq req);

		[Post("/usercontact")]
		Result<GetUserContactRes> GetUserContact([JsonBody] BaseReq req);

		[Post("/usergroup")]
		Result<GetUserGroupsRes> GetUserGroup([JsonBody] BaseReq req);

		[Post("/usersender")]
		Result<GetUserSenderRes> GetUserSender([JsonBody] BaseReq req);

		[Post("/newcontact")]
		Result<NewContactRes> NewContact([JsonBody] NewContactReq req);

		[Post("/newgroup")]
		Result<NewGroupRes> NewGroup([JsonBody] NewGroupReq req);

		[Post("/newsender")]
		Result<NewSenderRes> NewSender([JsonBody] NewSenderReq req);

		[Post("/register")]
		Result<RegisterRes> Register([JsonBody] RegisterReq req);

		[Post("/senderstatus")]
		Result<CheckSenderStatusRes> CheckSenderStatus([JsonBody] CheckSenderStatusReq req);

		/// <summary>
		/// SendVarSms and SendSMS use separate routes and separate request types.
		/// </summary>
		[Post("/send_var_sms")]
		Result<SendVarSmsRes> SendVarSms([JsonBody] SendVarSmsReq req);

		[Post("/delete_group")]
		Result<DeleteGroupRes> DeleteGroup([JsonBody] DeleteGroupReq req);

		[Post("/delete_contacts")]
		Result<DeleteContactsRes> DeleteContacts([JsonBody] DeleteContactsReq req);

		[Post("/sendsms")]
		Result<SendSMSRes> SendSMS([JsonBody] SendSMSReq req);

		[Post("/change_pass")]
		Result<ChangePasswordRes> ChangePassword([JsonBody] ChangePasswordReq req);

		[Post("/reset_psw")]
		Result<ResetPasswordRes> ResetPassword([JsonBody] ResetPasswordReq req);
	}
	#endregion
}
