/*
 * Classes that the gateway's answers are read into, one for each kind of answer. BaseResponse
 * holds the code and message that all of them share, and each answer type derives from it. Most
 * add nothing; the rest add the data their request returns, such as the name and balance on login,
 * group trees, contacts, senders, the archive or the cost of a send. Group, Contact, Sender and
 * SentMessage are the items inside those lists.
 */
using System.Collections.Generic;

namespace SyveTo.EndPoints
{
	/// <summary>
	/// Every answer of the gateway: code 999 is success, any other code names a failure.
	/// </summary>
	public class BaseResponse
	{
		public int code { get; set; }
		public string msg { get; set; }
	}

	public class Group
	{
		public string id { get; set; }
		public string name { get; set; }
		public int numberofcontact { get; set; }
		/// <summary>
		/// A group's subgroups are Groups too, so one answer can carry a tree of any depth; readers
		/// should allow the list to be null, as the example does when it counts them.
		/// </summary>
		public List<Group> subgroups { get; set; }
	}

	public class Contact
	{
		public string id { get; set; }
		public string name { get; set; }
		public string mobile { get; set; }
		public string email { get; set; }
	}

	public class Sender
	{
		public string text { get; set; }
		public string status { get; set; }
	}

	/// <summary>
	/// One message in the archive: when and by which sender it went, its text, how many numbers
	/// it went to, in how many parts and at what cost.
	/// </summary>
	public class SentMessage
	{
		public string date { get; set; }
		public string sender { get; set; }
		public string text { get; set; }
		public int recipients { get; set; }
		public int messages_count { get; set; }
		public int cost { get; set; }
	}

	public class AppVersionResponse : BaseResponse
	{
		public string status { get; set; }
		public string final_version_number { get; set; }
		public string final_version_url { get; set; }
	}

	public class LoginResponse : BaseResponse
	{
		public string name { get; set; }
		public int balance { get; set; }
		public string status { get; set; }
	}

	public class UserInfoResponse : BaseResponse
	{
	}

	public class ActivateAccountRes : BaseResponse
	{
	}

	public class RegisterRes : BaseResponse
	{
	}

	public class ResetPasswordRes : BaseResponse
	{
	}

	public class ChangePasswordRes : BaseResponse
	{
	}

	public class CheckSenderStatusRes : BaseResponse
	{
	}

	public class GetArchiveRes : BaseResponse
	{
		public List<SentMessage> messages { get; set; }
	}

	public class ExportToGroupRes : BaseResponse
	{
	}

	public class GetGroupContactRes : BaseResponse
	{
		public List<Contact> contacts { get; set; }
	}

	public class GetUserContactRes : BaseResponse
	{
		public List<Contact> contacts { get; set; }
	}

	public class GetUserGroupsRes : BaseResponse
	{
		public List<Group> groups { get; set; }
	}

	public class GetUserSenderRes : BaseResponse
	{
		public List<Sender> senders { get; set; }
	}

	public class NewContactRes : BaseResponse
	{
	}

	public class NewGroupRes : BaseResponse
	{
	}

	public class NewSenderRes : BaseResponse
	{
	}

	public class DeleteGroupRes : BaseResponse
	{
	}

	public class DeleteContactsRes : BaseResponse
	{
	}

	public class SendSMSRes : BaseResponse
	{
		public int cost { get; set; }
		public int messages_count { get; set; }
		public int error_nums { get; set; }
		public int remained_balance { get; set; }
	}

	/// <summary>
	/// Adds nothing to SendSMSRes, so a send with per-row text reports its cost, parts, failed
	/// numbers and remaining balance in the same fields as a plain send.
	/// </summary>
	public class SendVarSmsRes : SendSMSRes
	{
	}
}
