using UnityEngine;

/// <summary>
/// Draws the eye to the moves counter when few moves are left: while running, the widgets' colour
/// swings between their own colour and the attention colour. GameBase starts it at 5 moves or
/// fewer and stops it above that and on reset. One per game scene.
/// </summary>
public class AttentionButtonColor : MonoBehaviour
{
	private const float SPEED = 6f;

	public static AttentionButtonColor instance;

	public UIWidget[] _Widgets;
	public Color _AttentionColor = Color.red;

	private Color[] _OriginalColors;
	private bool _Running;

	private void Awake()
	{
		instance = this;
		if (_Widgets == null)
		{
			_Widgets = new UIWidget[0];
		}
		_OriginalColors = new Color[_Widgets.Length];
		for (int i = 0; i < _Widgets.Length; i++)
		{
			_OriginalColors[i] = _Widgets[i].color;
		}
	}

	private void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	/// <summary>
	/// Start; calling it while running changes nothing.
	/// </summary>
	public void Iniciar()
	{
		_Running = true;
	}

	/// <summary>
	/// Stop, giving the widgets back their own colour.
	/// </summary>
	public void Parar()
	{
		_Running = false;
		for (int i = 0; i < _Widgets.Length; i++)
		{
			_Widgets[i].color = _OriginalColors[i];
		}
	}

	private void Update()
	{
		if (!_Running)
		{
			return;
		}

		float t = (1f + Mathf.Sin(Time.realtimeSinceStartup * SPEED)) / 2f;
		for (int i = 0; i < _Widgets.Length; i++)
		{
			Color a = _OriginalColors[i];
			_Widgets[i].color = new Color(a.r + (_AttentionColor.r - a.r) * t, a.g + (_AttentionColor.g - a.g) * t, a.b + (_AttentionColor.b - a.b) * t, a.a);
		}
	}
}
