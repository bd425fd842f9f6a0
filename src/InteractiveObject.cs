/*
 * An EventDispatcher for UI objects that turns the OnClick, OnPress and OnDrag messages into
 * InteractiveEvents carrying its own transform, and dispatches them to its listeners. id and
 * stringId are free tags that listeners can read from the component. FindInteractiveObject
 * resolves a dotted "parent.child" name back to the component.
 */
using UnityEngine;


public class InteractiveObject : EventDispatcher
{
	private int _id = -1;
	private string _StringId = string.Empty;
	
	public int id { 
		set { _id = value;}
		get { return _id; }
	}

	public string stringId { 
		set { _StringId = value;}
		get { return _StringId; }
	}

	public void OnClick()
	{
		// Unity's overloaded comparison makes a destroyed component equal null, so a callback
		// arriving after destruction dispatches nothing.
		if(this != null){
			IBaseEvent evt = new InteractiveEvent(InteractiveEvent.ON_CLICK, this.transform);
			
			dispatch ( evt);
		}
	}
	
	private void OnPress( bool isDown)
	{
		if(this != null)
		{
			// Only the press-down edge dispatches; releasing sends nothing.
			if(isDown)
			{
				IBaseEvent evt = new InteractiveEvent(InteractiveEvent.ON_PRESS, this.transform);
				
				dispatch ( evt);
			}
		}
	}
	
	private void OnDrag(Vector2 delta)
	{
		if(this != null)
		{
			IBaseEvent evt = new InteractiveEvent(InteractiveEvent.ON_DRAG, this.transform);
			
			dispatch ( evt);
		}
	}


	public static InteractiveObject FindInteractiveObject(string buttonName)
	{
		char splitChar = '.';
		char[] splitC = new char[]{splitChar};
		string[] splitButtonName = buttonName.Split(splitC);

		Transform realTransform = null;
		InteractiveObject IO = null;
		// Only the last two segments are used, so the name needs at least one '.'; for example
		// "Root.Panel.Button" finds the object named Panel, then its child Button.
		string trParent = splitButtonName[splitButtonName.Length-2];
		if ( GameObject.Find(trParent) != null )
		{
			string trName = splitButtonName[splitButtonName.Length-1];
			realTransform = GameObject.Find(trParent).transform.FindChild(trName);
		}
		
		if (realTransform != null)
		{
			IO = realTransform.gameObject.GetComponent<InteractiveObject>() as InteractiveObject;
		}
		
		if (IO == null)
		{
			Debug.LogError("ERROR: Cant find object or cant find InteractiveObject component! URL: " + buttonName);
		}
		return IO;
	}
};
