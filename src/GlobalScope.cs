using UnityEngine;

/// <summary>
/// The current scene's NGUI root ("UI Root") and its UI camera. A GlobalScope on the scene's UI
/// root registers them when the scene starts; without one they are looked up by name the first
/// time they are asked for, and again after a scene change has destroyed them.
/// </summary>
public class GlobalScope : MonoBehaviour
{
	public const string UI_ROOT_NAME = "UI Root";

	private static GameObject _UIRoot;
	private static GameObject _UICamera;

	void Awake()
	{
		_UIRoot = gameObject;
		_UICamera = findCamera(gameObject);
	}

	public static GameObject UIRoot
	{
		get
		{
			if (_UIRoot == null)
			{
				_UIRoot = GameObject.Find(UI_ROOT_NAME);
			}
			return _UIRoot;
		}
	}

	public static GameObject UICamera
	{
		get
		{
			if (_UICamera == null)
			{
				_UICamera = findCamera(UIRoot);
			}
			return _UICamera;
		}
	}

	private static GameObject findCamera(GameObject root)
	{
		if (root == null)
		{
			return null;
		}
		Camera camera = root.GetComponentInChildren<Camera>();
		return camera != null ? camera.gameObject : null;
	}
}
