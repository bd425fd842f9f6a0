// Stand-in for NGUI's UIButton (NGUI not available here).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A clickable widget; a click (OnClick, sent by the host) runs the onClick list that a scene wires.
/// </summary>
public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick()
	{
		if (enabled) EventDelegate.Execute(onClick);
	}
}
