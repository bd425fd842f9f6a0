/*
 * Event objects passed through EventDispatcher. BaseEvent carries a type string, plus either an
 * optional target transform and string list, or, for tile events, exactly one of a Tile or a
 * GridCellBG with a collect type and position. GameEvent and InteractiveEvent only forward to the
 * first constructor, and InteractiveEvent adds the standard pointer event names. targetPath builds
 * a "parent.child" name, the same form InteractiveObject.FindInteractiveObject splits.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BaseEvent : IBaseEvent
{
	private Transform mTarget;
	private string mEventType = string.Empty;

	private List<string> mDataList;
	private Tile _Tile;
	private GridCellBG bg;



	public BaseEvent(string eventType, Transform targetObject = null, List<string> dataList = null)
	{
		mEventType = eventType;

		if (targetObject != null)
		{
			mTarget = targetObject;
		}
		
		if (dataList != null)
		{
			mDataList = dataList;
		}
	}

	/// <summary>
	/// Exactly one of t and bg must be non-null; passing both or neither throws, and a tile event
	/// gets no data list.
	/// </summary>
	public BaseEvent(string eventType, TileBase.CollectType cType, Tile t, GridCellBG bg, Vector3 position)
	{
		mEventType = eventType;
		if (t != null)
		{
			this.bg = null;
			_Tile = t;
			mDataList = null;
			if (bg != null)
			{
				throw new System.Exception("tile event has both tile and BG type");
			}
		}
		else if (bg != null)
		{
			_Tile = null;
			this.bg = bg;
		}
		else
		{
			throw new System.Exception("tile event has both tile and BG type");
		}
		collectType = cType;
		pos = position;
	}

	public GridCellBG background
	{
		set { bg = value; }
		get { return bg; }
	}

	public string type
	{
		get
		{ 
			return mEventType; 
		}
	}
	
	public Transform target
	{
		get
		{ 
			return mTarget; 
		}
	}

	/// <summary>
	/// Setting a tile clears the background so only one is held, but setting background leaves any
	/// tile in place.
	/// </summary>
	public Tile tile 
	{ 
		set
		{
			bg = null;
			_Tile = value;
		}
		get { return _Tile; }
	}
	
	public Vector3 pos { get; set; }
	
	public TileBase.CollectType collectType { get; set; }


	public Transform targetParent
	{
		get
		{ 
			// Requires a target that has a parent; an event built without a target has none.
			return mTarget.parent.transform;
		}
	}
	
	public string targetPath
	{
		get
		{
			// Example: a target named PlayButton under Panel gives "Panel.PlayButton".
			return targetParent.name + "." + target.name;
		}
	}
	
	public List<string> data
	{
		get
		{ 
			return mDataList;
		}
	}
};

public class GameEvent : BaseEvent
{
	public GameEvent (string eventType, Transform targetObject = null, List<string> dataList = null)
		: base(eventType, targetObject, dataList)
	{
	}
}

public class InteractiveEvent : BaseEvent
{	
	public const string ON_CLICK = "OnClick";
	public const string ON_PRESS = "OnPress";
	public const string ON_DRAG = "OnDrag";

	public InteractiveEvent(string eventType, Transform targetObject, List<string> dataList = null)
		: base(eventType, targetObject, processDataBeforeBase(dataList))
	{
	}

	public static List<string> processDataBeforeBase(List<string> dataList = null)
	{
		if (dataList != null)
		{
		}
		
		return dataList;
	}
};
