namespace SyveTo.Api {
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Net;
	using System.Reflection;
	using System.Text;

	/// <summary>
	/// Collects what the attributes of one interface method say (verb, path, headers, query keys,
	/// body) and builds a request from it for each call. It is cached per method, so nothing of a
	/// single call is kept in its fields.
	/// </summary>
	public class RequestVisitor {
		readonly string domain;
		readonly Dictionary<IRestAttribute, object> targets;
		readonly List<HeaderValueAttribute> headers = new List<HeaderValueAttribute>();
		readonly Dictionary<ParameterInfo, string> queries = new Dictionary<ParameterInfo, string>();
		/// <summary>
		/// Without Get or Post the request is a GET to the bare domain.
		/// </summary>
		string verb = "GET";
		string path = "";
		ParameterInfo body;

		public RequestVisitor(string domain, Dictionary<IRestAttribute, object> targets) {
			this.domain = domain;
			this.targets = targets;
		}

		public void Visit(HeaderValueAttribute header) => headers.Add(header);
		public void Visit(GetAttribute get) {
			verb = "GET";
			path = get.Path;
		}
		public void Visit(PostAttribute post) {
			verb = "POST";
			path = post.Path;
		}
		/// <summary>
		/// targets maps each attribute to its parameter. A second query attribute on the same
		/// parameter replaces the first key.
		/// </summary>
		public void Visit(QueryAttribute query) => queries[(ParameterInfo)targets[query]] = query.Name;
		public void Visit(JsonBodyAttribute jsonBody) => body = (ParameterInfo)targets[jsonBody];

		public object BuildRequest(Dictionary<ParameterInfo, object> args, Type returnType, Action<HttpWebRequest> configure) {
			RequestWriter writer = null;
			Exception error = null;
			try {
				// Rebuilt on every call from that call's arguments, e.g. keys p and q with 2 and
				// "abc" give "p=2&q=abc".
				var query = string.Join("&", queries.Select(q => q.Value.URLEncode() + "=" + args[q.Key].ToStrEx().URLEncode()));
				// Trailing slashes are trimmed from the domain and the path is appended as is, so
				// domain "d/" with path "/x" gives "d/x".
				var request = (HttpWebRequest)WebRequest.Create(domain.TrimEnd('/') + path + (query.Length > 0 ? "?" + query : ""));
				request.Method = verb;
				foreach (var header in headers) {
					// HttpWebRequest refuses Content-Type through Headers, so it goes through the
					// property.
					if (header.Name == "Content-Type")
						request.ContentType = header.Value;
					else
						request.Headers[header.Name] = header.Value;
				}
				// Runs before the body is attached, so cookies and proxy come from the client.
				configure?.Invoke(request);
				writer = new RequestWriter(request);
				if (body != null) {
					var data = Encoding.UTF8.GetBytes(args[body].ToJson());
					// The JSON is built now, but it is sent only when the result calls WriteBody.
					writer.OnWriteBody += () => {
						using (var stream = request.GetRequestStream())
							stream.Write(data, 0, data.Length);
					};
				}
			} catch (Exception e) when (returnType != typeof(string)) {
				error = e;
			}

			if (returnType == typeof(string)) {
				writer.WriteBody();
				using (var response = writer.Request.GetResponse())
					return new StreamReader(response.GetResponseStream(), Encoding.UTF8).ReadToEnd();
			}
			if (returnType == typeof(Result))
				return new Result(writer, error);
			if (returnType == typeof(BinResult))
				return new BinResult(writer, error);
			// Result<T> needs a constructor taking (RequestWriter, Exception).
			if (returnType.IsGenericType && returnType.GetGenericTypeDefinition() == typeof(Result<>))
				return Activator.CreateInstance(returnType, writer, error);
			throw new NotSupportedException("A rest method returns Result, Result<T>, BinResult or string, not " + returnType);
		}
	}
}
