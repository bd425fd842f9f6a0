// Stand-in for Unity's UnityEngine.Object and MissingReferenceException (engine not available here).
using System;

namespace UnityEngine
{
	/// <summary>
	/// Base of every engine object: a name, an instance id, and Unity's "fake null": once destroyed
	/// (at the end of the frame of Destroy) an object compares equal to null and is false as a bool.
	/// </summary>
	public class Object
	{
		private static int _NextInstanceId;

		internal int _InstanceId;
		internal bool _IsDestroyed;
		internal string _ObjectName = "";

		public Object()
		{
			_InstanceId = System.Threading.Interlocked.Increment(ref _NextInstanceId);
		}

		/// <summary>A component's name is its GameObject's name.</summary>
		public string name
		{
			get
			{
				Component c = this as Component;
				if (c is not null && c._GameObject is not null)
				{
					return c._GameObject._ObjectName;
				}
				return _ObjectName;
			}
			set
			{
				Component c = this as Component;
				if (c is not null && c._GameObject is not null)
				{
					c._GameObject._ObjectName = value;
				}
				else
				{
					_ObjectName = value;
				}
			}
		}

		public int GetInstanceID()
		{
			return _InstanceId;
		}

		private static bool IsNull(Object o)
		{
			return o is null || o._IsDestroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xn = IsNull(x);
			bool yn = IsNull(y);
			if (xn || yn)
			{
				return xn && yn;
			}
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object exists)
		{
			return !IsNull(exists);
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (o is null && other != null)
			{
				return false;
			}
			return this == o;
		}

		public override int GetHashCode()
		{
			return _InstanceId;
		}

		public override string ToString()
		{
			return _IsDestroyed ? "null" : name + " (" + GetType().FullName + ")";
		}

		/// <summary>A shallow copy with a new id (Instantiate of a plain asset).</summary>
		internal Object CloneShallow()
		{
			Object copy = (Object)MemberwiseClone();
			copy._InstanceId = System.Threading.Interlocked.Increment(ref _NextInstanceId);
			copy._ObjectName = _ObjectName + "(Clone)";
			return copy;
		}

		/// <summary>Destroys the object at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			EngineHost.ScheduleDestroy(obj, 0f);
		}

		/// <summary>Destroys the object at the end of the first frame t seconds from now.</summary>
		public static void Destroy(Object obj, float t)
		{
			EngineHost.ScheduleDestroy(obj, t);
		}

		/// <summary>Keeps the object's whole hierarchy across scene loads.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			Component c = target as Component;
			if (c is not null)
			{
				go = c._GameObject;
			}
			if (go is not null)
			{
				go.transform.root.gameObject._DontDestroy = true;
			}
		}

		public static Object Instantiate(Object original)
		{
			return Cloner.Instantiate(original, false, default(Vector3), default(Quaternion));
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Instantiate(original, true, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Instantiate(original, false, default(Vector3), default(Quaternion));
		}

		/// <summary>The first component of the type on an active object of the scene, or null.</summary>
		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)EngineHost.FindActive(typeof(T));
		}
	}

	/// <summary>
	/// Thrown when a destroyed object is used.
	/// </summary>
	public class MissingReferenceException : Exception
	{
		public MissingReferenceException(string message) : base(message)
		{
		}
	}
}
