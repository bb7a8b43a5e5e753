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
		static ConcurrentDictionary<Tuple<string, MethodInfo>, RequestVisitor> requestMethods = new ConcurrentDictionary<Tuple<string, MethodInfo>, RequestVisitor>();
		static object DoBuild(string domain, Type interfaceType, object impl, object[] args, MethodInfo method) {
			var m = method.GetInterfaceMethdoDeclaration(impl.GetType(), interfaceType);
			var m2 = method.CopyGenerics(m);
			var ps = m.GetParameters();
			RequestVisitor visitor;
			if (!requestMethods.TryGetValue(Tuple.Create(domain, m2), out visitor)) {
				var typeAttrs = interfaceType.GetCustomAttributes(true).EnumObject().Select(x => x as IRestAttribute).Where(x => x != null);
				var methodAttrs = m.GetCustomAttributes(true).EnumObject().Select(x => x as IRestAttribute).Where(x => x != null);
				var parametersAttrs = ps.Select(x => new { x, nv = x.GetCustomAttributes(true).EnumObject().Select(vv => vv as IRestAttribute).Where(vv => vv != null).ToList() });
				parametersAttrs = parametersAttrs.Select(v => new { v.x, v.nv });
				parametersAttrs = parametersAttrs.Concat(parametersAttrs.Where(x => x.nv.Count == 0).Select(x => new { x.x, nv = new List<IRestAttribute>(new[] { new QueryAttribute(x.x.Name) }) }));
				var typeAttrDict = typeAttrs.MapTo<IRestAttribute, object>(interfaceType);
				var methodAttrDict = methodAttrs.MapTo<IRestAttribute, object>(m);
				var pDict = parametersAttrs.Select(x => x.nv.MapTo<IRestAttribute, object>(x.x));
				pDict = pDict.Concat(new[] { typeAttrDict, methodAttrDict });
				var attrDict = pDict.SafeAggregate((x, y) => x.Connect(y));
				visitor = new RequestVisitor(domain, attrDict);
				var values = attrDict.Select(x => x.Key).ToArray();
				foreach (var i in values)
					i.Accept(visitor);
				requestMethods[Tuple.Create(domain, m2)] = visitor;
			}

			var argumentDict = args.Zip(ps, (x, prm) => new KeyValuePair<ParameterInfo, object>(prm, x)).ToDictionary();

			return visitor.BuildRequest(argumentDict, method.ReturnType, req => {
				var p = interfaceType.GetProperty("Cookies");
				if (p != null && typeof(CookieContainer).IsAssignableFrom(p.PropertyType)) {
					var v = p?.GetValue(impl, null);
					req.CookieContainer = v as CookieContainer;
				}
				p = interfaceType.GetProperty("Proxy");
				if (p != null && typeof(IWebProxy).IsAssignableFrom(p.PropertyType)) {
					var v = p.GetValue(impl, null);
					req.Proxy = v as IWebProxy;
				}
			});
		}

		public static object BuildRequest(string domain, Type interfaceType, object impl, object[] args, MethodInfo method) {
			try {
				return DoBuild(domain, interfaceType, impl, args, method);
			} catch (Exception e) {
				var onerrorProp = interfaceType.GetProperty("OnError");
				var onerror = onerrorProp?.GetValue(impl, null) as Action<Exception, MethodInfo, object[]>;
				if (onerror == null) throw;
				onerror.Invoke(e, method, args);
			}
			return null;
		}
	}

}
