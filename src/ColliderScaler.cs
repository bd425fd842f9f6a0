using UnityEngine;

/// <summary>
/// Added by PopupBase to a popup button's collider: keeps the BoxCollider the size of the button's
/// widget, so taps still hit it after the widget is resized for another orientation.
/// </summary>
public class ColliderScaler : MonoBehaviour
{
	private BoxCollider _Collider;
	private UIWidget _Widget;

	private void Awake()
	{
		_Collider = GetComponent<BoxCollider>();
		_Widget = GetComponent<UIWidget>();
	}

	private void LateUpdate()
	{
		if (_Collider == null || _Widget == null)
		{
			return;
		}

		Vector3 size = _Collider.size;
		if (size.x != _Widget.width || size.y != _Widget.height)
		{
			_Collider.size = new Vector3(_Widget.width, _Widget.height, size.z);
		}
	}
}
