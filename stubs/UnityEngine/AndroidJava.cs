/*
 * Stand-in for the Unity engine's Android Java bridge (AndroidJavaObject, AndroidJavaClass). There is
 * no Java here: a class name is looked up as a .NET class of the same full name in this assembly
 * (the Java stand-ins), built with the arguments given, and Call runs its method of that name.
 */
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		protected readonly Type m_class;
		private readonly object m_object;

		public AndroidJavaObject(string className, params object[] args)
		{
			m_class = FindClass(className);
			m_object = Activator.CreateInstance(m_class, Unwrap(args));
		}

		internal AndroidJavaObject(Type javaClass, object javaObject)
		{
			m_class = javaClass;
			m_object = javaObject;
		}

		public void Call(string methodName, params object[] args)
		{
			Invoke(methodName, args);
		}

		public T Call<T>(string methodName, params object[] args)
		{
			return Wrap<T>(Invoke(methodName, args));
		}

		protected static T Wrap<T>(object value)
		{
			if (typeof(T) == typeof(AndroidJavaObject))
			{
				return value == null ? default(T) : (T)(object)new AndroidJavaObject(value.GetType(), value);
			}
			return (T)value;
		}

		protected static Type FindClass(string className)
		{
			var javaClass = typeof(AndroidJavaObject).Assembly.GetType(className);
			if (javaClass == null)
			{
				// Unity throws AndroidJavaException for this, but this stub throws
				// TypeLoadException.
				throw new TypeLoadException("java.lang.ClassNotFoundException: " + className);
			}
			return javaClass;
		}

		private object Invoke(string methodName, object[] args)
		{
			// Matches by name and argument count only and takes the first match, whereas Unity
			// picks the Java method whose signature fits the argument types. Static methods match
			// here too, which Unity reaches only through CallStatic.
			var method = m_class.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
				.FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
			if (method == null)
			{
				throw new MissingMethodException("java.lang.NoSuchMethodError: " + m_class.FullName + "." + methodName);
			}
			try
			{
				return method.Invoke(method.IsStatic ? null : m_object, Unwrap(args));
			}
			catch (TargetInvocationException ex)
			{
				throw ex.InnerException;
			}
		}

		private static object[] Unwrap(object[] args)
		{
			return args.Select(a => a is AndroidJavaObject ? ((AndroidJavaObject)a).m_object : a).ToArray();
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
			: base(FindClass(className), null)
		{
		}

		public T GetStatic<T>(string fieldName)
		{
			var member = m_class.GetMember(fieldName, BindingFlags.Public | BindingFlags.Static).FirstOrDefault();
			var field = member as FieldInfo;
			var property = member as PropertyInfo;
			if (field == null && property == null)
			{
				throw new MissingFieldException("java.lang.NoSuchFieldError: " + m_class.FullName + "." + fieldName);
			}
			return Wrap<T>(field != null ? field.GetValue(null) : property.GetValue(null));
		}
	}
}
