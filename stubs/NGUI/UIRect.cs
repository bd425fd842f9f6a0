// Stand-in for NGUI's UIRect (NGUI not available here).
using UnityEngine;

/// <summary>
/// Base of widgets and panels: an alpha, and OnUpdate run each frame from Update.
/// </summary>
public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }

	protected void Update()
	{
		OnUpdate();
	}

	protected virtual void OnUpdate()
	{
	}
}
