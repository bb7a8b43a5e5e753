namespace SyveTo.Api {
	using System;
	using System.Collections.Concurrent;
	using System.Collections.Generic;
	using System.Linq;
	using System.Reflection;
	using System.Reflection.Emit;

	/// <summary>
	/// Implements a rest interface at run time: each method hands its arguments and its own
	/// MethodInfo to RequestGenerator.BuildRequest, and each property gets a backing field.
	/// </summary>
	public static class RestClient {
		/// <summary>
		/// One run-only dynamic module holds every generated client type.
		/// </summary>
		static readonly ModuleBuilder module = AssemblyBuilder
			.DefineDynamicAssembly(new AssemblyName("SyveTo.Api.Clients"), AssemblyBuilderAccess.Run)
			.DefineDynamicModule("SyveTo.Api.Clients");
		/// <summary>
		/// One generated type per interface, shared by all its clients.
		/// </summary>
		static readonly ConcurrentDictionary<Type, Type> clients = new ConcurrentDictionary<Type, Type>();

		/// <summary>
		/// Creates a client of the interface T whose calls go to the base address domain.
		/// </summary>
		public static T Create<T>(string domain) where T : class {
			// Locked because type building is not thread-safe, and GetOrAdd may run Implement
			// twice for one interface, which would define the same type name twice.
			lock (module)
				return (T)Activator.CreateInstance(clients.GetOrAdd(typeof(T), Implement), domain);
		}

		static Type Implement(Type api) {
			// The type is named after the interface, e.g. "A.IApi" becomes "A.IApiClient".
			var type = module.DefineType(api.FullName + "Client", TypeAttributes.Public | TypeAttributes.Sealed | TypeAttributes.Class);
			type.AddInterfaceImplementation(api);
			var domain = type.DefineField("domain", typeof(string), FieldAttributes.Private | FieldAttributes.InitOnly);

			// Constructor (string domain), matching the argument Create passes to Activator.
			var ctor = type.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, new[] { typeof(string) });
			var il = ctor.GetILGenerator();
			il.Emit(OpCodes.Ldarg_0);
			il.Emit(OpCodes.Call, typeof(object).GetConstructor(Type.EmptyTypes));
			il.Emit(OpCodes.Ldarg_0);
			il.Emit(OpCodes.Ldarg_1);
			il.Emit(OpCodes.Stfld, domain);
			il.Emit(OpCodes.Ret);

			var accessors = new HashSet<MethodInfo>();
			foreach (var property in api.GetProperties()) {
				// Each interface property gets a private field "_Name". RequestGenerator reads
				// Cookies, Proxy and OnError back through these properties.
				var field = type.DefineField("_" + property.Name, property.PropertyType, FieldAttributes.Private);
				var builder = type.DefineProperty(property.Name, PropertyAttributes.None, property.PropertyType, null);
				if (property.GetMethod != null) {
					il = Override(type, property.GetMethod, out var getter);
					il.Emit(OpCodes.Ldarg_0);
					il.Emit(OpCodes.Ldfld, field);
					il.Emit(OpCodes.Ret);
					builder.SetGetMethod(getter);
					accessors.Add(property.GetMethod);
				}
				if (property.SetMethod != null) {
					il = Override(type, property.SetMethod, out var setter);
					il.Emit(OpCodes.Ldarg_0);
					il.Emit(OpCodes.Ldarg_1);
					il.Emit(OpCodes.Stfld, field);
					il.Emit(OpCodes.Ret);
					builder.SetSetMethod(setter);
					accessors.Add(property.SetMethod);
				}
			}

			var buildRequest = typeof(RequestGenerator).GetMethod(nameof(RequestGenerator.BuildRequest));
			var getMethod = typeof(MethodBase).GetMethod(nameof(MethodBase.GetMethodFromHandle), new[] { typeof(RuntimeMethodHandle) });
			// Property accessors are skipped so they are not also turned into rest calls.
			foreach (var method in api.GetMethods().Where(m => !accessors.Contains(m))) {
				var parameters = method.GetParameters();
				il = Override(type, method, out var impl);
				// The stack is built in the order of BuildRequest(domain, interfaceType, impl,
				// args, method).
				il.Emit(OpCodes.Ldarg_0);
				il.Emit(OpCodes.Ldfld, domain);
				il.Emit(OpCodes.Ldtoken, api);
				il.Emit(OpCodes.Call, typeof(Type).GetMethod(nameof(Type.GetTypeFromHandle)));
				il.Emit(OpCodes.Ldarg_0);
				il.EmitNewArray(parameters.Length, typeof(object));
				for (int i = 0; i < parameters.Length; i++) {
					il.Emit(OpCodes.Dup);
					il.Emit(OpCodes.Ldc_I4, i);
					// Argument 0 is this, so parameter i is argument i + 1.
					il.Emit(OpCodes.Ldarg, i + 1);
					// Value types are boxed to fit the object[] array.
					if (parameters[i].ParameterType.IsValueType)
						il.Emit(OpCodes.Box, parameters[i].ParameterType);
					il.Emit(OpCodes.Stelem_Ref);
				}
				// The token of the implementing method gives its MethodInfo at run time.
				// RequestGenerator maps it back to the interface declaration.
				il.Emit(OpCodes.Ldtoken, impl);
				il.Emit(OpCodes.Call, getMethod);
				il.Emit(OpCodes.Castclass, typeof(MethodInfo));
				il.Emit(OpCodes.Call, buildRequest);
				// For void the result is dropped. Otherwise Unbox_Any casts reference types and
				// unboxes value types.
				if (method.ReturnType == typeof(void))
					il.Emit(OpCodes.Pop);
				else
					il.Emit(OpCodes.Unbox_Any, method.ReturnType);
				il.Emit(OpCodes.Ret);
			}
			return type.CreateTypeInfo();
		}

		static ILGenerator Override(TypeBuilder type, MethodInfo method, out MethodBuilder builder) {
			// Virtual, Final and NewSlot together with DefineMethodOverride bind the method to
			// that exact interface member.
			builder = type.DefineMethod(method.Name,
				MethodAttributes.Public | MethodAttributes.Virtual | MethodAttributes.Final | MethodAttributes.HideBySig | MethodAttributes.NewSlot,
				method.ReturnType, method.GetParameters().Select(p => p.ParameterType).ToArray());
			type.DefineMethodOverride(builder, method);
			return builder.GetILGenerator();
		}
	}
}
