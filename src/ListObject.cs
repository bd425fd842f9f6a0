using UnityEngine;

/// <summary>
/// One row of a scrollable list built by BaseListVertical or BaseListHorizontal. The row's
/// BoxCollider is its size in the list and what takes its clicks; a locked row takes none.
/// </summary>
public class ListObject : MonoBehaviour
{
	protected BoxCollider _Collider;

	private bool _Locked;

	protected virtual void Awake()
	{
		_Collider = GetComponent<BoxCollider>();
	}

	public virtual bool locked
	{
		get { return _Locked; }
		set
		{
			_Locked = value;
			if (_Collider != null)
			{
				_Collider.enabled = !value;
			}
		}
	}

	public virtual void clean()
	{
		_Collider = null;
	}
}
