// Stand-in helper for Unity's message dispatch by method name: no Unity counterpart.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// The message methods a MonoBehaviour type declares (private or public, in the type or its
	/// bases below MonoBehaviour), found once per type, as Unity finds them.
	/// </summary>
	internal sealed class Messages
	{
		private static readonly Dictionary<Type, Messages> _ByType = new Dictionary<Type, Messages>();
		private static readonly Dictionary<string, MethodInfo[]> _ByName = new Dictionary<string, MethodInfo[]>();

		internal MethodInfo Awake;
		internal MethodInfo OnEnable;
		internal MethodInfo Start;
		internal MethodInfo Update;
		internal MethodInfo LateUpdate;
		internal MethodInfo OnGUI;
		internal MethodInfo OnDisable;
		internal MethodInfo OnDestroy;
		internal MethodInfo OnLevelWasLoaded;
		internal MethodInfo OnApplicationPause;
		internal MethodInfo OnApplicationFocus;

		internal static Messages For(Type type)
		{
			Messages m;
			lock (_ByType)
			{
				if (!_ByType.TryGetValue(type, out m))
				{
					m = new Messages();
					m.Awake = Find(type, "Awake", Type.EmptyTypes);
					m.OnEnable = Find(type, "OnEnable", Type.EmptyTypes);
					m.Start = Find(type, "Start", Type.EmptyTypes);
					m.Update = Find(type, "Update", Type.EmptyTypes);
					m.LateUpdate = Find(type, "LateUpdate", Type.EmptyTypes);
					m.OnGUI = Find(type, "OnGUI", Type.EmptyTypes);
					m.OnDisable = Find(type, "OnDisable", Type.EmptyTypes);
					m.OnDestroy = Find(type, "OnDestroy", Type.EmptyTypes);
					m.OnLevelWasLoaded = Find(type, "OnLevelWasLoaded", new Type[] { typeof(int) });
					m.OnApplicationPause = Find(type, "OnApplicationPause", new Type[] { typeof(bool) });
					m.OnApplicationFocus = Find(type, "OnApplicationFocus", new Type[] { typeof(bool) });
					_ByType[type] = m;
				}
			}
			return m;
		}

		/// <summary>The most derived instance method with that name and those parameters.</summary>
		internal static MethodInfo Find(Type type, string name, Type[] parameters)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
					null, parameters, null);
				if (m != null && !m.IsAbstract && !m.ContainsGenericParameters)
				{
					return m;
				}
			}
			return null;
		}

		/// <summary>
		/// The method for SendMessage / StartCoroutine(string): one taking the value if it fits,
		/// else one taking nothing (the value is then dropped, as in Unity); with no value, one
		/// taking nothing first.
		/// </summary>
		internal static MethodInfo FindForMessage(Type type, string name, object value)
		{
			MethodInfo[] candidates;
			string key = type.AssemblyQualifiedName + "|" + name;
			lock (_ByName)
			{
				if (!_ByName.TryGetValue(key, out candidates))
				{
					List<MethodInfo> list = new List<MethodInfo>();
					for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
					{
						foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
						{
							if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsAbstract && !m.ContainsGenericParameters)
							{
								list.Add(m);
							}
						}
					}
					candidates = list.ToArray();
					_ByName[key] = candidates;
				}
			}
			MethodInfo none = null;
			MethodInfo one = null;
			foreach (MethodInfo m in candidates)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0)
				{
					none = none ?? m;
				}
				else if (one == null && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
				{
					one = m;
				}
			}
			return value == null ? (none ?? one) : (one ?? none);
		}
	}
}
