// Stand-in for UnityEngine's AndroidJavaClass and AndroidJavaObject (the JVM bridge): each use is recorded and printed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		public static readonly List<string> calls = new List<string>();
		internal readonly string javaName;

		static AndroidJavaObject()
		{
			Engine.resetting += calls.Clear;
		}

		internal AndroidJavaObject(string javaName, bool record)
		{
			this.javaName = javaName;
		}

		public AndroidJavaObject(string className, params object[] args)
		{
			javaName = className;
			Record("new " + className + "(" + Join(args) + ")");
		}

		/// <summary>
		/// Unity reads the Java field; this stub only logs the read and returns default(T), or for
		/// AndroidJavaObject an object that carries just the dotted name.
		/// </summary>
		public T GetStatic<T>(string fieldName)
		{
			Record("GetStatic " + javaName + "." + fieldName);
			if (typeof(T) == typeof(AndroidJavaObject))
			{
				return (T)(object)new AndroidJavaObject(javaName + "." + fieldName, false);
			}
			return default(T);
		}

		public void Call(string methodName, params object[] args)
		{
			Record("Call " + javaName + "." + methodName + "(" + Join(args) + ")");
		}

		public void Dispose()
		{
		}

		static string Join(object[] args)
		{
			return string.Join(", ", Array.ConvertAll(args, delegate(object a)
			{
				AndroidJavaObject o = a as AndroidJavaObject;
				return o != null ? o.javaName : Convert.ToString(a);
			}));
		}

		internal static void Record(string line)
		{
			calls.Add(line);
			Console.WriteLine("AndroidJava: " + line);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, false)
		{
			Record("class " + className);
		}
	}
}
