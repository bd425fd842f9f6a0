/*
 * Per-instance listener registry keyed by event type string, with each key holding one multicast
 * delegate. Adding a listener combines it into the existing delegate, and removing one subtracts
 * it and drops the key once none remain. dispatch looks up the event's type, calls every listener
 * in the order they were added, or logs when none is registered.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventDispatcher : MonoBehaviour
{
    public delegate void EventDelegate (IBaseEvent baseEvent);
	protected Dictionary<string , EventDelegate> eventsDictionary = new Dictionary<string, EventDelegate>();
	
	public virtual void addEventListener(string eventType , EventDelegate methodDelegate)
	{
		EventDelegate storedEventDelegate;
		
		if(eventsDictionary.TryGetValue(eventType , out storedEventDelegate))
		{
			// The same method added twice is stored twice and runs twice on each dispatch.
			eventsDictionary[eventType] = (EventDelegate)Delegate.Combine(storedEventDelegate , methodDelegate);
		}
		else
		{
			eventsDictionary[eventType] = methodDelegate;
		}
	}

	public void removeEventListenerByType(string eventType)
	{
		if(eventsDictionary.ContainsKey(eventType))
		{
			eventsDictionary.Remove(eventType);
		}
	}
	
	public virtual void removeEventListener(string eventType , EventDelegate methodDelegate)
	{
		EventDelegate storedEventDelegate;
		
		if(eventsDictionary.TryGetValue(eventType , out storedEventDelegate))
		{
			// Subtraction removes only one occurrence, the last match, so a listener added twice
			// needs two removals.
			storedEventDelegate -= methodDelegate;
			
			if(storedEventDelegate == null)
			{
				eventsDictionary.Remove(eventType);
			}
			else
			{
				eventsDictionary[eventType] = storedEventDelegate;
			}
		}
		else
		{
			return;
		}
	}

	public virtual void removeAllEventListeners ()
	{
		// Replaces the dictionary rather than clearing it, so every type loses its listeners at
		// once.
		eventsDictionary = new Dictionary<string, EventDelegate>();
	}
	
	public virtual void dispatch( IBaseEvent baseEvent = null )
	{

		EventDelegate selectedEventDelegate;
		// Lookup uses the event's type string exactly, so the type string must match the one used
		// at registration.
		if(eventsDictionary.TryGetValue( baseEvent.type , out selectedEventDelegate ))
		{

			selectedEventDelegate(baseEvent);
		}
		else
		{
			BaseEvent casted = (BaseEvent)baseEvent;
			if(casted != null)
			{
				String type = casted.type;
				String path = (casted.target != null) ? casted.targetPath : string.Empty;
				Debug.Log("No listener for event type " + type + ", dispatched from: " + path);
			}
		}
	}
}
