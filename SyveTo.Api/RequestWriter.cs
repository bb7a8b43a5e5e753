/*
 * Wraps an HttpWebRequest with an event that result objects raise just before fetching the
 * response, so the body is written at start.
 */
namespace SyveTo.Api {
	using System;
	using System.Net;

	public delegate void OnDataReaded(byte[] buffer, long count, long current, long total);
	public class RequestWriter {
		public HttpWebRequest Request { get; }
		public RequestWriter(HttpWebRequest Request) {
			this.Request = Request;
		}
		public event Action OnWriteBody;
		internal void WriteBody() {
			OnWriteBody?.Invoke();
		}
	}
}
