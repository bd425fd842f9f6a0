// Stand-in for Unity's UnityEngine.Input (engine not available here).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Touches, mouse and keys as the host feeds them. The mouse (button 0) mirrors finger 0.
	/// Host side: HostSetTouch and HostPressKey before a frame, HostEndFrame after it.
	/// </summary>
	public static class Input
	{
		private static readonly List<Touch> _Touches = new List<Touch>();
		private static readonly HashSet<KeyCode> _KeysDown = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> _KeysHeld = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> _KeysUp = new HashSet<KeyCode>();
		private static Vector3 _MousePosition;
		private static bool _MouseDown;
		private static bool _MouseHeld;
		private static bool _MouseUp;

		public static int touchCount { get { return _Touches.Count; } }

		/// <summary>A new array on each call, as in Unity.</summary>
		public static Touch[] touches { get { return _Touches.ToArray(); } }

		public static Touch GetTouch(int index)
		{
			return _Touches[index];
		}

		public static Vector3 mousePosition { get { return _MousePosition; } }

		public static bool GetMouseButton(int button)
		{
			return button == 0 && _MouseHeld;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && _MouseDown;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && _MouseUp;
		}

		public static bool GetKey(KeyCode key)
		{
			return _KeysHeld.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return _KeysDown.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return _KeysUp.Contains(key);
		}

		/// <summary>
		/// Host side: the finger's state for the coming frame (or the current one if called inside it).
		/// A finger not yet down is added; deltaPosition is the move since its last state.
		/// </summary>
		public static void HostSetTouch(int fingerId, Vector2 screenPos, TouchPhase phase)
		{
			int i = _Touches.FindIndex(t => t._FingerId == fingerId);
			Touch touch = i >= 0 ? _Touches[i] : new Touch { _FingerId = fingerId, _Position = screenPos, _TapCount = 1 };
			touch._DeltaPosition = screenPos - touch._Position;
			touch._Position = screenPos;
			touch._Phase = phase;
			if (i >= 0)
			{
				_Touches[i] = touch;
			}
			else
			{
				_Touches.Add(touch);
			}
			if (fingerId == 0)
			{
				_MousePosition = screenPos;
				if (phase == TouchPhase.Began)
				{
					_MouseDown = true;
					_MouseHeld = true;
				}
				else if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled)
				{
					_MouseUp = true;
					_MouseHeld = false;
				}
			}
		}

		/// <summary>
		/// Host side: a press and release of the key. GetKeyDown and GetKey are true during the
		/// next frame, GetKeyUp during the frame after it.
		/// </summary>
		public static void HostPressKey(KeyCode key)
		{
			_KeysDown.Add(key);
			_KeysHeld.Add(key);
		}

		/// <summary>
		/// Host side, called by the engine at the end of each frame: ended and cancelled touches
		/// go, the others stay as Stationary; the mouse's down/up and the keys' down/up are over,
		/// and keys pressed in this frame are released for the next one.
		/// </summary>
		public static void HostEndFrame()
		{
			_Touches.RemoveAll(t => t._Phase == TouchPhase.Ended || t._Phase == TouchPhase.Canceled);
			for (int i = 0; i < _Touches.Count; i++)
			{
				Touch touch = _Touches[i];
				touch._Phase = TouchPhase.Stationary;
				touch._DeltaPosition = Vector2.zero;
				_Touches[i] = touch;
			}
			_MouseDown = false;
			_MouseUp = false;
			_KeysUp.Clear();
			foreach (KeyCode key in _KeysDown)
			{
				_KeysHeld.Remove(key);
				_KeysUp.Add(key);
			}
			_KeysDown.Clear();
		}

		/// <summary>Host side (tests): no touch, no key, mouse released at (0, 0).</summary>
		public static void HostReset()
		{
			_Touches.Clear();
			_KeysDown.Clear();
			_KeysHeld.Clear();
			_KeysUp.Clear();
			_MousePosition = Vector3.zero;
			_MouseDown = false;
			_MouseHeld = false;
			_MouseUp = false;
		}
	}
}
