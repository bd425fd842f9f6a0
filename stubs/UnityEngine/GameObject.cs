// Stand-in for Unity's UnityEngine.GameObject (engine not available here).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// An object of the scene: a transform, a list of components, a tag, a layer and an active
	/// flag. New objects are active roots of the current scene. A blank placeholder (see
	/// EngineHost.FillPlaceholders) gains a component the first time one is asked for.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal readonly Transform _Transform;
		internal readonly List<Component> _Components = new List<Component>();
		internal bool _ActiveSelf = true;
		/// <summary>A prefab: kept out of the scene, so never active in the hierarchy.</summary>
		internal bool _IsAsset;
		/// <summary>A blank placeholder: gains components and children when they are asked for.</summary>
		internal bool _IsPlaceholder;
		internal bool _DontDestroy;
		internal bool _Dying;
		private string _Tag = "Untagged";
		private int _Layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false)
		{
		}

		/// <summary>An asset is made out of the scene (no root of it, never active in the hierarchy).</summary>
		internal GameObject(string name, bool asset)
		{
			_ObjectName = name;
			_IsAsset = asset;
			_Transform = new Transform();
			_Transform._GameObject = this;
			_Components.Add(_Transform);
			if (!asset)
			{
				EngineHost._Roots.Add(this);
			}
		}

		public Transform transform { get { return _Transform; } }

		public GameObject gameObject { get { return this; } }

		public string tag { get { return _Tag; } set { _Tag = value; } }

		public int layer { get { return _Layer; } set { _Layer = value; } }

		public bool CompareTag(string tag)
		{
			return _Tag == tag;
		}

		public bool activeSelf { get { return _ActiveSelf; } }

		/// <summary>Active itself and every parent up to a root of the scene.</summary>
		public bool activeInHierarchy
		{
			get
			{
				if (_IsDestroyed)
				{
					return false;
				}
				GameObject g = this;
				while (true)
				{
					if (!g._ActiveSelf)
					{
						return false;
					}
					Transform p = g._Transform._Parent;
					if (p is null)
					{
						return !g._IsAsset;
					}
					g = p._GameObject;
				}
			}
		}

		/// <summary>Sends Awake (first time) / OnEnable or OnDisable to the behaviours below.</summary>
		public void SetActive(bool value)
		{
			if (_ActiveSelf == value || _IsDestroyed)
			{
				return;
			}
			_ActiveSelf = value;
			EngineHost.Refresh(this);
		}

		// ---- components ----

		internal static bool CanAdd(Type type)
		{
			return type != null && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.ContainsGenericParameters
				&& type != typeof(Transform) && type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour);
		}

		/// <summary>The first component of the type, without adding one.</summary>
		internal Component Own(Type type)
		{
			foreach (Component c in _Components)
			{
				if (type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		/// <summary>On a placeholder, a missing component is added when asked for.</summary>
		private Component AddIfPlaceholder(Type type)
		{
			if (_IsPlaceholder && !_IsDestroyed && EngineHost.FillPlaceholders && CanAdd(type))
			{
				return AddComponent(type);
			}
			return null;
		}

		public T GetComponent<T>()
		{
			Component c = GetComponent(typeof(T));
			return c is T t ? t : default(T);
		}

		public Component GetComponent(Type type)
		{
			return Own(type) ?? AddIfPlaceholder(type);
		}

		/// <summary>Depth first from this object, on active objects only.</summary>
		public T GetComponentInChildren<T>()
		{
			List<Component> found = new List<Component>();
			Collect(_Transform, typeof(T), true, found);
			Component c = found.Count > 0 ? found[0] : AddIfPlaceholder(typeof(T));
			return c is T t ? t : default(T);
		}

		/// <summary>Depth first from this object, on active objects only.</summary>
		public T[] GetComponentsInChildren<T>()
		{
			List<Component> found = new List<Component>();
			Collect(_Transform, typeof(T), false, found);
			T[] result = new T[found.Count];
			for (int i = 0; i < result.Length; i++)
			{
				result[i] = (T)(object)found[i];
			}
			return result;
		}

		private static bool Collect(Transform t, Type type, bool firstOnly, List<Component> found)
		{
			GameObject go = t._GameObject;
			if (!go.activeInHierarchy)
			{
				return false;
			}
			foreach (Component c in go._Components)
			{
				if (type.IsInstanceOfType(c))
				{
					found.Add(c);
					if (firstOnly)
					{
						return true;
					}
				}
			}
			foreach (Transform child in t._Children)
			{
				if (Collect(child, type, firstOnly, found))
				{
					return true;
				}
			}
			return false;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>
		/// Adds the component (and those its RequireComponent names). On an active object its
		/// Awake and OnEnable have run when this returns.
		/// </summary>
		public Component AddComponent(Type componentType)
		{
			if (_IsDestroyed || !CanAdd(componentType))
			{
				Debug.LogError("AddComponent: cannot add " + componentType + " to '" + name + "'");
				return null;
			}
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (Own(rc.m_Type0) == null && CanAdd(rc.m_Type0))
				{
					AddComponent(rc.m_Type0);
				}
			}
			Component c;
			try
			{
				c = (Component)Activator.CreateInstance(componentType, true);
			}
			catch (Exception e) when (!EngineHost.ThrowOnException)
			{
				Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
				return null;
			}
			c._GameObject = this;
			_Components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb is not null)
			{
				mb._PlaceholderLevel = Placeholders._Depth;
				EngineHost.Register(mb);
				EngineHost.UpdateState(mb);
			}
			return c;
		}

		// ---- messages ----

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		/// <summary>Calls the method of that name (private too) on every behaviour of this object.</summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in _Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb is null || mb._IsDestroyed)
				{
					continue;
				}
				MethodInfo m = Messages.FindForMessage(mb.GetType(), methodName, value);
				if (m != null)
				{
					received = true;
					EngineHost.Call(mb, m, m.GetParameters().Length == 0 ? null : new object[] { value });
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		// ---- scene queries ----

		/// <summary>An active object by name, or by a path 'a/b' ('/a/b' from a root), in the whole scene.</summary>
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}
			bool fromRoot = name[0] == '/';
			string[] path = name.Trim('/').Split('/');
			foreach (GameObject root in EngineHost._Roots.ToArray())
			{
				GameObject found = FindIn(root._Transform, path, fromRoot);
				if (found is not null)
				{
					return found;
				}
			}
			return null;
		}

		private static GameObject FindIn(Transform t, string[] path, bool rootOnly)
		{
			if (!t._GameObject._ActiveSelf || t._GameObject._IsDestroyed)
			{
				return null;
			}
			if (t._GameObject._ObjectName == path[0])
			{
				Transform cur = t;
				for (int i = 1; i < path.Length && cur is not null; i++)
				{
					cur = ActiveChild(cur, path[i]);
				}
				if (cur is not null)
				{
					return cur._GameObject;
				}
			}
			if (rootOnly)
			{
				return null;
			}
			foreach (Transform child in t._Children)
			{
				GameObject found = FindIn(child, path, false);
				if (found is not null)
				{
					return found;
				}
			}
			return null;
		}

		private static Transform ActiveChild(Transform t, string name)
		{
			foreach (Transform child in t._Children)
			{
				if (child._GameObject._ActiveSelf && child._GameObject._ObjectName == name)
				{
					return child;
				}
			}
			return null;
		}

		/// <summary>Every active object of the scene with the tag.</summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject root in EngineHost._Roots.ToArray())
			{
				CollectTagged(root._Transform, tag, found);
			}
			return found.ToArray();
		}

		private static void CollectTagged(Transform t, string tag, List<GameObject> found)
		{
			if (!t._GameObject._ActiveSelf)
			{
				return;
			}
			if (t._GameObject._Tag == tag)
			{
				found.Add(t._GameObject);
			}
			foreach (Transform child in t._Children)
			{
				CollectTagged(child, tag, found);
			}
		}
	}
}
