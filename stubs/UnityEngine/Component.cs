// Stand-in for Unity's UnityEngine.Component and Behaviour (engine not available here).

namespace UnityEngine
{
	/// <summary>
	/// A part of a GameObject; its lookups go to the GameObject.
	/// </summary>
	public class Component : Object
	{
		internal GameObject _GameObject;

		public GameObject gameObject { get { return _GameObject; } }

		public Transform transform { get { return _GameObject is null ? null : _GameObject._Transform; } }

		public T GetComponent<T>()
		{
			return _GameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return _GameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return _GameObject.GetComponentsInChildren<T>();
		}
	}

	/// <summary>
	/// A component that can be switched on and off. For a MonoBehaviour on an active object,
	/// switching sends OnEnable / OnDisable; Update and the like run only while enabled.
	/// </summary>
	public class Behaviour : Component
	{
		internal bool _Enabled = true;

		public bool enabled
		{
			get
			{
				return _Enabled;
			}
			set
			{
				if (_Enabled == value)
				{
					return;
				}
				_Enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb is not null)
				{
					EngineHost.UpdateState(mb);
				}
			}
		}
	}
}
