/*
 * Runs GatewayHost in-process on a free loopback port with a Gateway object the test keeps, then
 * takes one new account through the generated client from registration to the archive. Every step
 * goes through Call, which blocks until OnDone and fails the test on any error. Because the test
 * holds the Gateway, it can read the activation code straight from its state.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SmsGateway;
using SyveTo.Api;
using SyveTo.EndPoints;
using Xunit;

namespace SyveTo.Tests
{
	/// <summary>
	/// A new user's way through the generated SyveToApi client against the gateway stand-in.
	/// </summary>
	public class GatewayEndToEndTests
	{
		/// <summary>
		/// SetException makes Task.Result throw an AggregateException that wraps the error, so a
		/// failed step stops the test at that call; a call still pending after 20 seconds fails the
		/// assert.
		/// </summary>
		static T Call<T>(Result<T> call)
		{
			var done = new TaskCompletionSource<T>();
			call.OnDone((error, answer, text) => { if (error != null) done.SetException(error); else done.SetResult(answer); }).Start();
			Assert.True(done.Task.Wait(TimeSpan.FromSeconds(20)));
			return done.Task.Result;
		}

		[Fact]
		public async Task Register_activate_log_in_add_a_contact_send_to_its_group_and_find_it_in_the_archive()
		{
			var gateway = new Gateway();
			var url = $"http://127.0.0.1:{Loopback.FreePort()}";
			// Passing the test's gateway shares its state with the server, and await using stops
			// and disposes the app at the end.
			await using var app = GatewayHost.Build(new[] { "--urls", url }, gateway);
			await app.StartAsync();
			var api = RestClient.Create<SyveToApi>(url);
			var login = new BaseReq { user = "nadia", pass = "secret7" };

			Assert.Equal(999, Call(api.Register(new RegisterReq { user = "nadia", pass = "secret7", name = "Nadia", mobile = "972500000001", email = "n@example.org" })).code);
			// Before activation, login gives -111 instead of 999.
			Assert.Equal(-111, Call(api.Login(login)).code);
			// Takes the activation code from the shared Gateway state instead of from an SMS.
			Assert.Equal(999, Call(api.ActivateAccount(new ActivateAccountReq { user = "nadia", pass = "secret7", code = gateway.Accounts["nadia"].ActivationCode })).code);
			var before = Call(api.Login(login));
			Assert.Equal(999, before.code);

			Assert.Equal(999, Call(api.NewSender(new NewSenderReq { user = "nadia", pass = "secret7", sendertext = "Nadia" })).code);
			Assert.Equal(999, Call(api.NewGroup(new NewGroupReq { user = "nadia", pass = "secret7", name = "Family", parent = "" })).code);
			// Single also asserts that the account has exactly one group, the one just created.
			var group = Call(api.GetUserGroup(login)).groups.Single();
			Assert.Equal(999, Call(api.ExportToGroup(new ExportToGroupReq { user = "nadia", pass = "secret7", group_id = group.id,
				data = new() { new Contact { name = "Omar", mobile = "972500000002" } } })).code);

			var message = "Dinner at eight";
			// With to left empty, the group's single contact is the only recipient, which is why
			// messages_count must be 1.
			var sent = Call(api.SendSMS(new SendSMSReq { user = "nadia", pass = "secret7", sender = "Nadia", to = "", groups = group.id, message = message }));

			Assert.Equal(999, sent.code);
			Assert.Equal(1, sent.messages_count);
			// The balance is checked twice, through a fresh CheckBalance and through
			// remained_balance; for example, a balance of 100 and a cost of 1 must give 99 in
			// both.
			Assert.Equal(before.balance - sent.cost, Call(api.CheckBalance(login)).balance);
			Assert.Equal(before.balance - sent.cost, sent.remained_balance);
			var archived = Assert.Single(Call(api.GetArchive(new GetArchiveReq { user = "nadia", pass = "secret7" })).messages);
			Assert.Equal((message, "Nadia", 1), (archived.text, archived.sender, archived.recipients));
		}
	}
}
