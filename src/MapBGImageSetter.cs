/*
 * Loads a map background sprite from Resources into _BG, either at once or with a coroutine that
 * then dispatches a "SceneAssetDone" event and drops all listeners.
 */
using System.Collections.Generic;
using System.Collections;
using System.Text.RegularExpressions;

using UnityEngine;

public class MapBGImageSetter : EventDispatcher
{
	public SpriteRenderer	_BG;
	public UIDragCamera		dragCam;
	
	string	_Path;
	bool	_Ready;

	IBaseEvent completeEvent;
	
	public bool ready { get { return _Ready; } }
	
	void Awake()
	{
		completeEvent = new BaseEvent("SceneAssetDone", transform );
		
	}

	public void setupDraggableCamera(UIDraggableCamera draggableCamera)
	{
		dragCam.draggableCamera = draggableCamera;
	}
	
	public void load( bool synch )
	{
		if( _Ready ) return;

		string regex = string.Empty;
		// Uses the first run of digits in the GameObject name, so "Map12" loads "Map/med/MAP_12".
		regex += Regex.Match(name,@"\d+");

		_Path = "Map/med/MAP_" + regex; 

		if ( synch == false )
		{
			StartCoroutine( LoadTexture() );
		}
		else
		{
			_BG.sprite = (Sprite)Resources.Load<Sprite>( _Path );
			// This path sets ready but dispatches no event.
			_Ready = true;
		}
	}
	
	IEnumerator LoadTexture() {
		ResourceRequest request = Resources.LoadAsync<Sprite>(_Path);
		yield return request;
		_BG.sprite = request.asset as Sprite;
		_Ready = true;
		dispatch( completeEvent );
		removeAllEventListeners();
	}
}
