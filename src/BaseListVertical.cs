using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A column of rows in a scroll view: the root object named rootName (with UIPanel and
/// UIScrollView) is looked up under the parent, or in the scene when there is none, and rows
/// instantiated from Resources prefabs are stacked downwards with the given spacing between them.
/// </summary>
public class BaseListVertical<T> where T : ListObject
{
	private GameObject _RootGameObject;
	private UIPanel _UIPanel;
	private UIScrollView _UIScrollView;
	private float _Spacing;

	private List<T> _List = new List<T>();

	public BaseListVertical(string rootName, Transform parent, float spacing)
	{
		_Spacing = spacing;
		_RootGameObject = BaseListHorizontal<T>.findRoot(rootName, parent);
		if (_RootGameObject != null)
		{
			_UIPanel = _RootGameObject.GetComponent<UIPanel>();
			_UIScrollView = _RootGameObject.GetComponent<UIScrollView>();
		}
		else
		{
			Debug.LogError("Could not find list root " + rootName);
		}
	}

	public GameObject rootGameObject { get { return _RootGameObject; } }

	public UIPanel uiPanel { get { return _UIPanel; } }

	public UIScrollView uiScrollView { get { return _UIScrollView; } }

	public int Count { get { return _List.Count; } }

	/// <summary>
	/// Returns null when the prefab has no T on it; the instance is then destroyed again.
	/// </summary>
	public T addInstantiate(string prefabPath, float scale = 1f)
	{
		T item = BaseListHorizontal<T>.instantiateRow(prefabPath, _RootGameObject, scale);
		if (item != null)
		{
			_List.Add(item);
			reposition();
		}
		return item;
	}

	/// <summary>
	/// Rows are named by the caller (the inbox names them by message id); the first row of that
	/// name is destroyed and the rows below move up.
	/// </summary>
	public void removeFromList(string itemName)
	{
		for (int i = 0; i < _List.Count; i++)
		{
			if (_List[i] != null && _List[i].gameObject.name == itemName)
			{
				T item = _List[i];
				_List.RemoveAt(i);
				item.clean();
				Object.Destroy(item.gameObject);
				reposition();
				return;
			}
		}
	}

	public void setLockAll(bool value)
	{
		for (int i = 0; i < _List.Count; i++)
		{
			if (_List[i] != null)
			{
				_List[i].locked = value;
			}
		}
	}

	private void reposition()
	{
		float y = 0f;
		for (int i = 0; i < _List.Count; i++)
		{
			if (_List[i] == null)
			{
				continue;
			}
			Transform row = _List[i].transform;
			row.localPosition = new Vector3(0f, y, 0f);
			y -= BaseListHorizontal<T>.rowSize(row).y + _Spacing;
		}
	}
}
