// Stand-in for NGUI's UIPopupList (NGUI not available here).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A drop-down list of strings; a change of value runs onChange with current set to this list.
/// </summary>
public class UIPopupList : MonoBehaviour
{
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	string _Value;

	public string value
	{
		get { return _Value; }
		set
		{
			if (_Value == value) return;
			_Value = value;
			UIPopupList old = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = old;
		}
	}

	public void Clear()
	{
		items.Clear();
	}
}
