// Stand-in helper for the scenes and prefabs that are not here: no Unity counterpart.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Blank placeholders for what a scene or prefab would have set (DESIGN "Scenes, prefabs and
	/// art"). Just before a game or NGUI behaviour's Awake, each of its serialized fields (public or
	/// [SerializeField]) of a Component or GameObject type that is still null gets a new child
	/// object named after the field, carrying that component. Placeholders fill their own fields one
	/// more level, then stop. Placeholder objects gain a component when one is asked for
	/// (GetComponent) and a child when one is looked up (Transform.Find).
	/// </summary>
	internal static class Placeholders
	{
		/// <summary>Level given to components added now: 0 normally, 1+ while filling placeholders.</summary>
		internal static int _Depth;

		private const int MaxFillLevel = 1;

		private static readonly Dictionary<Type, List<FieldInfo>> _Fields = new Dictionary<Type, List<FieldInfo>>();

		private static readonly Dictionary<string, GameObject> _Prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);

		/// <summary>Serialized by Unity's rule: public or [SerializeField], not static, readonly or [NonSerialized].</summary>
		internal static bool IsSerialized(FieldInfo f)
		{
			return !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false)
				&& (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
		}

		private static List<FieldInfo> ObjectFields(Type type)
		{
			List<FieldInfo> list;
			if (_Fields.TryGetValue(type, out list))
			{
				return list;
			}
			list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					Type ft = f.FieldType;
					if (IsSerialized(f) && (ft == typeof(GameObject) || ft == typeof(Transform) || GameObject.CanAdd(ft)))
					{
						list.Add(f);
					}
				}
			}
			_Fields[type] = list;
			return list;
		}

		/// <summary>Fills the behaviour's null object fields with placeholders (once, before Awake).</summary>
		internal static void Fill(MonoBehaviour mb)
		{
			if (mb._PlaceholdersFilled)
			{
				return;
			}
			mb._PlaceholdersFilled = true;
			Type type = mb.GetType();
			if (!EngineHost.FillPlaceholders || mb._PlaceholderLevel > MaxFillLevel || type.Namespace == "UnityEngine")
			{
				return;
			}
			int saved = _Depth;
			_Depth = mb._PlaceholderLevel + 1;
			try
			{
				foreach (FieldInfo f in ObjectFields(type))
				{
					Object current = f.GetValue(mb) as Object;
					if (current != null || mb._IsDestroyed)
					{
						continue;
					}
					GameObject child = new GameObject(f.Name);
					child._IsPlaceholder = true;
					child._Transform.SetParent(mb.transform, false);
					object value;
					if (f.FieldType == typeof(GameObject))
					{
						value = child;
					}
					else if (f.FieldType == typeof(Transform))
					{
						value = child._Transform;
					}
					else
					{
						value = child.AddComponent(f.FieldType);
					}
					f.SetValue(mb, value);
				}
			}
			finally
			{
				_Depth = saved;
			}
		}

		/// <summary>A missing child looked up on a placeholder: made blank (null elsewhere).</summary>
		internal static Transform MakeChild(Transform parent, string name)
		{
			GameObject owner = parent._GameObject;
			if (!owner._IsPlaceholder || owner._IsDestroyed || !EngineHost.FillPlaceholders)
			{
				return null;
			}
			GameObject child = new GameObject(name);
			child._IsPlaceholder = true;
			child._Transform.SetParent(parent, false);
			return child._Transform;
		}

		/// <summary>The blank prefab for a Resources path with no asset (one per path).</summary>
		internal static GameObject Prefab(string path)
		{
			GameObject prefab;
			if (_Prefabs.TryGetValue(path, out prefab) && prefab != null)
			{
				return prefab;
			}
			int slash = path.LastIndexOf('/');
			prefab = EngineHost.CreatePrefab(slash < 0 ? path : path.Substring(slash + 1));
			prefab._IsPlaceholder = true;
			_Prefabs[path] = prefab;
			return prefab;
		}

		internal static void Reset()
		{
			_Prefabs.Clear();
			_Depth = 0;
		}
	}
}
