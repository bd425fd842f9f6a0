// Stand-in for Unity's UnityEngine.Camera and CameraClearFlags (engine not available here).
using System;

namespace UnityEngine
{
	/// <summary>
	/// A camera that renders nothing but projects for real: screen x runs from 0 (left) to the
	/// pixel width, y from 0 (bottom) up, through the camera's position and rotation (not its
	/// scale), looking along its forward (+z). Orthographic unless set otherwise, since every
	/// camera of this game is.
	/// </summary>
	public class Camera : Behaviour
	{
		private float _Aspect = -1f;

		public bool orthographic = true;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float depth;
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture;

		/// <summary>The first enabled camera on an active object tagged "MainCamera", or null.</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in SceneScan.Active<Camera>())
				{
					if (c.enabled && c.gameObject.CompareTag("MainCamera"))
					{
						return c;
					}
				}
				return null;
			}
		}

		/// <summary>The camera's part of the screen (or of its target texture), in pixels.</summary>
		public Rect pixelRect
		{
			get
			{
				float w = targetTexture != null ? targetTexture.width : Screen.width;
				float h = targetTexture != null ? targetTexture.height : Screen.height;
				return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h);
			}
		}

		public int pixelWidth { get { return (int)pixelRect.width; } }
		public int pixelHeight { get { return (int)pixelRect.height; } }

		/// <summary>Width over height of the pixel rect, unless set.</summary>
		public float aspect
		{
			get
			{
				if (_Aspect > 0f)
				{
					return _Aspect;
				}
				Rect r = pixelRect;
				return r.height > 0f ? r.width / r.height : 1f;
			}
			set { _Aspect = value; }
		}

		/// <summary>Half the view's height at the given distance in front of the camera.</summary>
		private float HalfHeight(float distance)
		{
			return orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5) * distance;
		}

		/// <summary>x and y from 0 to 1 across the view, z the distance in front of the camera.</summary>
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float hh = HalfHeight(v.z);
			if (hh == 0f)
			{
				return new Vector3(0.5f, 0.5f, v.z);
			}
			return new Vector3(v.x / (hh * aspect) * 0.5f + 0.5f, v.y / hh * 0.5f + 0.5f, v.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float hh = HalfHeight(position.z);
			Vector3 v = new Vector3((position.x - 0.5f) * 2f * hh * aspect, (position.y - 0.5f) * 2f * hh, position.z);
			return transform.position + transform.rotation * v;
		}

		/// <summary>Pixels from the bottom-left corner of the screen; z the distance in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			Rect r = pixelRect;
			return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
		}

		/// <summary>The world point at the screen point, position.z in front of the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Rect r = pixelRect;
			float vx = r.width != 0f ? (position.x - r.x) / r.width : 0f;
			float vy = r.height != 0f ? (position.y - r.y) / r.height : 0f;
			return ViewportToWorldPoint(new Vector3(vx, vy, position.z));
		}

		/// <summary>The ray from the near plane through the screen point.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 direction = orthographic ? transform.rotation * Vector3.forward : origin - transform.position;
			return new Ray(origin, direction);
		}
	}

	/// <summary>
	/// What a camera clears before drawing (Unity's values).
	/// </summary>
	public enum CameraClearFlags
	{
		Skybox = 1,
		Color = 2,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4
	}
}
