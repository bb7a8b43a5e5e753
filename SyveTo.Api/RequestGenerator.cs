/*
 * Turns a call on a REST interface method into a request. It reads IRestAttribute markers from the
 * interface, the method and its parameters, feeds them to a RequestVisitor, and caches that
 * visitor per domain and generic method. Each call pairs its arguments with the parameters and
 * lets the visitor build the request, copying Cookies and Proxy values from the implementing
 * object. BuildRequest lets an OnError callback on the interface take any exception instead of
 * rethrowing it.
 */
namespace SyveTo.Api {
	using System.Collections.Generic;
	using System.Linq;
	using System.Reflection;
	using System.Collections.Concurrent;
	using System;
	using System.Reflection.Emit;
	using System.Net;

	using Newtonsoft.Json;

	public static class RequestGenerator {
		/// <summary>
		/// The key uses the domain with the generic-resolved declaration, so the same method on
		/// another domain, or with other type arguments, gets its own visitor.
		/// </summary>
		static ConcurrentDictionary<Tuple<string, MethodInfo>, RequestVisitor> requestMethods = new ConcurrentDictionary<Tuple<string, MethodInfo>, RequestVisitor>();
		static object DoBuild(string domain, Type interfaceType, object impl, object[] args, MethodInfo method) {
			var declaration = method.GetInterfaceMethodDeclaration(impl.GetType(), interfaceType);
			var genericDeclaration = method.CopyGenerics(declaration);
			var parameters = declaration.GetParameters();
			RequestVisitor visitor;
			if (!requestMethods.TryGetValue(Tuple.Create(domain, genericDeclaration), out visitor)) {
				var typeAttrs = interfaceType.GetCustomAttributes(true).EnumObject().Select(x => x as IRestAttribute).Where(x => x != null);
				var methodAttrs = declaration.GetCustomAttributes(true).EnumObject().Select(x => x as IRestAttribute).Where(x => x != null);
				var parametersAttrs = parameters.Select(parameter => new { parameter, attrs = parameter.GetCustomAttributes(true).EnumObject().Select(x => x as IRestAttribute).Where(x => x != null).ToList() });
				// A parameter with no REST attribute is sent as a query value named after the
				// parameter.
				parametersAttrs = parametersAttrs.Concat(parametersAttrs.Where(x => x.attrs.Count == 0).Select(x => new { x.parameter, attrs = new List<IRestAttribute>(new[] { new QueryAttribute(x.parameter.Name) }) }));
				var typeAttrDict = typeAttrs.MapTo<IRestAttribute, object>(interfaceType);
				var methodAttrDict = methodAttrs.MapTo<IRestAttribute, object>(declaration);
				var pDict = parametersAttrs.Select(x => x.attrs.MapTo<IRestAttribute, object>(x.parameter));
				pDict = pDict.Concat(new[] { typeAttrDict, methodAttrDict });
				// Folds the per-parameter, interface and method maps into one attribute-keyed map
				// for the visitor.
				var attrDict = pDict.SafeAggregate((x, y) => x.Connect(y));
				visitor = new RequestVisitor(domain, attrDict);
				// Keys are copied first so visiting does not enumerate the live key collection.
				foreach (var attr in attrDict.Keys.ToArray())
					attr.Accept(visitor);
				requestMethods[Tuple.Create(domain, genericDeclaration)] = visitor;
			}

			// Zip stops at the shorter sequence, so extra arguments or parameters are dropped.
			var argumentDict = args.Zip(parameters, (x, prm) => new KeyValuePair<ParameterInfo, object>(prm, x)).ToDictionary();

			// Cookies and Proxy are applied only when the interface declares a property of that
			// name with a compatible type.
			return visitor.BuildRequest(argumentDict, method.ReturnType, req => {
				var p = interfaceType.GetProperty("Cookies");
				if (p != null && typeof(CookieContainer).IsAssignableFrom(p.PropertyType)) {
					var v = p.GetValue(impl, null);
					req.CookieContainer = v as CookieContainer;
				}
				p = interfaceType.GetProperty("Proxy");
				if (p != null && typeof(IWebProxy).IsAssignableFrom(p.PropertyType)) {
					var v = p.GetValue(impl, null);
					req.Proxy = v as IWebProxy;
				}
			});
		}

		/// <summary>
		/// Returns null when an OnError callback handled the failure.
		/// </summary>
		public static object BuildRequest(string domain, Type interfaceType, object impl, object[] args, MethodInfo method) {
			try {
				return DoBuild(domain, interfaceType, impl, args, method);
			} catch (Exception e) {
				var onerrorProp = interfaceType.GetProperty("OnError");
				var onerror = onerrorProp?.GetValue(impl, null) as Action<Exception, MethodInfo, object[]>;
				// A bare throw keeps the original stack trace when no handler is present.
				if (onerror == null) throw;
				onerror.Invoke(e, method, args);
			}
			return null;
		}
	}

}
