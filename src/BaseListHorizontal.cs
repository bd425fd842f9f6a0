using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A row of items in a scroll view: the root object named rootName (with UIPanel and UIScrollView)
/// is looked up under the parent, and items instantiated from Resources prefabs are laid side by
/// side from left to right.
/// </summary>
public class BaseListHorizontal<T> where T : ListObject
{
	private GameObject _RootGameObject;
	private UIPanel _UIPanel;
	private UIScrollView _UIScrollView;

	private List<T> _List = new List<T>();

	public BaseListHorizontal(string rootName, Transform parent)
	{
		_RootGameObject = findRoot(rootName, parent);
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

	public List<T> list { get { return _List; } }

	public T getFromList(int index)
	{
		return _List[index];
	}

	public T addInstantiate(string prefabPath, float scale = 1f)
	{
		T item = instantiateRow(prefabPath, _RootGameObject, scale);
		if (item != null)
		{
			float x = 0f;
			for (int i = 0; i < _List.Count; i++)
			{
				if (_List[i] != null)
				{
					x += rowSize(_List[i].transform).x;
				}
			}
			item.transform.localPosition = new Vector3(x, 0f, 0f);
			_List.Add(item);
		}
		return item;
	}

	/// <summary>
	/// Destroys every item; the items' own clean is left to the caller.
	/// </summary>
	public void clean()
	{
		for (int i = 0; i < _List.Count; i++)
		{
			if (_List[i] != null)
			{
				Object.Destroy(_List[i].gameObject);
			}
		}
		_List.Clear();
	}

	/// <summary>
	/// A direct child of the parent first, then anywhere below it; with no parent the scene is
	/// searched by name.
	/// </summary>
	internal static GameObject findRoot(string rootName, Transform parent)
	{
		if (parent == null)
		{
			return GameObject.Find(rootName);
		}
		Transform found = parent.FindChild(rootName);
		for (int i = 0; found == null && i < parent.childCount; i++)
		{
			GameObject below = findRoot(rootName, parent.GetChild(i));
			if (below != null)
			{
				found = below.transform;
			}
		}
		return found != null ? found.gameObject : null;
	}

	internal static T instantiateRow(string prefabPath, GameObject root, float scale)
	{
		GameObject prefab = Resources.Load<GameObject>(prefabPath);
		if (prefab == null || root == null)
		{
			Debug.LogError("Could not instantiate list item " + prefabPath);
			return null;
		}
		GameObject instance = (GameObject)Object.Instantiate(prefab);
		instance.name = prefab.name;
		instance.transform.parent = root.transform;
		instance.transform.localScale = Vector3.one * scale;
		instance.transform.localPosition = Vector3.zero;

		T item = instance.GetComponent<T>();
		if (item == null)
		{
			Debug.LogError("No " + typeof(T).Name + " on " + prefabPath);
			Object.Destroy(instance);
		}
		return item;
	}

	/// <summary>
	/// The row's BoxCollider, scaled, is its size in the list; a row without one takes no room.
	/// </summary>
	internal static Vector3 rowSize(Transform row)
	{
		BoxCollider box = row.GetComponent<BoxCollider>();
		if (box == null)
		{
			return Vector3.zero;
		}
		return new Vector3(box.size.x * row.localScale.x, box.size.y * row.localScale.y, box.size.z * row.localScale.z);
	}
}
