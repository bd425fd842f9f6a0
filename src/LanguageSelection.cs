using UnityEngine;

[RequireComponent(typeof(UIPopupList))]
[AddComponentMenu("NGUI/Interaction/Language Selection")]
public class LanguageSelection : MonoBehaviour
{
	UIPopupList mList;

	void Awake ()
	{
		mList = GetComponent<UIPopupList>();
		// Runs in Awake so the list is filled before Start wires the callback.
		Refresh();
	}

	/// <summary>
	/// Ensure that we have a callback in place.
	/// </summary>

	void Start ()
	{
		EventDelegate.Add(mList.onChange, delegate()
		{
			// UIPopupList.current is the list that raised this change.
			Localization.language = UIPopupList.current.value;
		});
	}

	/// <summary>
	/// Automatically refresh the contents of the popup list when enabled.
	/// </summary>

	public void Refresh ()
	{
		// When no languages are known, the list is left as it is.
		if (mList != null && Localization.knownLanguages != null)
		{
			mList.Clear();

			for (int i = 0, imax = Localization.knownLanguages.Length; i < imax; ++i)
			{
				mList.items.Add(Localization.knownLanguages[i]);
			}
			
			mList.value = Localization.language;
		}
	}
}
