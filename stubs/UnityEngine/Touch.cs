// Stand-in for Unity's UnityEngine.Touch and TouchPhase (engine not available here).
namespace UnityEngine
{
	/// <summary>
	/// One finger on the screen during a frame; position in pixels from the bottom-left corner.
	/// </summary>
	public struct Touch
	{
		internal int _FingerId;
		internal Vector2 _Position;
		internal Vector2 _DeltaPosition;
		internal TouchPhase _Phase;
		internal int _TapCount;

		public int fingerId { get { return _FingerId; } }
		public Vector2 position { get { return _Position; } }
		public Vector2 deltaPosition { get { return _DeltaPosition; } }
		public TouchPhase phase { get { return _Phase; } }
		public int tapCount { get { return _TapCount; } }
	}

	/// <summary>
	/// What a finger did during the frame (Unity's values).
	/// </summary>
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}
}
