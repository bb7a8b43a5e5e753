// Stand-in for the SMS gateway service that the SyveTo add-ins talk to: its settings and the
// paths that SyveToApi names, bound to the address given by --urls (loopback by default).
using System;
using System.Linq;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using SyveTo.EndPoints;

namespace SmsGateway
{
	public static class GatewayHost
	{
		public const string Usage = "SmsGateway [--urls http://127.0.0.1:5080] [--account user:pass:mobile:balance[:sender]]... " +
			"[--final-version N] [--final-version-url URL] [--suspended v1,v2] [--country-codes 972,...] [--welcome-balance N]";

		/// <summary>
		/// Builds the web program from the command line; the gateway's state is in Gateway.
		/// </summary>
		public static WebApplication Build(string[] args, Gateway gateway = null)
		{
			gateway ??= new Gateway();
			for (int i = 0; i + 1 < args.Length; i++)
			{
				var value = args[i + 1];
				switch (args[i])
				{
					case "--account":
						var f = value.Split(':');
						if (f.Length < 4 || !int.TryParse(f[3], out var balance))
							throw new ArgumentException("--account takes user:pass:mobile:balance[:sender]\n" + Usage);
						gateway.Seed(f[0], f[1], f[2], balance, f.ElementAtOrDefault(4));
						break;
					case "--final-version": gateway.FinalVersion = value; break;
					case "--final-version-url": gateway.FinalVersionUrl = value; break;
					case "--suspended": gateway.SuspendedVersions = value.Split(',').Select(v => v.Trim()).ToHashSet(); break;
					case "--country-codes": gateway.CountryCodes = value.Split(',').Select(v => v.Trim()).ToArray(); break;
					case "--welcome-balance": gateway.WelcomeBalance = int.Parse(value); break;
					default: continue;
				}
				i++;
			}

			var builder = WebApplication.CreateBuilder(args.Where((a, i) => a == "--urls" || i > 0 && args[i - 1] == "--urls").ToArray());
			if (builder.Configuration["urls"] == null)
				builder.WebHost.UseUrls("http://127.0.0.1:5080");
			builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
			builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
			var app = builder.Build();

			// One request at a time changes the state.
			Func<TReq, TRes> Locked<TReq, TRes>(Func<TReq, TRes> handle) => req => { lock (gateway) return handle(req); };

			app.MapGet("/get_app_version", (int type, string version) => { lock (gateway) return gateway.AppVersion(type, version); });
			app.MapPost("/register", Locked<RegisterReq, RegisterRes>(gateway.Register));
			app.MapPost("/activate", Locked<ActivateAccountReq, ActivateAccountRes>(gateway.Activate));
			app.MapPost("/chk_user", Locked<BaseReq, LoginResponse>(gateway.Login));
			app.MapPost("/chk_balance", Locked<BaseReq, LoginResponse>(gateway.Login));
			app.MapPost("/getuserinfo", Locked<BaseReq, UserInfoResponse>(gateway.UserInfo));
			app.MapPost("/change_pass", Locked<ChangePasswordReq, ChangePasswordRes>(gateway.ChangePassword));
			app.MapPost("/reset_psw", Locked<ResetPasswordReq, ResetPasswordRes>(gateway.ResetPassword));
			app.MapPost("/senderstatus", Locked<CheckSenderStatusReq, CheckSenderStatusRes>(gateway.SenderStatus));
			app.MapPost("/usergroup", Locked<BaseReq, GetUserGroupsRes>(gateway.UserGroups));
			app.MapPost("/newgroup", Locked<NewGroupReq, NewGroupRes>(gateway.NewGroup));
			app.MapPost("/delete_group", Locked<DeleteGroupReq, DeleteGroupRes>(gateway.DeleteGroup));
			app.MapPost("/groupcontact", Locked<GetGroupContactReq, GetGroupContactRes>(gateway.GroupContacts));
			app.MapPost("/usercontact", Locked<BaseReq, GetUserContactRes>(gateway.UserContacts));
			app.MapPost("/newcontact", Locked<NewContactReq, NewContactRes>(gateway.NewContact));
			app.MapPost("/exportToGroup", Locked<ExportToGroupReq, ExportToGroupRes>(gateway.ExportToGroup));
			app.MapPost("/delete_contacts", Locked<DeleteContactsReq, DeleteContactsRes>(gateway.DeleteContacts));
			app.MapPost("/usersender", Locked<BaseReq, GetUserSenderRes>(gateway.UserSenders));
			app.MapPost("/newsender", Locked<NewSenderReq, NewSenderRes>(gateway.NewSender));
			app.MapPost("/sendsms", Locked<SendSMSReq, SendSMSRes>(gateway.SendSms));
			app.MapPost("/send_var_sms", Locked<SendVarSmsReq, SendVarSmsRes>(gateway.SendVarSms));
			app.MapPost("/get_archive", Locked<GetArchiveReq, GetArchiveRes>(gateway.Archive));
			app.MapPost("/group_as_excel", (ExportGropReq req) =>
			{
				lock (gateway)
				{
					var (code, sheet) = gateway.GroupSheet(req);
					if (code != Gateway.Success)
						return Results.Json(new BaseResponse { code = code, msg = "failed" }, (JsonSerializerOptions)null, null, code == -114 ? 404 : 401);
					// UTF-16 little-endian with its byte order mark, the text encoding Excel recognises by itself.
					return Results.Bytes(Encoding.Unicode.GetPreamble().Concat(Encoding.Unicode.GetBytes(sheet)).ToArray(), "application/vnd.ms-excel");
				}
			});
			return app;
		}
	}
}
