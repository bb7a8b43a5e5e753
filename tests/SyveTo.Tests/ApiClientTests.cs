/*
 * Tests a client made by RestClient.Create<SyveToApi> against a Loopback listener that records
 * each request and sends back a fixed status and body. Each test starts a call and then checks two
 * things: what OnDone, OnError or the return value gave back, and what the listener recorded.
 * Asynchronous calls report through a TaskCompletionSource that the test waits on with a time
 * limit, while downloads use StartSync and are checked straight after it returns. The last test
 * covers the Encrypte and Decrypte string extensions.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SyveTo.Api;
using SyveTo.EndPoints;
using Xunit;

namespace SyveTo.Tests
{
	/// <summary>
	/// The generated SyveToApi client, created as the add-ins create it, against a loopback listener.
	/// </summary>
	public class ApiClientTests
	{
		/// <summary>
		/// Limits how long a test waits for an asynchronous OnDone, so a callback that never fires
		/// fails on Assert.True instead of hanging the run.
		/// </summary>
		static readonly TimeSpan Wait = TimeSpan.FromSeconds(20);

		/// <summary>
		/// Gives a listener that answers every request with the same JSON, encoded as UTF-8, and
		/// the given status.
		/// </summary>
		static Loopback Answering(string json, int status = 200) =>
			new Loopback(_ => (status, Encoding.UTF8.GetBytes(json)));

		[Fact]
		public void Post_sends_the_json_body_with_the_interface_header_and_parses_the_answer()
		{
			using var server = Answering("{\"code\":999,\"msg\":\"ok\",\"name\":\"Sara\",\"balance\":40,\"status\":\"success\"}");
			var api = RestClient.Create<SyveToApi>(server.Url);
			var done = new TaskCompletionSource<(Exception, LoginResponse, string)>();

			// The callback passes the error, the parsed answer and the raw text to the
			// TaskCompletionSource, so the test thread can wait for all three together.
			api.Login(new BaseReq { user = "sara", pass = "secret" }).OnDone((e, r, t) => done.SetResult((e, r, t))).Start();

			Assert.True(done.Task.Wait(Wait));
			var (error, res, text) = done.Task.Result;
			Assert.Null(error);
			Assert.Equal(999, res.code);
			Assert.Equal("Sara", res.name);
			Assert.Equal(40, res.balance);
			Assert.Contains("Sara", text);
			// Assert.Single also proves the client sent exactly one request.
			var got = Assert.Single(server.Requests);
			Assert.Equal("POST", got.Method);
			Assert.Equal("/chk_user", got.Path);
			// StartsWith lets a charset suffix on the content type pass.
			Assert.StartsWith("application/json", got.ContentType);
			var body = JObject.Parse(got.Body);
			Assert.Equal("sara", (string)body["user"]);
			Assert.Equal("secret", (string)body["pass"]);
		}

		[Fact]
		public void The_version_check_is_a_get_with_its_query_keys()
		{
			using var server = Answering("{\"code\":999,\"status\":\"1\",\"final_version_number\":\"2\",\"final_version_url\":\"http://127.0.0.1/x\"}");
			var api = RestClient.Create<SyveToApi>(server.Url);
			var done = new TaskCompletionSource<AppVersionResponse>();

			// The space in "1 b" tests escaping: it must arrive as %20 in the query.
			api.AppVersion(4, "1 b").OnDone((e, r, t) => done.SetResult(r)).Start();

			Assert.True(done.Task.Wait(Wait));
			Assert.Equal("2", done.Task.Result.final_version_number);
			var got = Assert.Single(server.Requests);
			Assert.Equal("GET", got.Method);
			Assert.Equal("/get_app_version", got.Path);
			// The recorded query comes from Uri.Query, so it keeps its leading question mark.
			Assert.Equal("?type=4&version=1%20b", got.Query);
		}

		[Fact]
		public void Result_hands_back_the_text_and_a_string_method_answers_at_once()
		{
			const string json = "{\"code\":-110,\"msg\":\"wrong\"}";
			using var server = Answering(json);
			var api = RestClient.Create<SyveToApi>(server.Url);
			var done = new TaskCompletionSource<string>();

			// This OnDone gets only the error and the raw text, while TestErrorCheckBalance
			// returns its text directly; both post to /chk_balance, and Assert.All checks each
			// recorded request.
			api.TestResCheckBalance(new BaseReq { user = "u" }).OnDone((e, t) => done.SetResult(t)).Start();
			var direct = api.TestErrorCheckBalance(new BaseReq { user = "u" });

			Assert.True(done.Task.Wait(Wait));
			Assert.Equal(json, done.Task.Result);
			Assert.Equal(json, direct);
			Assert.All(server.Requests, r => Assert.Equal("/chk_balance", r.Path));
		}

		[Fact]
		public void A_binary_download_reports_progress_that_adds_up_to_the_body()
		{
			// Holds 50000 bytes of 0 to 255 repeating (the cast wraps), so a dropped or reordered
			// chunk changes the bytes compared.
			var file = Enumerable.Range(0, 50000).Select(i => (byte)i).ToArray();
			using var server = new Loopback(_ => (200, file));
			var api = RestClient.Create<SyveToApi>(server.Url);
			var received = new System.IO.MemoryStream();
			long lastTotal = 0;
			// Starts out non-null, so a download whose OnDone never ran fails Assert.Null.
			Exception error = new Exception("not done");

			var download = api.ExportGroupAsExcelFile(new ExportGropReq { user = "u", pass = "p", grpid = "7" });
			// The handler copies count bytes from the buffer and keeps the last total, which must
			// equal the body length.
			download.Progress += (buffer, count, current, total) => { received.Write(buffer, 0, (int)count); lastTotal = total; };
			// The assertions follow straight after StartSync, so they rely on the download and
			// OnDone having finished by the time it returns.
			download.OnDone(e => error = e).StartSync();

			Assert.Null(error);
			Assert.Equal(file, received.ToArray());
			Assert.Equal(file.Length, lastTotal);
			Assert.Equal("7", (string)JObject.Parse(server.Requests.Single().Body)["grpid"]);
		}

		[Fact]
		public void A_download_that_fails_partway_reports_the_error_and_releases_its_connection()
		{
			// A 2,000,000-byte body means the handler throws while most of the body is still
			// unread.
			using var server = new Loopback(_ => (200, new byte[2000000]));
			var port = new Uri(server.Url).Port;
			var api = RestClient.Create<SyveToApi>(server.Url);
			Exception error = null;

			var download = api.ExportGroupAsExcelFile(new ExportGropReq());
			// Throwing from Progress acts as a write failure on the caller's side, and the test
			// expects that IOException to arrive through OnDone.
			download.Progress += (buffer, count, current, total) => throw new System.IO.IOException("disk full");
			download.OnDone(e => error = e).StartSync();

			Assert.IsType<System.IO.IOException>(error);
			// A connection counts as open while any established TCP connection has the listener's
			// port as its remote port.
			bool Open() => IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpConnections()
				.Any(c => c.State == TcpState.Established && c.RemoteEndPoint.Port == port);
			// Polls up to 50 times at 100 ms, about five seconds, to give the socket time to close
			// before the final assert.
			for (var i = 0; i < 50 && Open(); i++) System.Threading.Thread.Sleep(100);
			Assert.False(Open());
		}

		[Fact]
		public void An_http_error_status_reaches_OnDone_as_a_WebException()
		{
			// The 404 answer carries a JSON body, yet the test expects a WebException instead of a
			// parsed answer.
			using var server = Answering("{\"code\":-114,\"msg\":\"not yours\"}", 404);
			var api = RestClient.Create<SyveToApi>(server.Url);
			var done = new TaskCompletionSource<Exception>();

			api.GetUserGroup(new BaseReq()).OnDone((e, r, t) => done.SetResult(e)).Start();

			Assert.True(done.Task.Wait(Wait));
			var web = Assert.IsType<WebException>(done.Task.Result);
			// The status is read from the HttpWebResponse that the WebException carries.
			Assert.Equal(HttpStatusCode.NotFound, ((HttpWebResponse)web.Response).StatusCode);
		}

		[Fact]
		public void A_string_call_that_cannot_be_sent_reaches_OnError_with_its_method_and_arguments()
		{
			// FreePort gives a port that was just released, so nothing listens there and the send
			// fails.
			var api = RestClient.Create<SyveToApi>($"http://127.0.0.1:{Loopback.FreePort()}");
			(Exception error, MethodInfo method, object[] args) seen = default;
			api.OnError = (e, m, a) => seen = (e, m, a);
			var req = new BaseReq { user = "u" };

			// A string method that fails returns null and reports the method and its arguments to
			// OnError.
			var answer = api.TestErrorCheckBalance(req);

			Assert.Null(answer);
			Assert.NotNull(seen.error);
			Assert.Equal(nameof(SyveToApi.TestErrorCheckBalance), seen.method.Name);
			// Assert.Same requires the very request object that was passed in, not an equal copy.
			Assert.Same(req, Assert.Single(seen.args));
		}

		[Fact]
		public void A_base_address_that_is_no_url_reaches_OnDone_once_with_the_error()
		{
			// "no address" is not an absolute URL, yet Create and CheckBalance must still give
			// back a result; the error may come only once it is started.
			var api = RestClient.Create<SyveToApi>("no address");
			var errors = new System.Collections.Concurrent.ConcurrentQueue<Exception>();

			var result = api.CheckBalance(new BaseReq());
			Assert.NotNull(result);
			result.OnDone((e, r, t) => errors.Enqueue(e)).Start();
			// Waits a fixed 300 ms instead of waiting for a task, so a second OnDone arriving in
			// that time would show up as a second error and fail Assert.Single.
			System.Threading.Thread.Sleep(300);

			// IsAssignableFrom also accepts a subclass of UriFormatException.
			Assert.IsAssignableFrom<UriFormatException>(Assert.Single(errors));
		}

		[Fact]
		public void The_saved_login_encryption_round_trips_only_with_its_key()
		{
			// The Arabic name checks that non-ASCII text survives the round trip.
			var saved = "user:سارة|pass:s3cret".Encrypte("machine-key");

			Assert.NotEqual("user:سارة|pass:s3cret", saved);
			Assert.Equal("user:سارة|pass:s3cret", saved.Decrypte("machine-key"));
			string other = null;
			// With the wrong key, either a thrown CryptographicException (other stays null) or a
			// different text passes.
			try { other = saved.Decrypte("another-key"); } catch (CryptographicException) { }
			Assert.NotEqual("user:سارة|pass:s3cret", other);
		}
	}
}
