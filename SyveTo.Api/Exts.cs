/*
 * Holds small extension helpers: dictionary building and merging, null-tolerant string conversion,
 * URL escaping, sequence flattening, and reflection and IL helpers that map methods between
 * implementation and interface types.
 */
namespace SyveTo.Api {
	using System;
	using System.Collections;
	using System.Collections.Concurrent;
	using System.Collections.Generic;
	using System.Linq;
	using System.Reflection;
	using System.Reflection.Emit;

	internal static class Exts {
		public static Dictionary<K, V> ToDictionary<K, V>(this IEnumerable<KeyValuePair<K, V>> src) => src.ToDictionary(x => x.Key, x => x.Value);
		public static string ToStrEx(this object data) => (data ?? "").ToString();
		public static string URLEncode(this string data) => Uri.EscapeDataString(data);
		public static string URLDecode(this string data) => Uri.UnescapeDataString(data);

		public static T SafeAggregate<T>(this IEnumerable<T> thiz, Func<T, T, T> agger) {
			try {
				// An empty sequence, or an exception thrown by agger, yields default(T) instead.
				return thiz.Aggregate(agger);
			} catch {
				return default(T);
			}
		}

		public static Dictionary<T, R> Connect<T, R>(this Dictionary<T, R> thiz, Dictionary<T, R> that) {
			// A key present in both dictionaries makes ToDictionary throw.
			return thiz.Concat(that).ToDictionary(x => x.Key, x => x.Value);
		}

		public static Dictionary<T, R> MapTo<T, R>(this IEnumerable<T> keys, R value) {
			return keys.Distinct().ToDictionary(x => x, x => value);
		}

		/// <summary>
		/// Flattens nested sequences depth-first and keeps strings whole: {1, {2, "ab"}} yields 1,
		/// 2, "ab", and null yields one null.
		/// </summary>
		public static IEnumerable<object> EnumObject(this object ob) {
			if (ob is IEnumerable && !(ob is string))
				foreach (var i in (IEnumerable)ob) {
					foreach (var j in i.EnumObject())
						yield return j;
				}
			else yield return ob;
		}
		public static MethodInfo CopyGenerics(this MethodInfo src, MethodInfo dst) {
			if (src.IsGenericMethod && dst.IsGenericMethod)
				return dst.MakeGenericMethod(src.GetGenericArguments());
			else
				return dst;
		}
		public static MethodInfo GetInterfaceMethodDeclaration(this MethodInfo method, Type implType, Type interfaceType) {
			var methodMap = implType.GetInterfaceMap(interfaceType);
			var key = method;
			// A generic instantiation is reduced to its definition, because the interface map
			// lists definitions.
			if (key.IsGenericMethod) key = key.GetGenericMethodDefinition();
			// A method absent from the map gives index -1, so the next read throws.
			var index = methodMap.TargetMethods.ToList().IndexOf(key);
			var ret = methodMap.InterfaceMethods[index];
			return ret;
		}
		public static void EmitNewArray(this ILGenerator gen, int size, Type elementType) {
			// The length is pushed first, so Newarr leaves the new array on the stack.
			gen.Emit(OpCodes.Ldc_I4, size);
			gen.Emit(OpCodes.Newarr, elementType);
		}

	}
}
