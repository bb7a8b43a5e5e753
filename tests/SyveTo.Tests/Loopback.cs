/*
 * Serves HTTP on a port chosen by FreePort. A background task takes one request at a time, records
 * its method, path, query, content type and UTF-8 body in Requests, then writes the status and
 * bytes returned by the answer function. Dispose closes the listener, which ends that loop.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace SyveTo.Tests
{
	/// <summary>
	/// An HTTP listener on a free loopback port that records each request and answers it.
	/// </summary>
	sealed class Loopback : IDisposable
	{
		public record Received(string Method, string Path, string Query, string ContentType, string Body);

		readonly HttpListener listener = new HttpListener();
		public ConcurrentQueue<Received> Requests { get; } = new ConcurrentQueue<Received>();
		public string Url { get; }

		public Loopback(Func<Received, (int status, byte[] body)> answer)
		{
			// HttpListener requires each prefix to end with a slash.
			Url = $"http://127.0.0.1:{FreePort()}/";
			listener.Prefixes.Add(Url);
			listener.Start();
			Task.Run(() =>
			{
				while (listener.IsListening)
				{
					HttpListenerContext ctx;
					// Once the listener is closed, GetContext throws, and the catch ends the task.
					try { ctx = listener.GetContext(); } catch { return; }
					var req = ctx.Request;
					var got = new Received(req.HttpMethod, req.Url.AbsolutePath, req.Url.Query, req.ContentType,
						new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd());
					// The request is recorded before the answer is sent, so a test that already
					// has its response finds it in Requests.
					Requests.Enqueue(got);
					var (status, body) = answer(got);
					ctx.Response.StatusCode = status;
					// Setting the length before writing sends a Content-Length header instead of
					// chunked encoding.
					ctx.Response.ContentLength64 = body.Length;
					ctx.Response.OutputStream.Write(body, 0, body.Length);
					ctx.Response.Close();
				}
			});
		}

		/// <summary>
		/// Port 0 lets the system pick a port; once Stop runs, the port is free but not reserved,
		/// so something else could take it first.
		/// </summary>
		public static int FreePort()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			var port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		public void Dispose() => listener.Close();
	}
}
