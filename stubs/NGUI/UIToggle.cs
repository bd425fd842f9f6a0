// Stand-in for NGUI's UIToggle (NGUI not available here).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A checkbox: a click flips the value, active toggles of one non-zero group under the same root
/// exclude each other, and every change (also the first one at Start, as in NGUI) runs onChange.
/// </summary>
public class UIToggle : MonoBehaviour
{
	public int group;
	public bool startsActive;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[System.NonSerialized] bool _IsActive;
	[System.NonSerialized] bool _Started;

	/// <summary>Before Start this only sets the starting state; in a group a toggle cannot be switched off directly.</summary>
	public bool value
	{
		get { return _Started ? _IsActive : startsActive; }
		set
		{
			if (!_Started) startsActive = value;
			else if (group == 0 || value) Set(value);
		}
	}

	void Start()
	{
		_IsActive = !startsActive;
		_Started = true;
		Set(startsActive);
	}

	void OnClick()
	{
		if (enabled) value = !value;
	}

	public void Set(bool state)
	{
		if (!_Started)
		{
			_IsActive = state;
			startsActive = state;
			return;
		}
		if (_IsActive == state) return;

		if (group != 0 && state)
		{
			foreach (UIToggle other in transform.root.GetComponentsInChildren<UIToggle>())
			{
				if (other != this && other.group == group) other.Set(false);
			}
		}
		_IsActive = state;
		EventDelegate.Execute(onChange);
	}
}
