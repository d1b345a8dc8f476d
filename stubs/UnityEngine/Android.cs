// Stand-in for Unity's AndroidJavaClass/AndroidJavaObject: a Java class is a C# stand-in marked [StandIn.JavaClass];
// static and instance methods are called by name, Java objects are the stand-in's C# objects.
using System;
using System.Reflection;
using StandIn;

namespace UnityEngine
{
	public class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message) { }
	}

	public class AndroidJavaObject : IDisposable
	{
		readonly Type m_Class;
		internal readonly object m_Object;

		internal AndroidJavaObject(Type javaClass, object obj)
		{
			m_Class = javaClass;
			m_Object = obj;
		}

		public T Call<T>(string methodName, params object[] args)
		{
			return Result<T>(Invoke(m_Object.GetType(), m_Object, methodName, args));
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			return Result<T>(Invoke(m_Class, null, methodName, args));
		}

		public void CallStatic(string methodName, params object[] args)
		{
			Invoke(m_Class, null, methodName, args);
		}

		public T GetStatic<T>(string fieldName)
		{
			BindingFlags flags = BindingFlags.Public | BindingFlags.Static;
			FieldInfo field = m_Class.GetField(fieldName, flags);
			if (field != null) {
				return Result<T>(field.GetValue(null));
			}
			PropertyInfo property = m_Class.GetProperty(fieldName, flags);
			if (property == null) {
				throw new AndroidJavaException("java.lang.NoSuchFieldError: " + fieldName);
			}
			return Result<T>(property.GetValue(null));
		}

		public void Dispose()
		{
		}

		static T Result<T>(object value)
		{
			if (value == null) {
				return default(T);
			}
			if (typeof(T) == typeof(AndroidJavaObject)) {
				return (T)(object)new AndroidJavaObject(value.GetType(), value);
			}
			if (value is T) {
				return (T)value;
			}
			return (T)Convert.ChangeType(value, typeof(T));
		}

		static object Invoke(Type type, object target, string methodName, object[] args)
		{
			object[] values = new object[args.Length];
			for (int i = 0; i < args.Length; i++) {
				AndroidJavaObject wrapped = args[i] as AndroidJavaObject;
				values[i] = wrapped == null ? args[i] : wrapped.m_Object;
			}
			BindingFlags flags = BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance);
			foreach (MethodInfo method in type.GetMethods(flags)) {
				ParameterInfo[] parameters = method.GetParameters();
				if (method.Name != methodName || parameters.Length != values.Length) {
					continue;
				}
				object[] converted = new object[values.Length];
				for (int i = 0; i < values.Length; i++) {
					Type p = parameters[i].ParameterType;
					converted[i] = values[i] == null || p.IsInstanceOfType(values[i]) ? values[i] : Convert.ChangeType(values[i], p);
				}
				try {
					return method.Invoke(target, converted);
				}
				catch (TargetInvocationException e) {
					throw e.InnerException;
				}
			}
			throw new AndroidJavaException("java.lang.NoSuchMethodError: " + type.Name + "." + methodName);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(Player.JavaClass(className), null)
		{
		}
	}
}
