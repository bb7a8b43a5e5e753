namespace SyveTo.Api {
	using System;

	/// <summary>
	/// An attribute that shapes a request; it visits the RequestVisitor with its own data.
	/// </summary>
	public interface IRestAttribute {
		/// <summary>
		/// Each attribute calls the Visit overload for its own type.
		/// </summary>
		void Accept(RequestVisitor visitor);
	}

	/// <summary>
	/// On the interface it applies to every method. Repeats are allowed, and each one adds a
	/// header.
	/// </summary>
	[AttributeUsage(AttributeTargets.Interface | AttributeTargets.Method, AllowMultiple = true)]
	public class HeaderValueAttribute : Attribute, IRestAttribute {
		public string Name { get; }
		public string Value { get; }
		public HeaderValueAttribute(string name, string value) {
			Name = name;
			Value = value;
		}
		public void Accept(RequestVisitor visitor) => visitor.Visit(this);
	}

	/// <summary>
	/// Makes the method a GET; Path is appended to the client's base address.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class GetAttribute : Attribute, IRestAttribute {
		public string Path { get; }
		public GetAttribute(string path) {
			Path = path;
		}
		public void Accept(RequestVisitor visitor) => visitor.Visit(this);
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class PostAttribute : Attribute, IRestAttribute {
		public string Path { get; }
		public PostAttribute(string path) {
			Path = path;
		}
		public void Accept(RequestVisitor visitor) => visitor.Visit(this);
	}

	/// <summary>
	/// Name is the query key. Parameters without any rest attribute get one named after the
	/// parameter.
	/// </summary>
	[AttributeUsage(AttributeTargets.Parameter)]
	public class QueryAttribute : Attribute, IRestAttribute {
		public string Name { get; }
		public QueryAttribute(string name) {
			Name = name;
		}
		public void Accept(RequestVisitor visitor) => visitor.Visit(this);
	}

	/// <summary>
	/// The argument is sent as a UTF-8 JSON body; with two, the last visited wins.
	/// </summary>
	[AttributeUsage(AttributeTargets.Parameter)]
	public class JsonBodyAttribute : Attribute, IRestAttribute {
		public void Accept(RequestVisitor visitor) => visitor.Visit(this);
	}
}
