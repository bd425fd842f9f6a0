// Stand-in for Unity's YieldInstruction, WaitForSeconds, WaitForEndOfFrame, Coroutine, AsyncOperation and ResourceRequest (engine not available here).
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Something a coroutine yields to wait on.
	/// </summary>
	public class YieldInstruction
	{
	}

	/// <summary>
	/// Waits the given scaled time, counted from the yield.
	/// </summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float _Seconds;

		public WaitForSeconds(float seconds)
		{
			_Seconds = seconds;
		}
	}

	/// <summary>
	/// Waits until the end of the frame (after LateUpdate).
	/// </summary>
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	/// <summary>
	/// A running coroutine; yielding it waits until it has finished.
	/// </summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour _Owner;
		internal IEnumerator _Routine;
		internal bool _Done;
		// what the current yield waits on
		internal int _ResumeFrame;
		internal bool _UseTime;
		internal float _ResumeTime;
		internal bool _EndOfFrame;
		internal Coroutine _WaitChild;
		internal Coroutine _Waiter;
		internal AsyncOperation _WaitOp;
		internal object _WaitObject;
		internal PropertyInfo _WaitIsDone;

		internal Coroutine()
		{
		}
	}

	/// <summary>
	/// A background operation (scene or resource load); yielding it waits until isDone.
	/// </summary>
	public class AsyncOperation : YieldInstruction
	{
		internal bool _IsDone;
		internal float _Progress;
		private bool _AllowSceneActivation = true;

		public bool isDone { get { return _IsDone; } }

		public float progress { get { return _Progress; } }

		/// <summary>While false, a scene load stops at progress 0.9 and does not switch.</summary>
		public bool allowSceneActivation
		{
			get { return _AllowSceneActivation; }
			set { _AllowSceneActivation = value; }
		}
	}

	/// <summary>
	/// An asset load from Resources (done at once).
	/// </summary>
	public class ResourceRequest : AsyncOperation
	{
		internal Object _Asset;

		public Object asset { get { return _Asset; } }
	}
}
