// Example of the SyveTo.Api client: logs in to the gateway, shows the balance, groups and senders,
// and sends one SMS to the numbers given.
using System;
using System.Linq;
using System.Threading.Tasks;
using SyveTo.Api;
using SyveTo.EndPoints;

if (args.Length < 4)
{
	Console.WriteLine("usage: SyveTo.Example <gateway address> <user> <password> <number> [number...]");
	return 2;
}

var api = RestClient.Create<SyveToApi>(args[0]);
var login = new BaseReq { user = args[1], pass = args[2] };

// Turns the callback-style Result into a blocking call: the OnDone handler completes a
// TaskCompletionSource, Start sends the request, and GetResult waits; an error reported by the
// call is rethrown here and ends the program.
T Call<T>(Result<T> call) where T : BaseResponse
{
	var done = new TaskCompletionSource<T>();
	call.OnDone((error, answer, text) =>
	{
		if (error != null) done.SetException(error); else done.SetResult(answer);
	}).Start();
	return done.Task.GetAwaiter().GetResult();
}

var user = Call(api.Login(login));
Console.WriteLine($"login: code {user.code} {user.msg}");
// Exit code 1 marks a failed login; the later calls reuse the same user and password from login.
if (user.code != 999)
	return 1;
Console.WriteLine($"name: {user.name}, balance: {user.balance}");

var groups = Call(api.GetUserGroup(login));
Console.WriteLine($"groups: code {groups.code}");
// The ?? new() gives an empty list when the answer carries no groups, so a failed listing prints
// only its code.
foreach (var group in groups.groups ?? new())
	Console.WriteLine($"  {group.id} {group.name} ({group.numberofcontact} contacts, {group.subgroups?.Count ?? 0} subgroups)");

var senders = Call(api.GetUserSender(login));
Console.WriteLine($"senders: code {senders.code}");
foreach (var sender in senders.senders ?? new())
	Console.WriteLine($"  {sender.text} ({sender.status})");

// The first listed sender is used; with no senders, sender is null and the gateway decides the
// outcome.
var sent = Call(api.SendSMS(new SendSMSReq
{
	user = login.user,
	pass = login.pass,
	sender = senders.senders?.FirstOrDefault()?.text,
	to = string.Join(",", args.Skip(3)),
	message = "Hello from SyveTo"
}));
Console.WriteLine($"send: code {sent.code} {sent.msg}, cost {sent.cost}, messages {sent.messages_count}, failed numbers {sent.error_nums}, remaining balance {sent.remained_balance}");
// The exit code follows the send: 0 only when the gateway answered 999.
return sent.code == 999 ? 0 : 1;
