// Stand-in for the Unity engine's player loop and scene manager (engine not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Plays the engine's part for the host and the tests: the scene's root objects, the
	/// lifecycle messages, coroutines, Invokes, end-of-frame destroys and scene loading.
	/// One Frame: scene activation (a pending LoadLevelAsync), Start for new behaviours, Update,
	/// coroutines, Invokes, LateUpdate, OnGUI, WaitForEndOfFrame, destroys, then Input.HostEndFrame().
	/// An exception thrown by a game callback is logged and the frame goes on, unless
	/// ThrowOnException is set (tests).
	/// </summary>
	public static class EngineHost
	{
		/// <summary>Folder that holds the Resources data (Resources.Load reads it).</summary>
		public static string ResourcesRoot;
		/// <summary>File that PlayerPrefs persists to (memory only while null).</summary>
		public static string PrefsFile;
		/// <summary>Blank placeholders for unset object fields, missing prefabs and their parts.</summary>
		public static bool FillPlaceholders = true;
		/// <summary>Let exceptions of game callbacks out of Frame (and AddComponent...) instead of logging them.</summary>
		public static bool ThrowOnException;
		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested;

		internal static readonly List<GameObject> _Roots = new List<GameObject>();
		private static readonly List<GameObject> _Assets = new List<GameObject>();
		private static readonly List<MonoBehaviour> _Behaviours = new List<MonoBehaviour>();
		private static readonly List<Coroutine> _Coroutines = new List<Coroutine>();
		private static readonly List<InvokeEntry> _Invokes = new List<InvokeEntry>();
		private static readonly List<KeyValuePair<Object, float>> _DestroyQueue = new List<KeyValuePair<Object, float>>();
		private static readonly List<KeyValuePair<string, Action>> _Scenes = new List<KeyValuePair<string, Action>>();
		private static readonly List<SceneLoad> _Loads = new List<SceneLoad>();
		private static readonly Dictionary<string, Object> _RegisteredAssets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		private static readonly Dictionary<Type, PropertyInfo> _IsDoneProperties = new Dictionary<Type, PropertyInfo>();

		private sealed class InvokeEntry
		{
			internal MonoBehaviour Owner;
			internal string Name;
			internal float Due;
			internal bool Cancelled;
		}

		private sealed class SceneLoad : AsyncOperation
		{
			internal int Index;
		}

		// ---------------- host API ----------------

		/// <summary>Registers (or replaces) a scene; its index is the registration order.</summary>
		public static void RegisterScene(string name, Action build)
		{
			int i = SceneIndex(name);
			if (i >= 0)
			{
				_Scenes[i] = new KeyValuePair<string, Action>(name, build);
			}
			else
			{
				_Scenes.Add(new KeyValuePair<string, Action>(name, build));
			}
		}

		/// <summary>Switches to the scene at once (as a finished LoadLevelAsync does).</summary>
		public static void LoadSceneNow(string name)
		{
			int i = SceneIndex(name);
			if (i < 0)
			{
				throw new ArgumentException("Scene not registered: " + name);
			}
			SwitchScene(i);
		}

		/// <summary>The live root objects of the scene (DontDestroyOnLoad ones too).</summary>
		public static List<GameObject> Roots()
		{
			return new List<GameObject>(_Roots);
		}

		/// <summary>A prefab to build in code: kept out of the scene, its behaviours never run.</summary>
		public static GameObject CreatePrefab(string name)
		{
			GameObject g = new GameObject(name, true);
			_Assets.Add(g);
			return g;
		}

		/// <summary>What Resources.Load gives for the path (before any file or placeholder).</summary>
		public static void RegisterAsset(string path, Object asset)
		{
			_RegisteredAssets[NormalizePath(path)] = asset;
		}

		/// <summary>Sends OnApplicationPause(paused) to the behaviours on active objects.</summary>
		public static void SendApplicationPause(bool paused)
		{
			Broadcast(m => m.OnApplicationPause, new object[] { paused });
		}

		/// <summary>Sends OnApplicationFocus(focused) to the behaviours on active objects.</summary>
		public static void SendApplicationFocus(bool focused)
		{
			Broadcast(m => m.OnApplicationFocus, new object[] { focused });
		}

		/// <summary>One frame of deltaTime seconds (see the class summary for the order).</summary>
		public static void Frame(float deltaTime)
		{
			Time.Advance(deltaTime);
			try
			{
				ProcessLoads();
				foreach (MonoBehaviour mb in _Behaviours.ToArray())
				{
					if (mb._EnabledSent && !mb._Started && !mb._IsDestroyed)
					{
						mb._Started = true;
						if (mb._Msgs.Start != null)
						{
							Call(mb, mb._Msgs.Start, null);
						}
					}
				}
				foreach (MonoBehaviour mb in _Behaviours.ToArray())
				{
					if (mb._EnabledSent && mb._Started && !mb._IsDestroyed && mb._Msgs.Update != null)
					{
						Call(mb, mb._Msgs.Update, null);
					}
				}
				RunCoroutines(false);
				RunInvokes();
				foreach (MonoBehaviour mb in _Behaviours.ToArray())
				{
					if (mb._EnabledSent && mb._Started && !mb._IsDestroyed && mb._Msgs.LateUpdate != null)
					{
						Call(mb, mb._Msgs.LateUpdate, null);
					}
				}
				GUI.HostBeginPass();
				foreach (MonoBehaviour mb in _Behaviours.ToArray())
				{
					if (mb._EnabledSent && mb._Started && !mb._IsDestroyed && mb._Msgs.OnGUI != null)
					{
						Call(mb, mb._Msgs.OnGUI, null);
					}
				}
				RunCoroutines(true);
				RunDestroys();
			}
			finally
			{
				_Behaviours.RemoveAll(b => b._IsDestroyed);
				_Coroutines.RemoveAll(c => c._Done);
				Input.HostEndFrame();
			}
		}

		/// <summary>For tests: drops every object, scene, coroutine and Invoke; time back to 0.</summary>
		public static void Reset()
		{
			foreach (GameObject g in _Roots.ToArray())
			{
				MarkDestroyed(g._Transform);
			}
			foreach (GameObject g in _Assets.ToArray())
			{
				MarkDestroyed(g._Transform);
			}
			foreach (MonoBehaviour mb in _Behaviours)
			{
				mb._IsDestroyed = true;
			}
			foreach (Coroutine c in _Coroutines)
			{
				c._Done = true;
			}
			_Roots.Clear();
			_Assets.Clear();
			_Behaviours.Clear();
			_Coroutines.Clear();
			_Invokes.Clear();
			_DestroyQueue.Clear();
			_Scenes.Clear();
			_Loads.Clear();
			_RegisteredAssets.Clear();
			Placeholders.Reset();
			Resources.Reset();
			Time.Reset();
			Application.Reset();
			PlayerPrefs.Reset();
			Input.HostReset();
			QuitRequested = false;
		}

		// ---------------- lifecycle ----------------

		internal static void Register(MonoBehaviour mb)
		{
			mb._Msgs = Messages.For(mb.GetType());
			_Behaviours.Add(mb);
		}

		/// <summary>
		/// Brings a behaviour to the state its object and flag call for: Awake on its first
		/// activation (after placeholders are filled), OnEnable / OnDisable as it turns on or off;
		/// coroutines stop when its object is no longer active.
		/// </summary>
		internal static void UpdateState(MonoBehaviour mb)
		{
			if (mb._IsDestroyed || mb._GameObject is null || mb._GameObject._Dying)
			{
				return;
			}
			bool live = mb._GameObject.activeInHierarchy;
			if (live && !mb._Awoken)
			{
				Placeholders.Fill(mb);
				mb._Awoken = true;
				if (mb._Msgs.Awake != null)
				{
					Call(mb, mb._Msgs.Awake, null);
				}
				if (mb._IsDestroyed)
				{
					return;
				}
				live = mb._GameObject.activeInHierarchy;
			}
			bool on = live && mb._Enabled && mb._Awoken;
			if (on && !mb._EnabledSent)
			{
				mb._EnabledSent = true;
				if (mb._Msgs.OnEnable != null)
				{
					Call(mb, mb._Msgs.OnEnable, null);
				}
			}
			else if (!on && mb._EnabledSent)
			{
				mb._EnabledSent = false;
				if (mb._Msgs.OnDisable != null)
				{
					Call(mb, mb._Msgs.OnDisable, null);
				}
			}
			if (!live && mb._HasCoroutines)
			{
				StopCoroutines(mb, null);
			}
		}

		/// <summary>UpdateState for every behaviour at and below the object.</summary>
		internal static void Refresh(GameObject go)
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			CollectBehaviours(go._Transform, list);
			foreach (MonoBehaviour mb in list)
			{
				UpdateState(mb);
			}
		}

		private static void CollectBehaviours(Transform t, List<MonoBehaviour> list)
		{
			foreach (Component c in t._GameObject._Components)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb is not null)
				{
					list.Add(mb);
				}
			}
			foreach (Transform child in t._Children)
			{
				CollectBehaviours(child, list);
			}
		}

		/// <summary>Calls a game method; an exception is logged (or let out with ThrowOnException).</summary>
		internal static void Call(Object target, MethodInfo m, object[] args)
		{
			try
			{
				IEnumerator routine = m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null) as IEnumerator;
				MonoBehaviour mb = target as MonoBehaviour;
				if (routine != null && mb is not null)
				{
					mb.StartCoroutine(routine);
				}
			}
			catch (Exception e) when (!ThrowOnException)
			{
				Debug.LogException(e, target);
			}
		}

		private static void Broadcast(Func<Messages, MethodInfo> message, object[] args)
		{
			foreach (MonoBehaviour mb in _Behaviours.ToArray())
			{
				MethodInfo m = message(mb._Msgs);
				if (m != null && !mb._IsDestroyed && mb._GameObject.activeInHierarchy)
				{
					Call(mb, m, args);
				}
			}
		}

		// ---------------- destroy ----------------

		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (obj == null)
			{
				return;
			}
			_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, t > 0f ? Time._Time + t : float.NegativeInfinity));
		}

		private static void RunDestroys()
		{
			for (int round = 0; round < 16; round++)
			{
				List<Object> due = new List<Object>();
				for (int i = 0; i < _DestroyQueue.Count;)
				{
					if (_DestroyQueue[i].Value <= Time._Time)
					{
						due.Add(_DestroyQueue[i].Key);
						_DestroyQueue.RemoveAt(i);
					}
					else
					{
						i++;
					}
				}
				if (due.Count == 0)
				{
					return;
				}
				foreach (Object o in due)
				{
					DestroyNow(o);
				}
			}
		}

		/// <summary>OnDisable, OnDestroy, detach from the parent, then the object is gone (== null).</summary>
		internal static void DestroyNow(Object obj)
		{
			if (obj is null || obj._IsDestroyed)
			{
				return;
			}
			GameObject go = obj as GameObject;
			if (go is not null)
			{
				DestroyGameObject(go);
				return;
			}
			if (obj is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. Destroy the game object instead.");
				return;
			}
			Component c = obj as Component;
			if (c is null)
			{
				obj._IsDestroyed = true;
				return;
			}
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb is not null)
			{
				if (mb._DestroySent)
				{
					return;
				}
				mb._DestroySent = true;
				if (mb._EnabledSent)
				{
					mb._EnabledSent = false;
					if (mb._Msgs.OnDisable != null)
					{
						Call(mb, mb._Msgs.OnDisable, null);
					}
				}
				if (mb._Awoken && mb._Msgs.OnDestroy != null)
				{
					Call(mb, mb._Msgs.OnDestroy, null);
				}
			}
			if (c._GameObject is not null)
			{
				RemoveRef(c._GameObject._Components, c);
			}
			c._IsDestroyed = true;
			if (mb is not null)
			{
				Forget(mb);
			}
		}

		private static void DestroyGameObject(GameObject go)
		{
			if (go._Dying)
			{
				return;
			}
			List<GameObject> all = new List<GameObject>();
			CollectObjects(go._Transform, all);
			List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
			foreach (GameObject g in all)
			{
				g._Dying = true;
				foreach (Component c in g._Components)
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb is not null)
					{
						behaviours.Add(mb);
					}
				}
			}
			foreach (MonoBehaviour mb in behaviours)
			{
				if (mb._EnabledSent && !mb._IsDestroyed)
				{
					mb._EnabledSent = false;
					if (mb._Msgs.OnDisable != null)
					{
						Call(mb, mb._Msgs.OnDisable, null);
					}
				}
			}
			foreach (MonoBehaviour mb in behaviours)
			{
				if (mb._Awoken && !mb._DestroySent && !mb._IsDestroyed)
				{
					mb._DestroySent = true;
					if (mb._Msgs.OnDestroy != null)
					{
						Call(mb, mb._Msgs.OnDestroy, null);
					}
				}
			}
			Transform t = go._Transform;
			if (t._Parent is not null)
			{
				RemoveRef(t._Parent._Children, t);
				t._Parent = null;
			}
			else
			{
				RemoveRef(_Roots, go);
				RemoveRef(_Assets, go);
			}
			foreach (GameObject g in all)
			{
				foreach (Component c in g._Components)
				{
					c._IsDestroyed = true;
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb is not null)
					{
						Forget(mb);
					}
				}
				g._IsDestroyed = true;
			}
		}

		private static void CollectObjects(Transform t, List<GameObject> all)
		{
			all.Add(t._GameObject);
			foreach (Transform child in t._Children)
			{
				CollectObjects(child, all);
			}
		}

		private static void MarkDestroyed(Transform t)
		{
			foreach (Component c in t._GameObject._Components)
			{
				c._IsDestroyed = true;
			}
			t._GameObject._IsDestroyed = true;
			foreach (Transform child in t._Children)
			{
				MarkDestroyed(child);
			}
		}

		/// <summary>A destroyed behaviour's coroutines and Invokes end.</summary>
		private static void Forget(MonoBehaviour mb)
		{
			if (mb._HasCoroutines)
			{
				StopCoroutines(mb, null);
			}
			CancelInvokes(mb);
		}

		// ---------------- coroutines ----------------

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine();
			c._Owner = owner;
			c._Routine = routine;
			owner._HasCoroutines = true;
			_Coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in _Coroutines)
			{
				if (ReferenceEquals(c._Owner, owner) && !c._Done && (match == null || match(c)))
				{
					c._Done = true;
				}
			}
			if (match == null)
			{
				owner._HasCoroutines = false;
			}
		}

		private static bool OwnerLive(Coroutine c)
		{
			MonoBehaviour o = c._Owner;
			return !o._IsDestroyed && o._GameObject is not null && o._GameObject.activeInHierarchy;
		}

		/// <summary>Runs the routine to its next yield and notes what that yield waits on.</summary>
		private static void Step(Coroutine c)
		{
			if (c._Done)
			{
				return;
			}
			if (!OwnerLive(c))
			{
				c._Done = true;
				return;
			}
			bool more;
			try
			{
				more = c._Routine.MoveNext();
			}
			catch (Exception e)
			{
				c._Done = true;
				if (ThrowOnException)
				{
					throw;
				}
				Debug.LogException(e, c._Owner);
				return;
			}
			if (c._Done)
			{
				return;
			}
			if (!more)
			{
				c._Done = true;
				Coroutine w = c._Waiter;
				if (w is not null && !w._Done && ReferenceEquals(w._WaitChild, c))
				{
					w._WaitChild = null;
					Step(w);
				}
				return;
			}
			Wait(c, c._Routine.Current);
		}

		private static void Wait(Coroutine c, object y)
		{
			c._ResumeFrame = Time._FrameCount + 1;
			c._UseTime = false;
			c._EndOfFrame = false;
			c._WaitChild = null;
			c._WaitOp = null;
			c._WaitObject = null;
			c._WaitIsDone = null;
			if (y == null)
			{
				return;
			}
			WaitForSeconds ws = y as WaitForSeconds;
			if (ws != null)
			{
				c._UseTime = true;
				c._ResumeTime = Time._Time + ws._Seconds;
				return;
			}
			if (y is WaitForEndOfFrame)
			{
				c._EndOfFrame = true;
				return;
			}
			Coroutine co = y as Coroutine;
			if (co != null)
			{
				if (!co._Done && !ReferenceEquals(co, c))
				{
					c._WaitChild = co;
					co._Waiter = c;
				}
				return;
			}
			AsyncOperation op = y as AsyncOperation;
			if (op != null)
			{
				c._WaitOp = op;
				return;
			}
			IEnumerator nested = y as IEnumerator;
			if (nested != null)
			{
				Coroutine child = StartCoroutine(c._Owner, nested);
				if (!child._Done)
				{
					c._WaitChild = child;
					child._Waiter = c;
				}
				return;
			}
			PropertyInfo isDone = IsDoneProperty(y.GetType());
			if (isDone != null)
			{
				c._WaitObject = y;
				c._WaitIsDone = isDone;
			}
		}

		/// <summary>A 'bool isDone' property (WWW and the like), or null.</summary>
		private static PropertyInfo IsDoneProperty(Type type)
		{
			PropertyInfo p;
			if (!_IsDoneProperties.TryGetValue(type, out p))
			{
				p = type.GetProperty("isDone", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (p != null && (p.PropertyType != typeof(bool) || p.GetIndexParameters().Length != 0))
				{
					p = null;
				}
				_IsDoneProperties[type] = p;
			}
			return p;
		}

		private static bool Ready(Coroutine c)
		{
			if (c._EndOfFrame || Time._FrameCount < c._ResumeFrame)
			{
				return false;
			}
			if (c._WaitChild != null && !c._WaitChild._Done)
			{
				return false;
			}
			if (c._UseTime && Time._Time < c._ResumeTime)
			{
				return false;
			}
			if (c._WaitOp != null && !c._WaitOp._IsDone)
			{
				return false;
			}
			if (c._WaitObject != null)
			{
				try
				{
					return (bool)c._WaitIsDone.GetValue(c._WaitObject);
				}
				catch (Exception e) when (!ThrowOnException)
				{
					Debug.LogException(e);
					return true;
				}
			}
			return true;
		}

		private static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in _Coroutines.ToArray())
			{
				if (c._Done)
				{
					continue;
				}
				if (!OwnerLive(c))
				{
					c._Done = true;
				}
				else if (endOfFrame ? c._EndOfFrame : Ready(c))
				{
					Step(c);
				}
			}
		}

		// ---------------- Invoke ----------------

		internal static void AddInvoke(MonoBehaviour owner, string name, float time)
		{
			InvokeEntry e = new InvokeEntry();
			e.Owner = owner;
			e.Name = name;
			e.Due = Time._Time + time;
			_Invokes.Add(e);
		}

		internal static void CancelInvokes(MonoBehaviour owner)
		{
			foreach (InvokeEntry e in _Invokes)
			{
				if (ReferenceEquals(e.Owner, owner))
				{
					e.Cancelled = true;
				}
			}
		}

		private static void RunInvokes()
		{
			foreach (InvokeEntry e in _Invokes.ToArray())
			{
				if (e.Cancelled || e.Owner._IsDestroyed)
				{
					e.Cancelled = true;
					continue;
				}
				if (Time._Time < e.Due)
				{
					continue;
				}
				e.Cancelled = true;
				MethodInfo m = Messages.Find(e.Owner.GetType(), e.Name, Type.EmptyTypes);
				if (m == null)
				{
					Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Name + " couldn't be called.");
				}
				else
				{
					Call(e.Owner, m, null);
				}
			}
			_Invokes.RemoveAll(e => e.Cancelled);
		}

		// ---------------- scenes ----------------

		internal static int SceneIndex(string name)
		{
			for (int i = 0; i < _Scenes.Count; i++)
			{
				if (_Scenes[i].Key == name)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>Application.LoadLevelAsync: progress rises to 0.9 over three frames, then the
		/// scene switches on the first frame that allowSceneActivation is true.</summary>
		internal static AsyncOperation BeginLoad(string name)
		{
			int i = name == null ? -1 : SceneIndex(name);
			if (i < 0)
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			SceneLoad op = new SceneLoad();
			op.Index = i;
			_Loads.Add(op);
			return op;
		}

		private static void ProcessLoads()
		{
			if (_Loads.Count == 0)
			{
				return;
			}
			SceneLoad op = _Loads[0];
			if (op._Progress < 0.9f)
			{
				op._Progress = Math.Min(0.9f, op._Progress + 0.3f);
				return;
			}
			if (!op.allowSceneActivation)
			{
				return;
			}
			_Loads.RemoveAt(0);
			SwitchScene(op.Index);
			op._Progress = 1f;
			op._IsDone = true;
		}

		/// <summary>
		/// Destroys every root not kept by DontDestroyOnLoad, runs the builder (its objects get
		/// Awake/OnEnable as they are made), then sends OnLevelWasLoaded(index).
		/// </summary>
		private static void SwitchScene(int index)
		{
			foreach (GameObject root in _Roots.ToArray())
			{
				if (!root._DontDestroy)
				{
					DestroyNow(root);
				}
			}
			Application._LoadedLevelName = _Scenes[index].Key;
			Application._LoadedLevel = index;
			Time._LevelLoadTime = Time._Time;
			Action build = _Scenes[index].Value;
			if (build != null)
			{
				build();
			}
			Broadcast(m => m.OnLevelWasLoaded, new object[] { index });
		}

		// ---------------- queries and helpers ----------------

		/// <summary>The first component (or GameObject) of the type on an active object of the scene.</summary>
		internal static Object FindActive(Type type)
		{
			foreach (GameObject root in _Roots.ToArray())
			{
				Object found = FindActiveIn(root._Transform, type);
				if (found is not null)
				{
					return found;
				}
			}
			return null;
		}

		private static Object FindActiveIn(Transform t, Type type)
		{
			GameObject go = t._GameObject;
			if (!go._ActiveSelf || go._IsDestroyed)
			{
				return null;
			}
			if (type.IsInstanceOfType(go))
			{
				return go;
			}
			foreach (Component c in go._Components)
			{
				if (type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			foreach (Transform child in t._Children)
			{
				Object found = FindActiveIn(child, type);
				if (found is not null)
				{
					return found;
				}
			}
			return null;
		}

		internal static Object RegisteredAsset(string path)
		{
			Object asset;
			return _RegisteredAssets.TryGetValue(path, out asset) ? asset : null;
		}

		internal static string NormalizePath(string path)
		{
			return path.Replace('\\', '/').Trim().Trim('/');
		}

		/// <summary>Removes the very item (Object's == would take any destroyed one for another).</summary>
		internal static void RemoveRef<T>(List<T> list, T item) where T : class
		{
			for (int i = 0; i < list.Count; i++)
			{
				if (ReferenceEquals(list[i], item))
				{
					list.RemoveAt(i);
					return;
				}
			}
		}
	}
}
