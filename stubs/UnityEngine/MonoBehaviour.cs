// Stand-in for Unity's UnityEngine.MonoBehaviour (engine not available here).
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Base of the game's scripts. EngineHost sends the messages it finds by name (Awake, OnEnable,
	/// Start, Update, LateUpdate, OnDisable, OnDestroy, OnLevelWasLoaded, OnApplicationPause,
	/// OnApplicationFocus; private or public) and runs its coroutines and Invokes.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal Messages _Msgs;
		internal bool _Awoken;
		internal bool _Started;
		internal bool _EnabledSent;
		internal bool _PlaceholdersFilled;
		internal bool _HasCoroutines;
		internal bool _DestroySent;
		/// <summary>How deep among placeholders this was added (see Placeholders).</summary>
		internal int _PlaceholderLevel;

		/// <summary>Runs the routine to its first yield now; it goes on in later frames.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
			{
				Debug.LogError("StartCoroutine: routine is null");
				return null;
			}
			if (_IsDestroyed || _GameObject is null || !_GameObject.activeInHierarchy)
			{
				Debug.LogWarning("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			return EngineHost.StartCoroutine(this, routine);
		}

		/// <summary>Starts the method of that name (private too) that returns an IEnumerator.</summary>
		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = Messages.Find(GetType(), methodName, Type.EmptyTypes);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			if (_IsDestroyed || _GameObject is null || !_GameObject.activeInHierarchy)
			{
				Debug.LogWarning("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			IEnumerator routine = (IEnumerator)m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
			return EngineHost.StartCoroutine(this, routine);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			EngineHost.StopCoroutines(this, c => ReferenceEquals(c._Routine, routine));
		}

		public void StopAllCoroutines()
		{
			EngineHost.StopCoroutines(this, null);
		}

		/// <summary>Calls the method of that name (private too) after time seconds, if this still lives.</summary>
		public void Invoke(string methodName, float time)
		{
			EngineHost.AddInvoke(this, methodName, time);
		}

		public void CancelInvoke()
		{
			EngineHost.CancelInvokes(this);
		}
	}
}
