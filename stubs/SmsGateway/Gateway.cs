// Stand-in for the SMS gateway service that the SyveTo add-ins talk to: the accounts, groups,
// contacts, senders and sent messages it keeps in memory, and the rules that answer each request.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using SyveTo.EndPoints;
using Group = SyveTo.EndPoints.Group;

namespace SmsGateway
{
	public class Account
	{
		public string User, Pass, Name, Mobile, Email, ActivationCode;
		public int Balance;
		public bool Active, Blocked;
		public List<Sender> Senders = new();
		public List<GroupEntry> Groups = new();
		public List<Contact> Contacts = new();
		public List<SentMessage> Archive = new();
	}

	public class GroupEntry
	{
		public string Id, Name, Parent;
		public List<string> ContactIds = new();
	}

	public class Gateway
	{
		public const int Success = 999;
		public readonly Dictionary<string, Account> Accounts = new();
		public string FinalVersion = "1", FinalVersionUrl = "http://127.0.0.1/";
		public HashSet<string> SuspendedVersions = new();
		public string[] CountryCodes = { "972" };
		public int WelcomeBalance = 10;
		int nextId;
		readonly Random random = new();

		static T Answer<T>(int code, string msg = null) where T : BaseResponse, new() => new T { code = code, msg = msg ?? (code == Success ? "success" : "failed") };
		static bool Empty(params string[] values) => values.Any(string.IsNullOrWhiteSpace);
		string NewId() => (++nextId).ToString();
		static bool ValidNumber(string n) => n != null && Regex.IsMatch(n, "^[0-9]{8,15}$");

		public void Seed(string user, string pass, string mobile, int balance, string sender)
		{
			var account = new Account { User = user, Pass = pass, Name = user, Mobile = mobile, Balance = balance, Active = true };
			if (!string.IsNullOrEmpty(sender))
				account.Senders.Add(new Sender { text = sender, status = "Active" });
			Accounts[user] = account;
		}

		/// <summary>
		/// The account of the request, or the failure code: -100 missing, -110 wrong user or
		/// password, and with strict -111 not activated, -112 blocked.
		/// </summary>
		int Find(BaseReq req, out Account account, bool strict = false)
		{
			account = null;
			if (req == null || Empty(req.user, req.pass)) return -100;
			if (!Accounts.TryGetValue(req.user, out account) || account.Pass != req.pass) return -110;
			if (strict && !account.Active) return -111;
			if (strict && account.Blocked) return -112;
			return 0;
		}

		public AppVersionResponse AppVersion(int type, string version) => new AppVersionResponse
		{
			code = Success,
			status = SuspendedVersions.Contains(version?.Trim() ?? "") ? "0" : "1",
			final_version_number = FinalVersion,
			final_version_url = FinalVersionUrl
		};

		public RegisterRes Register(RegisterReq req)
		{
			if (Empty(req.user, req.pass, req.name, req.mobile, req.email)) return Answer<RegisterRes>(-100);
			if (!Regex.IsMatch(req.user, "^[A-Za-z0-9_]+$")) return Answer<RegisterRes>(-120);
			if (req.pass.Length < 6) return Answer<RegisterRes>(-121);
			if (!Regex.IsMatch(req.email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$")) return Answer<RegisterRes>(-122);
			if (!ValidNumber(req.mobile) || !CountryCodes.Any(req.mobile.StartsWith)) return Answer<RegisterRes>(-123);
			if (Accounts.ContainsKey(req.user)) return Answer<RegisterRes>(-110);
			if (Accounts.Values.Any(a => a.Mobile == req.mobile)) return Answer<RegisterRes>(-111);
			if (Accounts.Values.Any(a => a.Email == req.email)) return Answer<RegisterRes>(-112);
			var account = new Account
			{
				User = req.user, Pass = req.pass, Name = req.name, Mobile = req.mobile, Email = req.email,
				Balance = WelcomeBalance, ActivationCode = random.Next(100000, 1000000).ToString()
			};
			Accounts[req.user] = account;
			Console.WriteLine($"SMS to {account.Mobile}: your activation code is {account.ActivationCode}");
			return Answer<RegisterRes>(Success);
		}

		public ActivateAccountRes Activate(ActivateAccountReq req)
		{
			var fail = Find(req, out var account);
			if (fail == 0 && Empty(req.code)) fail = -100;
			if (fail != 0) return Answer<ActivateAccountRes>(fail);
			if (!account.Active && account.ActivationCode != req.code.Trim()) return Answer<ActivateAccountRes>(-111);
			account.Active = true;
			return Answer<ActivateAccountRes>(Success);
		}

		public LoginResponse Login(BaseReq req)
		{
			var fail = Find(req, out var account, true);
			if (fail != 0) return Answer<LoginResponse>(fail);
			return new LoginResponse { code = Success, msg = "success", name = account.Name, balance = account.Balance, status = "success" };
		}

		public UserInfoResponse UserInfo(BaseReq req)
		{
			var fail = Find(req, out var account, true);
			if (fail != 0) return Answer<UserInfoResponse>(fail);
			return Answer<UserInfoResponse>(Success, $"{account.Name} {account.Mobile} {account.Email}");
		}

		public ChangePasswordRes ChangePassword(ChangePasswordReq req)
		{
			var fail = Find(req, out var account, true);
			if (fail != 0) return Answer<ChangePasswordRes>(fail);
			NewPassword(account);
			return Answer<ChangePasswordRes>(Success);
		}

		public ResetPasswordRes ResetPassword(ResetPasswordReq req)
		{
			if (Empty(req.user, req.mobile)) return Answer<ResetPasswordRes>(-100);
			if (!Accounts.TryGetValue(req.user, out var account) || account.Mobile != req.mobile.Trim()) return Answer<ResetPasswordRes>(-110);
			NewPassword(account);
			return Answer<ResetPasswordRes>(Success);
		}

		void NewPassword(Account account)
		{
			account.Pass = random.Next(10000000, 100000000).ToString();
			Console.WriteLine($"SMS to {account.Mobile}: your new password is {account.Pass}");
		}

		public CheckSenderStatusRes SenderStatus(CheckSenderStatusReq req)
		{
			var fail = Find(req, out var account, true);
			if (fail != 0) return Answer<CheckSenderStatusRes>(fail);
			if (account.Senders.Count == 0) return Answer<CheckSenderStatusRes>(-117);
			return Answer<CheckSenderStatusRes>(Success, string.Join(", ", account.Senders.Select(s => $"{s.text}: {s.status}")));
		}

		Group View(Account account, GroupEntry g) => new Group
		{
			id = g.Id,
			name = g.Name,
			numberofcontact = g.ContactIds.Count,
			subgroups = account.Groups.Where(s => s.Parent == g.Id).Select(s => View(account, s)).ToList()
		};

		public GetUserGroupsRes UserGroups(BaseReq req)
		{
			var fail = Find(req, out var account);
			if (fail != 0) return Answer<GetUserGroupsRes>(fail);
			if (account.Groups.Count == 0) return Answer<GetUserGroupsRes>(-117);
			var res = Answer<GetUserGroupsRes>(Success);
			res.groups = account.Groups.Where(g => string.IsNullOrEmpty(g.Parent)).Select(g => View(account, g)).ToList();
			return res;
		}

		public NewGroupRes NewGroup(NewGroupReq req)
		{
			var fail = Find(req, out var account);
			if (fail != 0) return Answer<NewGroupRes>(fail);
			if (Empty(req.name)) return Answer<NewGroupRes>(-113);
			var parent = string.IsNullOrEmpty(req.parent) ? null : req.parent;
			if (parent != null && account.Groups.All(g => g.Id != parent)) return Answer<NewGroupRes>(-116);
			if (account.Groups.Any(g => g.Parent == parent && g.Name == req.name.Trim())) return Answer<NewGroupRes>(-114);
			account.Groups.Add(new GroupEntry { Id = NewId(), Name = req.name.Trim(), Parent = parent });
			return Answer<NewGroupRes>(Success);
		}

		public DeleteGroupRes DeleteGroup(DeleteGroupReq req)
		{
			var fail = Find(req, out var account);
			if (fail != 0) return Answer<DeleteGroupRes>(fail);
			var group = account.Groups.FirstOrDefault(g => g.Id == req.group_id);
			if (group == null) return Answer<DeleteGroupRes>(-114);
			var removed = Subtree(account, group).ToList();
			account.Groups.RemoveAll(removed.Contains);
			if (req.delete_related_contacts == "1")
			{
				var ids = removed.SelectMany(g => g.ContactIds).ToHashSet();
				account.Contacts.RemoveAll(c => ids.Contains(c.id));
				account.Groups.ForEach(g => g.ContactIds.RemoveAll(ids.Contains));
			}
			return Answer<DeleteGroupRes>(Success);
		}

		static IEnumerable<GroupEntry> Subtree(Account account, GroupEntry group) =>
			new[] { group }.Concat(account.Groups.Where(g => g.Parent == group.Id).SelectMany(g => Subtree(account, g)));

		public GetGroupContactRes GroupContacts(GetGroupContactReq req)
		{
			var fail = Find(req, out var account);
			if (fail != 0) return Answer<GetGroupContactRes>(fail);
			var group = account.Groups.FirstOrDefault(g => g.Id == req.grpid);
			if (group == null) return Answer<GetGroupContactRes>(-114);
			if (group.ContactIds.Count == 0) return Answer<GetGroupContactRes>(-113);
			var res = Answer<GetGroupContactRes>(Success);
			res.contacts = account.Contacts.Where(c => group.ContactIds.Contains(c.id)).ToList();
			return res;
		}

		public GetUserContactRes UserContacts(BaseReq req)
		{
			var fail = Find(req, out var account);
			if (fail != 0) return Answer<GetUserContactRes>(fail);
			if (account.Contacts.Count == 0) return Answer<GetUserContactRes>(-112);
			var res = Answer<GetUserContactRes>(Success);
			res.contacts = account.Contacts.ToList();
			return res;
		}

		public NewContactRes NewContact(NewContactReq req)
		{
			var fail = Find(req, out var account);
			if (fail == 0 && Empty(req.name, req.mobile)) fail = -100;
			if (fail != 0) return Answer<NewContactRes>(fail);
			if (!ValidNumber(req.mobile.Trim())) return Answer<NewContactRes>(-111);
			if (account.Contacts.Any(c => c.mobile == req.mobile.Trim())) return Answer<NewContactRes>(-112);
			account.Contacts.Add(new Contact { id = NewId(), name = req.name.Trim(), mobile = req.mobile.Trim() });
			return Answer<NewContactRes>(Success);
		}

		public ExportToGroupRes ExportToGroup(ExportToGroupReq req)
		{
			var fail = Find(req, out var account);
			if (fail == 0 && req.data == null) fail = -100;
			if (fail != 0) return Answer<ExportToGroupRes>(fail);
			var group = account.Groups.FirstOrDefault(g => g.Id == req.group_id);
			if (group == null) return Answer<ExportToGroupRes>(-114);
			int added = 0;
			foreach (var item in req.data.Where(c => ValidNumber(c?.mobile?.Trim())))
			{
				var mobile = item.mobile.Trim();
				var contact = account.Contacts.FirstOrDefault(c => c.mobile == mobile);
				if (contact == null)
					account.Contacts.Add(contact = new Contact { id = NewId(), name = item.name, mobile = mobile, email = item.email });
				if (!group.ContactIds.Contains(contact.id))
				{
					group.ContactIds.Add(contact.id);
					added++;
				}
			}
			return Answer<ExportToGroupRes>(Success, $"{added} added");
		}

		public DeleteContactsRes DeleteContacts(DeleteContactsReq req)
		{
			var fail = Find(req, out var account);
			if (fail == 0 && req.contacts_ids == null) fail = -100;
			if (fail != 0) return Answer<DeleteContactsRes>(fail);
			if (req.delete_from_contacts == "1")
			{
				account.Contacts.RemoveAll(c => req.contacts_ids.Contains(c.id));
				account.Groups.ForEach(g => g.ContactIds.RemoveAll(req.contacts_ids.Contains));
			}
			else
			{
				var group = account.Groups.FirstOrDefault(g => g.Id == req.group_id);
				if (group == null) return Answer<DeleteContactsRes>(-114);
				group.ContactIds.RemoveAll(req.contacts_ids.Contains);
			}
			return Answer<DeleteContactsRes>(Success);
		}

		public GetUserSenderRes UserSenders(BaseReq req)
		{
			var fail = Find(req, out var account);
			if (fail != 0) return Answer<GetUserSenderRes>(fail);
			if (account.Senders.Count == 0) return Answer<GetUserSenderRes>(-117);
			var res = Answer<GetUserSenderRes>(Success);
			res.senders = account.Senders.ToList();
			return res;
		}

		public NewSenderRes NewSender(NewSenderReq req)
		{
			var fail = Find(req, out var account);
			if (fail != 0) return Answer<NewSenderRes>(fail);
			if (req.sendertext == null || !Regex.IsMatch(req.sendertext, "^[A-Za-z0-9]{2,11}$")) return Answer<NewSenderRes>(-114);
			if (account.Senders.Any(s => s.text == req.sendertext)) return Answer<NewSenderRes>(-113);
			account.Senders.Add(new Sender { text = req.sendertext, status = "Active" });
			return Answer<NewSenderRes>(Success);
		}

		/// <summary>
		/// The client's own rule (SendSMS counts parts so): 160 characters in one part when every
		/// character is in the text table, else 70; longer bodies go in parts of 157 or 67.
		/// </summary>
		public static int Parts(string message)
		{
			const string table = "\n\r @£$¥èéùìòÇØøÅåΔ_ΦΓΛΩΠΨΣΘΞ^{}\\[~]|€ÆæßÉ!\"#¤%&'()*+,-./0123456789:;<=>?¡ABCDEFGHIJKLMNOPQRSTUVWXYZÄÖÑÜ§¿abcdefghijklmnopqrstuvwxyzäöñüà";
			var count = message.Count(c => c != '\r');
			double limit = message.All(table.Contains) ? 160 : 70;
			if (count > limit) limit -= 3;
			return Math.Max((int)Math.Ceiling(count / limit), 1);
		}

		/// <summary>
		/// Sends each (number, text) pair: one credit a part a recipient, all or nothing.
		/// </summary>
		T Send<T>(BaseReq req, string sender, List<(string number, string text)> messages) where T : SendSMSRes, new()
		{
			var fail = Find(req, out var account, true);
			if (fail != 0) return Answer<T>(fail);
			if (account.Senders.All(s => s.text != sender || s.status != "Active")) return Answer<T>(-115);
			var valid = messages.Where(m => ValidNumber(m.number)).ToList();
			if (valid.Count == 0) return Answer<T>(-118);
			var parts = valid.Sum(m => Parts(m.text));
			if (account.Balance < parts) return Answer<T>(-124);
			account.Balance -= parts;
			foreach (var m in valid)
				Console.WriteLine($"SMS from {sender} to {m.number}: {m.text}");
			foreach (var byText in valid.GroupBy(m => m.text))
				account.Archive.Add(new SentMessage
				{
					date = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss"), sender = sender, text = byText.Key,
					recipients = byText.Count(), messages_count = Parts(byText.Key) * byText.Count(), cost = Parts(byText.Key) * byText.Count()
				});
			var res = Answer<T>(Success);
			res.cost = parts;
			res.messages_count = parts;
			res.error_nums = messages.Count - valid.Count;
			res.remained_balance = account.Balance;
			return res;
		}

		public SendSMSRes SendSms(SendSMSReq req)
		{
			if (Empty(req.sender, req.message)) return Answer<SendSMSRes>(-100);
			Find(req, out var account);
			var numbers = (req.to ?? "").Split(',').Select(n => n.Trim()).Where(n => n.Length > 0).ToList();
			foreach (var id in (req.groups ?? "").Split(',').Select(n => n.Trim()))
			{
				var group = account?.Groups.FirstOrDefault(g => g.Id == id);
				if (group != null)
					numbers.AddRange(account.Contacts.Where(c => group.ContactIds.Contains(c.id)).Select(c => c.mobile));
			}
			return Send<SendSMSRes>(req, req.sender, numbers.Distinct().Select(n => (n, req.message)).ToList());
		}

		public SendVarSmsRes SendVarSms(SendVarSmsReq req)
		{
			if (Empty(req.sender_name, req.message, req.numbers_key)) return Answer<SendVarSmsRes>(-100);
			if (req.data == null || req.data.Count == 0) return Answer<SendVarSmsRes>(-120);
			var messages = new List<(string, string)>();
			foreach (var row in req.data.OfType<JsonElement>().Where(r => r.ValueKind == JsonValueKind.Object))
			{
				var values = row.EnumerateObject().ToDictionary(p => p.Name, p => p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.ToString());
				var text = values.Aggregate(req.message, (t, v) => t.Replace("{" + v.Key + "}", v.Value));
				messages.Add((values.TryGetValue(req.numbers_key, out var number) ? number?.Trim() : null, text));
			}
			return Send<SendVarSmsRes>(req, req.sender_name, messages);
		}

		public GetArchiveRes Archive(GetArchiveReq req)
		{
			var fail = Find(req, out var account);
			if (fail != 0) return Answer<GetArchiveRes>(fail);
			var res = Answer<GetArchiveRes>(Success);
			res.messages = account.Archive.ToList();
			return res;
		}

		/// <summary>
		/// The group's contacts as a tab-separated sheet, or the failure code.
		/// </summary>
		public (int code, string sheet) GroupSheet(ExportGropReq req)
		{
			var fail = Find(req, out var account);
			if (fail != 0) return (fail, null);
			var group = account.Groups.FirstOrDefault(g => g.Id == req.grpid);
			if (group == null) return (-114, null);
			var rows = account.Contacts.Where(c => group.ContactIds.Contains(c.id)).Select(c => $"{c.name}\t{c.mobile}\t{c.email}");
			return (Success, string.Join("\r\n", new[] { "name\tmobile\temail" }.Concat(rows)) + "\r\n");
		}
	}
}
