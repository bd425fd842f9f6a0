// Stand-in helper for Unity's Object.Instantiate: no Unity counterpart of its own.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Copies a GameObject tree as Instantiate does: names, tags, layers, active flags, local
	/// transforms, and the components with their field values. A game script's fields are copied
	/// by Unity's serialization rule (public or [SerializeField], of a type Unity serializes); the
	/// stand-ins' own (engine side) fields are all copied. Arrays and lists are new copies.
	/// References to objects inside the copied tree point to the copies.
	/// </summary>
	internal static class Cloner
	{
		private static readonly Dictionary<Type, List<FieldInfo>> _Fields = new Dictionary<Type, List<FieldInfo>>();

		internal static Object Instantiate(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			if (original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			Component comp = original as Component;
			GameObject src = comp is not null ? comp._GameObject : original as GameObject;
			if (src is null)
			{
				return original.CloneShallow();
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CloneTree(src, map, pairs);
			root._ObjectName = src._ObjectName + "(Clone)";
			Transform rt = root._Transform;
			rt.localPosition = placed ? position : src._Transform.position;
			rt.localRotation = placed ? rotation : src._Transform.rotation;
			rt.localScale = src._Transform.localScale;
			foreach (KeyValuePair<Component, Component> p in pairs)
			{
				foreach (FieldInfo f in FieldsToCopy(p.Key.GetType()))
				{
					f.SetValue(p.Value, CopyValue(f.GetValue(p.Key), map, 0));
				}
			}
			root._IsAsset = false;
			EngineHost._Roots.Add(root);
			EngineHost.Refresh(root);
			Object copy;
			return comp is not null ? (map.TryGetValue(comp, out copy) ? copy : null) : root;
		}

		/// <summary>Copies the objects and components (fields not yet), out of the scene.</summary>
		private static GameObject CloneTree(GameObject s, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject g = new GameObject(s._ObjectName, true);
			g.tag = s.tag;
			g.layer = s.layer;
			g._ActiveSelf = s._ActiveSelf;
			g._IsPlaceholder = s._IsPlaceholder;
			map[s] = g;
			map[s._Transform] = g._Transform;
			foreach (Component c in s._Components)
			{
				if (c is Transform)
				{
					continue;
				}
				Component n;
				try
				{
					n = (Component)Activator.CreateInstance(c.GetType(), true);
				}
				catch (Exception e) when (!EngineHost.ThrowOnException)
				{
					Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
					continue;
				}
				n._GameObject = g;
				g._Components.Add(n);
				Behaviour b = c as Behaviour;
				if (b is not null)
				{
					((Behaviour)n)._Enabled = b._Enabled;
				}
				MonoBehaviour nm = n as MonoBehaviour;
				if (nm is not null)
				{
					MonoBehaviour om = (MonoBehaviour)c;
					nm._PlaceholderLevel = om._PlaceholderLevel;
					nm._PlaceholdersFilled = om._PlaceholdersFilled;
					EngineHost.Register(nm);
				}
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (Transform child in s._Transform._Children)
			{
				GameObject gc = CloneTree(child._GameObject, map, pairs);
				gc._IsAsset = false;
				g._Transform.AttachRaw(gc._Transform);
				gc._Transform.localPosition = child.localPosition;
				gc._Transform.localRotation = child.localRotation;
				gc._Transform.localScale = child.localScale;
			}
			return g;
		}

		private static List<FieldInfo> FieldsToCopy(Type type)
		{
			List<FieldInfo> list;
			if (_Fields.TryGetValue(type, out list))
			{
				return list;
			}
			list = new List<FieldInfo>();
			Assembly engine = typeof(Object).Assembly;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					bool copy = t.Assembly == engine
						? !f.IsDefined(typeof(NonSerializedAttribute), false)
						: Placeholders.IsSerialized(f) && Serializable(f.FieldType);
					if (copy)
					{
						list.Add(f);
					}
				}
			}
			_Fields[type] = list;
			return list;
		}

		private static bool Serializable(Type ft)
		{
			if (ft.IsArray)
			{
				return ft.GetArrayRank() == 1 && SerializableElement(ft.GetElementType());
			}
			if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
			{
				return SerializableElement(ft.GetGenericArguments()[0]);
			}
			return SerializableElement(ft);
		}

		private static bool SerializableElement(Type e)
		{
			if (e.IsPrimitive || e.IsEnum || e == typeof(string) || typeof(Object).IsAssignableFrom(e))
			{
				return true;
			}
			if (e.IsArray || e.IsGenericType || e.IsAbstract || e.IsInterface)
			{
				return false;
			}
			bool marked = e.IsDefined(typeof(SerializableAttribute), false);
			if (e.IsValueType)
			{
				// A core-library struct marked [Serializable], such as DateTime or decimal, passes
				// this test, so its field is copied. Unity does not serialize those types, so its
				// clone does not copy such a field.
				return e.Namespace == "UnityEngine" || marked;
			}
			return marked && e.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(e);
		}

		/// <summary>
		/// Objects are mapped to their copies; arrays, lists and [Serializable] class instances are
		/// copied member by member (a few levels deep), as Unity's serialization does.
		/// </summary>
		private static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null || depth > 6)
			{
				return null;
			}
			Object o = v as Object;
			if (o is not null)
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Array a = v as Array;
			if (a is not null)
			{
				Array copy = (Array)a.Clone();
				if (a.Rank == 1 && !a.GetType().GetElementType().IsValueType)
				{
					for (int i = 0; i < copy.Length; i++)
					{
						copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
					}
				}
				return copy;
			}
			Type type = v.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)v;
				IList copy = (IList)Activator.CreateInstance(type, list.Count);
				foreach (object e in list)
				{
					copy.Add(CopyValue(e, map, depth + 1));
				}
				return copy;
			}
			if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly
				&& !typeof(Delegate).IsAssignableFrom(type))
			{
				// Every field of a nested [Serializable] class is copied here, private and
				// [NonSerialized] fields included, while Unity's Instantiate carries over only the
				// fields its serialization rule allows.
				object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					{
						f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
					}
				}
				return copy;
			}
			return v;
		}
	}
}
