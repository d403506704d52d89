// Stands in for the Unity engine.
using System;

namespace UnityEngine
{
	/// <summary>
	/// The device's Java side: the activity's getStartUpURL answers the host's first argument, isAmazonDevice
	/// false; any other call prints what was asked.
	/// </summary>
	public class AndroidJavaObject
	{
		protected readonly string m_className;

		public AndroidJavaObject(string className, params object[] args) { m_className = className; }

		public void CallStatic(string methodName, params object[] args) { Answer(methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { return (T)Answer(methodName, args, typeof(T)); }

		private object Answer(string name, object[] args, Type result = null)
		{
			if (name == "getStartUpURL") return Engine.StartUpURL ?? "";
			if (name == "isAmazonDevice") return false;
			Console.WriteLine("[Android] " + m_className + "." + name + "(" + string.Join(", ", args ?? new object[0]) + ")");
			if (result == null || result == typeof(void)) return null;
			if (result == typeof(string)) return "";
			return result.IsValueType ? Activator.CreateInstance(result) : null;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
