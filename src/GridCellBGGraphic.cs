using UnityEngine;

/// <summary>
/// View of a cell background (prefab "Prefabs/BGTile", pooled as TILE_BG): holds the turntable or
/// aura object that the gameplay pool keeps under the background's bit. The collect animator
/// carries one too, to fly a cleared background to its objective.
/// </summary>
public class GridCellBGGraphic : MonoBehaviour
{
	GameObject _Current;
	int _CurrentType;

	/// <summary>
	/// A cell with both bits shows the turntable, the one that is an objective.
	/// </summary>
	public void setType(int type)
	{
		int key = (type & TileBase.BG_BITS_TURNTABLE) != 0 ? TileBase.BG_BITS_TURNTABLE : TileBase.BG_BITS_MUSICAL_AURA;
		if(_Current != null && _CurrentType == key)
		{
			return;
		}

		GameObject next = GamePlayPool.GetFreeItem(key);
		if(_Current != null)
		{
			GamePlayPool.FlagFreeItem(_CurrentType, _Current);
		}
		_Current = next;
		_CurrentType = key;
		if(_Current == null)
		{
			return;
		}

		_Current.transform.parent = transform;
		_Current.transform.localPosition = Vector3.zero;
		_Current.transform.localRotation = Quaternion.identity;
		_Current.transform.localScale = Vector3.one;
		showState(TileAnimBase.STATE_STATIC);
	}

	/// <summary>
	/// The background as it leaves its cell: upright and still.
	/// </summary>
	public void CollectedView()
	{
		if(_Current == null)
		{
			return;
		}
		_Current.SetActive(true);
		_Current.transform.localRotation = Quaternion.identity;
		showState(TileAnimBase.STATE_STATIC);
	}

	void showState(string state)
	{
		TileAnimBase anim = _Current.GetComponent<TileAnimBase>();
		if(anim != null)
		{
			anim.changeState(state);
		}
	}
}
