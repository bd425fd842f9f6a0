// Stand-in for NGUI's EventDelegate (NGUI not available here).
using System.Collections.Generic;

/// <summary>
/// A callback kept in a widget's event list (onChange, onClick); Execute runs the list in order.
/// </summary>
public class EventDelegate
{
	public delegate void Callback();

	Callback _Callback;

	public EventDelegate(Callback call)
	{
		_Callback = call;
	}

	public bool Execute()
	{
		if (_Callback == null) return false;
		_Callback();
		return true;
	}

	/// <summary>Appends the callback unless it is already in the list.</summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null || callback == null) return null;
		foreach (EventDelegate del in list)
		{
			if (del._Callback == callback) return del;
		}
		EventDelegate ed = new EventDelegate(callback);
		list.Add(ed);
		return ed;
	}

	/// <summary>Runs every callback of the list; a copy is walked so a callback may change the list.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate del in list.ToArray())
		{
			if (del != null) del.Execute();
		}
	}
}
