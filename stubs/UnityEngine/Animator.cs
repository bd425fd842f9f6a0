// Stand-in for Unity's UnityEngine.Animator, AnimatorStateInfo, AnimatorControllerParameter and RuntimeAnimatorController (engine not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// An animator without animation data: it keeps its parameters, and takes Play(name) and
	/// SetTrigger(name) as entering the state of that name, whose clip lasts one second
	/// (scaled by speed), so normalizedTime passes 1 one second after the state begins.
	/// </summary>
	public class Animator : Behaviour
	{
		private const float ClipLength = 1f;

		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1f;
		// Play state: a copy (Instantiate) starts afresh.
		[NonSerialized] private readonly HashSet<string> _Triggers = new HashSet<string>();
		[NonSerialized] private readonly Dictionary<int, int> _Integers = new Dictionary<int, int>();
		[NonSerialized] private string _State = string.Empty;
		[NonSerialized] private float _StateStart;
		[NonSerialized] private float _ManualTime;

		/// <summary>None: the controllers hold no data here.</summary>
		public AnimatorControllerParameter[] parameters
		{
			get { return new AnimatorControllerParameter[0]; }
		}

		public static int StringToHash(string name)
		{
			unchecked
			{
				int h = (int)2166136261;
				foreach (char c in name)
				{
					h = (h ^ c) * 16777619;
				}
				return h;
			}
		}

		public void SetTrigger(string name)
		{
			_Triggers.Add(name);
			Enter(name);
		}

		public void ResetTrigger(string name)
		{
			_Triggers.Remove(name);
		}

		public void SetInteger(int id, int value)
		{
			_Integers[id] = value;
		}

		public void Play(string stateName)
		{
			Enter(stateName);
		}

		/// <summary>Moves the current state on by deltaTime (scaled by speed).</summary>
		public void Update(float deltaTime)
		{
			_ManualTime += deltaTime * speed;
		}

		public bool IsInTransition(int layerIndex)
		{
			return false;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			float t = (Time.time - _StateStart) * speed + _ManualTime;
			return new AnimatorStateInfo(_State, t / ClipLength);
		}

		private void Enter(string state)
		{
			_State = state;
			_StateStart = Time.time;
			_ManualTime = 0f;
		}
	}

	/// <summary>
	/// The state an animator layer is in.
	/// </summary>
	public struct AnimatorStateInfo
	{
		private string _Name;
		private float _NormalizedTime;

		internal AnimatorStateInfo(string name, float normalizedTime)
		{
			_Name = name;
			_NormalizedTime = normalizedTime;
		}

		/// <summary>Clip loops played so far (1 = the end of the first).</summary>
		public float normalizedTime { get { return _NormalizedTime; } }

		/// <summary>True for the state's name, also with the layer prefix "Base Layer.".</summary>
		public bool IsName(string name)
		{
			return _Name != null && _Name.Length > 0 && (name == _Name || name == "Base Layer." + _Name);
		}
	}

	/// <summary>
	/// A parameter of an animator controller.
	/// </summary>
	public class AnimatorControllerParameter
	{
		public string name;
	}

	/// <summary>
	/// An animator controller asset; a blank placeholder.
	/// </summary>
	public class RuntimeAnimatorController : Object
	{
	}
}
