// Stand-in for DevExpress MVVM's POCO view models (DevExpress.Mvvm.POCO and DataAnnotations), which
// no registry serves here: a subclass proxy, made by Castle DynamicProxy, whose virtual properties
// raise PropertyChanged on set and call the [BindableProperty] change method with the old value.
using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Castle.DynamicProxy;

namespace DevExpress.Mvvm.DataAnnotations
{
	[AttributeUsage(AttributeTargets.Property)]
	public class BindablePropertyAttribute : Attribute
	{
		public string OnPropertyChangedMethodName { get; set; }
	}
}

namespace DevExpress.Mvvm.POCO
{
	using DevExpress.Mvvm.DataAnnotations;

	public static class ViewModelSource
	{
		static readonly ProxyGenerator generator = new ProxyGenerator();

		public static T Create<T>() where T : class, new() => Create<T>(() => new T());

		/// <summary>
		/// The proxy is made with the constructor and the arguments that the expression names.
		/// </summary>
		public static T Create<T>(Expression<Func<T>> constructorExpression) where T : class
		{
			var args = (constructorExpression.Body as NewExpression)?.Arguments
				.Select(a => Expression.Lambda<Func<object>>(Expression.Convert(a, typeof(object))).Compile()())
				.ToArray() ?? new object[0];
			var interfaces = typeof(INotifyPropertyChanged).IsAssignableFrom(typeof(T)) ? Type.EmptyTypes : new[] { typeof(INotifyPropertyChanged) };
			return (T)generator.CreateClassProxy(typeof(T), interfaces, ProxyGenerationOptions.Default, args, new Notifier());
		}

		class Notifier : IInterceptor
		{
			PropertyChangedEventHandler handlers;

			public void Intercept(IInvocation invocation)
			{
				var method = invocation.Method;
				if (method.DeclaringType == typeof(INotifyPropertyChanged))
				{
					var handler = (PropertyChangedEventHandler)invocation.Arguments[0];
					if (method.Name == "add_PropertyChanged") handlers += handler; else handlers -= handler;
					return;
				}
				var property = method.IsSpecialName && method.Name.StartsWith("set_")
					? invocation.TargetType.GetProperty(method.Name.Substring(4), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					: null;
				if (property == null || property.GetMethod == null)
				{
					invocation.Proceed();
					return;
				}
				var oldValue = property.GetValue(invocation.Proxy);
				invocation.Proceed();
				if (Equals(oldValue, invocation.Arguments[0]))
					return;
				handlers?.Invoke(invocation.Proxy, new PropertyChangedEventArgs(property.Name));
				var changedMethod = property.GetCustomAttribute<BindablePropertyAttribute>()?.OnPropertyChangedMethodName;
				if (changedMethod == null)
					return;
				var callback = invocation.TargetType.GetMethod(changedMethod, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				callback?.Invoke(invocation.Proxy, callback.GetParameters().Length == 1 ? new[] { oldValue } : new object[0]);
			}
		}
	}
}

namespace DevExpress.Mvvm
{
	/// <summary>
	/// The panes import this namespace; they call nothing of it.
	/// </summary>
	internal static class NamespaceAnchor
	{
	}
}
