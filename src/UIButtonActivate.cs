using UnityEngine;

/// <summary>
/// Button will activate the set target when the OnClick event happens.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button Activate")]
public class UIButtonActivate : MonoBehaviour
{
	/// <summary>
	/// Object to be activated when the click event occurs.
	/// </summary>

	public GameObject target;

	/// <summary>
	/// Whether the target object will be set active or inactive.
	/// </summary>

	public bool state = true;

	/// <summary>
	/// With state false the click hides the target instead; a null target makes the click do
	/// nothing.
	/// </summary>
	void OnClick () { if (target != null) NGUITools.SetActive(target, state); }
}
