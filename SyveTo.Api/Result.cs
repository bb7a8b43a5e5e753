/*
 * Three asynchronous result types run a RequestWriter and report through a callback set by OnDone.
 * BinResult streams the body in chunks to Progress, Result returns it as a UTF-8 string, and
 * Result<T> also deserializes it from JSON. An error passed at construction is reported as soon as
 * OnDone is set and stops the request from running. Since Start reports only to the callback
 * present when it finishes, OnDone should be set before Start. Abort stops the worker thread and
 * reports an AbortException.
 */
namespace SyveTo.Api {
	using System;
	using System.IO;
	using System.Text;
	using System.Threading;

	using Newtonsoft.Json;

	public class BinResult : IResult<BinResult> {
		RequestWriter request;
		Action<Exception> ondone;
		Exception error;
		Thread thread;
		public BinResult(RequestWriter request, Exception error) {
			this.request = request;
			this.error = error;
		}

		void done(Exception error) {
			ondone?.Invoke(error);
		}

		/// <summary>
		/// If Thread.Abort itself throws, that exception becomes the inner exception of the
		/// reported AbortException.
		/// </summary>
		public void Abort() {
			try {
				thread?.Abort();
				done(new AbortException());
			} catch (Exception e) {
				done(new AbortException(e));
			}
		}
		public BinResult OnDone(Action<Exception> ondone) {
			this.ondone = ondone;
			if (error != null)
				done(error);
			return this;
		}

		/// <summary>
		/// Runs on the caller's thread; Start uses it as the worker body.
		/// </summary>
		public BinResult StartSync() {
			if (error != null) return this;
			try {
				request.WriteBody();
				using var rep = request.Request.GetResponse();
				using var str = rep.GetResponseStream();
				long counted = 0;
				// WebResponse reports -1 here when the length is unknown, and that value is passed
				// as the total.
				long length = rep.ContentLength;
				byte[] buffer = new byte[10240];
				while (true) {
					var count = str.Read(buffer, 0, buffer.Length);
					if (count == 0)
						break;
					counted += count;
					// The buffer is reused between reads, so only the first count bytes are valid
					// in each callback.
					this.OnDataReaded(buffer, count, counted, length);
				}
				done(null);
			} catch (Exception e) {
				done(e);
			}
			return this;
		}
		public BinResult Start() {
			// A new worker is started only if none is alive, so repeated Start calls while running
			// do nothing.
			if (thread?.IsAlive != true)
				(thread = new Thread(() => {
					this.StartSync();
				})).Start();
			return this;
		}
		void OnDataReaded(byte[] buffer, long count, long current, long total) {
			this.Progress?.Invoke(buffer, count, current, total);
		}
		public event OnDataReaded Progress;
	}
	public class Result : IResult<Result> {
		RequestWriter request;
		Thread thread;
		Action<Exception, string> ondone;
		Exception error;
		public Result(RequestWriter request, Exception error) {
			this.request = request;
			this.error = error;
		}

		public Result Start() {
			if (error == null && thread?.IsAlive != true)
				(thread = new Thread(() => {
					try {
						request.WriteBody();
						using var rep = request.Request.GetResponse();
						// The whole body is buffered and decoded as UTF-8, whatever charset the
						// response declares.
						var cached = new MemoryStream();
						rep.GetResponseStream().CopyTo(cached);
						cached.Position = 0;
						var str = new StreamReader(cached, Encoding.UTF8).ReadToEnd();
						done(null, str);
					} catch (Exception e) {
						done(e, null);
					}
				})).Start();
			return this;
		}

		public void Abort() {
			try {
				thread?.Abort();
				done(new AbortException(), null);
			} catch (Exception e) {
				done(new AbortException(e), null);
			}
		}

		void done(Exception error, string result) {
			ondone?.Invoke(error, result);
		}

		public Result OnDone(Action<Exception, string> ondone) {
			this.ondone = ondone;
			if (error != null) done(error, null);
			return this;
		}
	}

	public class Result<T> : IResult<Result<T>> {
		RequestWriter request;
		Thread thread;
		Action<Exception, T, string> ondone;
		Exception error;
		public Result(RequestWriter request, Exception error) {
			this.request = request;
			this.error = error;
		}

		public Result<T> OnDone(Action<Exception, T, string> ondone) {
			this.ondone = ondone;
			if (error != null) done(error, default(T), null);
			return this;
		}

		public Result<T> Start() {
			if (error == null && thread?.IsAlive != true)
				(thread = new Thread(() => {
					// Declared outside the try block so a JSON failure still hands the raw text to
					// the callback.
					string str = null;
					try {
						request.WriteBody();
						using var rep = request.Request.GetResponse();
						var cached = new MemoryStream();
						rep.GetResponseStream().CopyTo(cached);
						cached.Position = 0;
						str = new StreamReader(cached, Encoding.UTF8).ReadToEnd();
						// When T is string, the raw text is returned without JSON parsing.
						if(typeof(T)==typeof(string))
							done(null, (T)(object)str, str);
						else {
							var r = JsonConvert.DeserializeObject<T>(str);
							done(null, r, str);
						}
					} catch (Exception e) {
						done(e, default(T), str);
					}
				}) {
					// Names the worker thread after the result type to help identify it while
					// debugging.
					Name = string.Format("Worker for{0}", typeof(T).Name)
				}).Start();
			return this;
		}

		public void Abort() {
			try {
				thread?.Abort();
				done(new AbortException(), default(T), null);
			} catch (Exception e) {
				done(new AbortException(e), default(T), null);
			}
		}

		void done(Exception error, T result, string plainText) {
			ondone?.Invoke(error, result, plainText);
		}
	}



}
