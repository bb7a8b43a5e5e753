using System.Collections.Generic;

namespace SyveTo.EndPoints
{
	/// <summary>
	/// Root of every request sent to the gateway.
	/// </summary>
	public abstract class AbstractReq
	{
	}

	/// <summary>
	/// A request that carries the account's credentials.
	/// </summary>
	public class BaseReq : AbstractReq
	{
		public string user { get; set; }
		public string pass { get; set; }

		/// <summary>
		/// Copies only the credentials: cloning a derived request gives a plain BaseReq without its
		/// own fields.
		/// </summary>
		public BaseReq Clone() => new BaseReq { user = user, pass = pass };
	}

	public class ActivateAccountReq : BaseReq
	{
		public string code { get; set; }
	}

	public class RegisterReq : BaseReq
	{
		public string name { get; set; }
		public string mobile { get; set; }
		public string email { get; set; }
	}

	public class ResetPasswordReq : BaseReq
	{
		public string mobile { get; set; }
	}

	public class ChangePasswordReq : BaseReq
	{
	}

	public class CheckSenderStatusReq : BaseReq
	{
	}

	public class GetArchiveReq : BaseReq
	{
	}

	public class ExportGropReq : BaseReq
	{
		public string grpid { get; set; }
	}

	public class GetGroupContactReq : BaseReq
	{
		public string grpid { get; set; }
	}

	public class ExportToGroupReq : BaseReq
	{
		public string group_id { get; set; }
		public List<Contact> data { get; set; }
	}

	public class NewContactReq : BaseReq
	{
		public string name { get; set; }
		public string mobile { get; set; }
	}

	public class NewGroupReq : BaseReq
	{
		public string name { get; set; }
		public string parent { get; set; }
	}

	public class NewSenderReq : BaseReq
	{
		public string sendertext { get; set; }
	}

	public class DeleteGroupReq : BaseReq
	{
		public string group_id { get; set; }
		public string delete_related_contacts { get; set; }
	}

	public class DeleteContactsReq : BaseReq
	{
		public List<string> contacts_ids { get; set; }
		public string group_id { get; set; }
		public string delete_from_contacts { get; set; }
	}

	public class SendSMSReq : BaseReq
	{
		public string sender { get; set; }
		/// <summary>
		/// Comma-separated numbers, as the example client builds it.
		/// </summary>
		public string to { get; set; }
		public string groups { get; set; }
		public string message { get; set; }
	}

	public class SendVarSmsReq : BaseReq
	{
		public string sender_name { get; set; }
		public string message { get; set; }
		public string numbers_key { get; set; }
		public List<object> data { get; set; }
	}
}
