// Stand-in for Unity's JNI bridge: UnityEngine.AndroidJavaObject, AndroidJavaClass, AndroidJNIHelper (engine not available here).
using System;

namespace UnityEngine
{
	/// <summary>
	/// A Java object on Android. There is no Java here: calls do nothing and return defaults,
	/// except that a call returning a Java object gives a new dummy one, so chains never throw.
	/// </summary>
	public class AndroidJavaObject : IDisposable
	{
		protected readonly string _ClassName;

		public AndroidJavaObject(string className, params object[] args)
		{
			_ClassName = className;
		}

		public void Call(string methodName, params object[] args)
		{
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			return Default<ReturnType>();
		}

		public void CallStatic(string methodName, params object[] args)
		{
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			return Default<ReturnType>();
		}

		public void Dispose()
		{
		}

		private ReturnType Default<ReturnType>()
		{
			if (typeof(ReturnType) == typeof(AndroidJavaClass))
			{
				return (ReturnType)(object)new AndroidJavaClass(_ClassName);
			}
			if (typeof(ReturnType) == typeof(AndroidJavaObject))
			{
				return (ReturnType)(object)new AndroidJavaObject(_ClassName);
			}
			return default(ReturnType);
		}
	}

	/// <summary>
	/// A Java class on Android, for static calls; a dummy here.
	/// </summary>
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}

	/// <summary>
	/// JNI helper settings; kept, unused.
	/// </summary>
	public static class AndroidJNIHelper
	{
		public static bool debug { get; set; }
	}
}
