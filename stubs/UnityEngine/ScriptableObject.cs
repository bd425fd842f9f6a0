// Stand-in for Unity's UnityEngine.ScriptableObject (engine not available here).
using System;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// A data object outside the scene. CreateInstance sends its Awake and OnEnable, if it has them.
	/// </summary>
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			if (type == null || type.IsAbstract || !typeof(ScriptableObject).IsAssignableFrom(type))
			{
				Debug.LogError("ScriptableObject.CreateInstance: cannot make " + type);
				return null;
			}
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			foreach (string message in new string[] { "Awake", "OnEnable" })
			{
				MethodInfo m = Find(type, message);
				if (m != null)
				{
					EngineHost.Call(so, m, null);
				}
			}
			return so;
		}

		private static MethodInfo Find(Type type, string name)
		{
			for (Type t = type; t != null && t != typeof(ScriptableObject); t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
					null, Type.EmptyTypes, null);
				if (m != null)
				{
					return m;
				}
			}
			return null;
		}
	}
}
