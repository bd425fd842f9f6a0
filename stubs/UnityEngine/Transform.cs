// Stand-in for Unity's UnityEngine.Transform (engine not available here).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Position, rotation and scale relative to the parent, composed through the parents as in
	/// Unity (world = parent's TRS applied to the local one). Setting parent keeps the world
	/// position, rotation and scale. Enumerating it gives the children.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		internal Transform _Parent;
		internal readonly List<Transform> _Children = new List<Transform>();
		private Vector3 _LocalPosition = Vector3.zero;
		private Quaternion _LocalRotation = Quaternion.identity;
		private Vector3 _LocalScale = Vector3.one;

		internal Transform()
		{
		}

		public Vector3 localPosition { get { return _LocalPosition; } set { _LocalPosition = value; } }

		public Quaternion localRotation { get { return _LocalRotation; } set { _LocalRotation = value; } }

		public Vector3 localScale { get { return _LocalScale; } set { _LocalScale = value; } }

		public Vector3 position
		{
			get { return _Parent is null ? _LocalPosition : _Parent.TransformPoint(_LocalPosition); }
			set { _LocalPosition = _Parent is null ? value : _Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return _Parent is null ? _LocalRotation : _Parent.rotation * _LocalRotation; }
			set { _LocalRotation = _Parent is null ? value : Quaternion.Inverse(_Parent.rotation) * value; }
		}

		/// <summary>The scales multiplied through the parents (rotation skew ignored).</summary>
		public Vector3 lossyScale
		{
			get { return _Parent is null ? _LocalScale : Vector3.Scale(_Parent.lossyScale, _LocalScale); }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return _LocalRotation.eulerAngles; }
			set { _LocalRotation = Quaternion.Euler(value); }
		}

		/// <summary>Rotates by the Euler angles (degrees) in local space.</summary>
		public void Rotate(Vector3 eulerAngles)
		{
			_LocalRotation = _LocalRotation * Quaternion.Euler(eulerAngles);
		}

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 p = _LocalPosition + _LocalRotation * Vector3.Scale(_LocalScale, position);
			return _Parent is null ? p : _Parent.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 p = _Parent is null ? position : _Parent.InverseTransformPoint(position);
			p = Quaternion.Inverse(_LocalRotation) * (p - _LocalPosition);
			return new Vector3(Div(p.x, _LocalScale.x), Div(p.y, _LocalScale.y), Div(p.z, _LocalScale.z));
		}

		private static float Div(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}

		// ---- hierarchy ----

		/// <summary>Setting keeps the world position, rotation and scale (SetParent(p, true)).</summary>
		public Transform parent
		{
			get { return _Parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent is not null && parent._IsDestroyed)
			{
				parent = null;
			}
			if (ReferenceEquals(parent, _Parent) || _IsDestroyed)
			{
				return;
			}
			if (parent is not null && parent.IsChildOf(this))
			{
				Debug.LogError("SetParent: '" + parent.name + "' is below '" + name + "'");
				return;
			}
			Vector3 wp = position;
			Quaternion wr = rotation;
			Vector3 ws = lossyScale;
			GameObject go = _GameObject;
			bool keep = root._GameObject._DontDestroy;
			if (_Parent is not null)
			{
				EngineHost.RemoveRef(_Parent._Children, this);
			}
			else if (!go._IsAsset)
			{
				EngineHost.RemoveRef(EngineHost._Roots, go);
			}
			_Parent = parent;
			if (parent is not null)
			{
				parent._Children.Add(this);
			}
			else
			{
				go._IsAsset = false;
				go._DontDestroy |= keep;
				EngineHost._Roots.Add(go);
			}
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				Vector3 ps = parent is null ? Vector3.one : parent.lossyScale;
				_LocalScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
			EngineHost.Refresh(go);
		}

		/// <summary>Links a child without any bookkeeping (for objects being built out of the scene).</summary>
		internal void AttachRaw(Transform child)
		{
			child._Parent = this;
			_Children.Add(child);
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t._Parent is not null)
				{
					t = t._Parent;
				}
				return t;
			}
		}

		public int childCount { get { return _Children.Count; } }

		public Transform GetChild(int index)
		{
			return _Children[index];
		}

		/// <summary>True for this transform itself or anything below parent.</summary>
		internal bool IsChildOf(Transform parent)
		{
			for (Transform t = this; t is not null; t = t._Parent)
			{
				if (ReferenceEquals(t, parent))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// A child by name, or by a path 'a/b' of children (inactive ones too), or null. On a blank
		/// placeholder a missing child is made (a placeholder too).
		/// </summary>
		public Transform Find(string name)
		{
			if (name == null)
			{
				return null;
			}
			Transform cur = this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0)
				{
					continue;
				}
				Transform next = null;
				foreach (Transform child in cur._Children)
				{
					if (child._GameObject._ObjectName == part)
					{
						next = child;
						break;
					}
				}
				if (next is null)
				{
					next = Placeholders.MakeChild(cur, part);
					if (next is null)
					{
						return null;
					}
				}
				cur = next;
			}
			return cur;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		public IEnumerator GetEnumerator()
		{
			return _Children.ToArray().GetEnumerator();
		}
	}
}
