/*
 * Builds a vertically scrolling level map by loading one prefab per configured map view, stacking
 * them 4600 units apart and collecting their level buttons and roadblock buttons into
 * index-ordered lists. It then marks which levels are playable, shows active roadblocks and fog,
 * and places the player's and friends' portraits from cached or server-fetched friend data. Start
 * runs HasTopLimit and then doAdjustScreen, which constructs the map before progression and
 * friends are applied, so _ButtonList is filled before Start reads it for the unlock animation.
 * Each frame, Update handles touch raycasts, the portrait's waypoint walk, roadblock expiry and
 * the sale button, and LateUpdate re-clamps the camera. The saved camera position and the last
 * portrait progress are static, so they carry over to later instances of the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Facebook;
using com.valnoza.config.generated;
using SimpleJSON;
using com.valnoza.services;
using com.valnoza.services.account;

public class ProgressionView : ViewBase
{
	/// <summary>
	/// Seconds for the linear iTween camera move in moveCameraToUnlockedMap.
	/// </summary>
	private const float CAMERA_MOVE_DURATION = 3.5f;
	/// <summary>
	/// Added to a level button's position to make each waypoint of the player's portrait path, so
	/// the portrait travels 150 units above the buttons.
	/// </summary>
	public static readonly Vector3 FB_PLAYER_BUTTON_OFFSET = new Vector3(0,150,0);

	//Scene Macroscopic Positions
	private static Vector3? _CamOnMapPos = null;
	
	/// <summary>
	/// Buttons inside a map container are looked up by this prefix plus the 1-based level number,
	/// e.g. "Button21".
	/// </summary>
	public const string BUTTON = "Button";
	public const string ROADBLOCK = "RoadBlock";
	/// <summary>
	/// constructMap appends the 1-based map index to this Resources path, e.g. map 2 loads
	/// "Prefabs/MapView2".
	/// </summary>
	public const string MAP_VIEW_PREFIX = "Prefabs/MapView";//Prefabs/MapView1
	private const float ROADBLOCK_DEFAULT_TIME = 180f;
	
	
	//Scene Level Elements
	public List<RoadBlockButton> _RoadBlockList;
	/// <summary>
	/// Button of the currently active roadblock, or null when none is active; set in
	/// setupExistingRoadBlocks and refreshed by roadBlockMessage.
	/// </summary>
	public RoadBlockButton _RoadBlockButton;
	/// <summary>
	/// Its scale is set to zero to freeze dragging while popups are open or the view is
	/// auto-returning to a game, and back to one otherwise.
	/// </summary>
	public UIDraggableCamera _DragCam;
	public StarterPackButton _StarterPackButton;
	public SalesButton _SalePackButton;
	public PostPaywallScreen _PostPaywallScreen;
	public FeaturedCharacterScreen _FeaturedCharacter;
	public Camera _Camera;
	public GameObject _ScrollView;
	public GameObject _NGUIMapStaticPanel;
	public SettingsButtonMap _SettingsButtonMap;
	public GameObject FacebookMapMelodyPrefab;
	public GameObject FacebookMapOtherUserPrefab;
	public DynamicWWWImage dynamicImage;
	
	/// <summary>
	/// One container per instantiated map prefab, in map order.
	/// </summary>
	private List<MapElemsContainer> _ContainersList = new List<MapElemsContainer>();
	private List<MapViewsEntry> _MapImageEntryList;
	/// <summary>
	/// Level buttons from all maps in play order, so list index equals the 0-based level ID; the
	/// button at index i shows the text i+1.
	/// </summary>
	private List<LevelButton> _ButtonList;
	/// <summary>
	/// Background setters in map order; later constructMap calls reuse them to reposition the maps
	/// instead of loading the prefabs again.
	/// </summary>
	private List<MapBGImageSetter> _BGList;
	
	/// <summary>
	/// Button whose unlock animation Update drives each frame until its update() returns true.
	/// </summary>
	private LevelButton _AnimatedButton;
	
	/// <summary>
	/// Object hit when a touch began; a click only fires if the touch ends on this same object.
	/// </summary>
	private GameObject _TouchStart;
	private RaycastHit[] _RaycastHit;

	[Header("UILabel")]
	public Color activelevelcolor;
	public Color inactivelevelcolor;
	
	//Facebook FB Friend Animations
	private const int LAST_FB_IMAGE_PROGRESS_NOT_INITED = -100;
	/// <summary>
	/// Level index where the player's portrait was last shown with online data (the second field is
	/// the offline counterpart); the sentinel means there is no previous position, so the portrait
	/// is placed without animating.
	/// </summary>
	private static int _SLastFBImageProgress = LAST_FB_IMAGE_PROGRESS_NOT_INITED;
	private static int _SLastGirlImageProgress = LAST_FB_IMAGE_PROGRESS_NOT_INITED;
	/// <summary>
	/// Path points for the player's portrait, walked in Update with iTween.PointOnPath.
	/// </summary>
	private Vector3[] _PlayerFBImageWaypoints;
	private Transform _PlayerButton;
	/// <summary>
	/// Progress along the path: 0 to 1 moves the portrait, 1 to 1.2 is a short hold before the game
	/// may be started.
	/// </summary>
	private float _WaypointPrc;
	/// <summary>
	/// At speed 1 the path takes about one second; at 0.6, used when returning straight to a game,
	/// it takes about 1.7 seconds.
	/// </summary>
	private float waypointSpeed { get { return (PostGamePopup._BackToGameAfterProgression ? .6f : 1); } }

	
	/// <summary>
	/// Set after the first constructMap call so later calls only reposition the existing maps.
	/// </summary>
	private bool _MapConstructed;
	/// <summary>
	/// Lowest allowed camera local Y, -1500 divided by the orthographic size; e.g. size 2 gives
	/// -750.
	/// </summary>
	private float _MapImageStartOffset;
	private float _LastCamY;
	/// <summary>
	/// Cached TopLimit object whose local Y is the highest allowed camera position.
	/// </summary>
	private GameObject _TopLimit;
	private Camera cam;

	/// <summary>
	/// Set by the first ProgressionView to run Start; static handlers such as escapeClicked reach
	/// the screens through it.
	/// </summary>
	public static ProgressionView instance;

	void Start()
	{
		if(instance == null)
			instance = this;
		_SettingsButtonMap.gameObject.transform.localScale = Vector3.one * ScreenSizer.smallWidthScale;
		
		// Finds the top limit before doAdjustScreen so the camera clamping there can use it.
		HasTopLimit();
		// Builds the map and applies progression, which fills _ButtonList for the unlock check
		// below.
		doAdjustScreen();
		capScroll();
		Debug.Log("ProgressionView Start(). lastCompletedLevelID: " + GeneralManager.lastCompletedLevelID);
		
		cam = Camera.main.GetComponent<Camera>();
		_PostPaywallScreen.gameObject.SetActive(false);
		_FeaturedCharacter.gameObject.SetActive(false);
		// With no level completed yet, the first_level preference is set to 1 once and left as is
		// afterwards.
		if(GeneralManager.lastCompletedLevelID == -1)
		{
			if(PlayerPrefs.GetInt("first_level", 0) == 0)
			{
				PlayerPrefs.SetInt("first_level", 1);
			}
		}

		// Plays the unlock animation for the level after the last completed one, only if it
		// exists; e.g. lastCompletedLevelID 4 picks button index 5, which is set inactive so its
		// animation can reveal it.
		if(GeneralManager.showLevelUnlock && GeneralManager.lastCompletedLevelID > -1 && (GeneralManager.lastCompletedLevelID + 1) < _ButtonList.Count)
		{
			// Clearing the flag makes the unlock animation play only once.
			GeneralManager.showLevelUnlock = false;
			_AnimatedButton = _ButtonList[GeneralManager.lastCompletedLevelID + 1];
			_AnimatedButton.active = false;
		}
		else
		{
			_AnimatedButton = null;
		}
		
		if(!HandleServerRequestsHTTP.NetworkAccess)
		{
			NoConnectionPopper.show(1, 2f);
		}
	}

	void LateUpdate()
	{
		capScroll();
	}

	void Update()
	{
		//Update Player FB Button portrait waypoints
		if (_PlayerFBImageWaypoints != null && _PlayerFBImageWaypoints.Length > 0 && _WaypointPrc < 1.2f && _PlayerButton != null && !SceneLoader.FadeActive && !PopupManager.instance.isPopupOpen())
		{
			// The outer check stops at 1.2, so after the increment pushes progress past 1.2 this
			// block runs one last time and never again for this path.
			_WaypointPrc += Time.deltaTime * waypointSpeed;
			if (_WaypointPrc <= 1)
			{
				// Positions are only written up to progress 1; between 1 and 1.2 the portrait
				// rests at the end of the path.
				_PlayerButton.localPosition = iTween.PointOnPath(_PlayerFBImageWaypoints, _WaypointPrc); //linear
			}
			else if(_WaypointPrc > 1.2f)
			{
				// Starts the next game session once after the hold, only when the view is
				// returning straight to a game.
				if(PostGamePopup._BackToGameAfterProgression)
				{
					GeneralManager.StartGameSession();
				}
			}
		}

		// Map input is ignored while the view is returning straight to a game.
		if(!PostGamePopup._BackToGameAfterProgression)
		{
			handleInput();
		}
		
		if (GeneralManager.isCurrentlyRoadBlocked() == true)
		{
			//If Roadblock Time Unlock Date/Time is in the past
			if (GeneralManager.getRoadblockUnlockDateTime().CompareTo(TimeManager.Now()) < 0)
			{
				// Also close the roadblock popup if it is currently open
				if (PopupManager.instance.getOpenPopupOfType<RoadBlockPopup>() != null)
					PopupManager.instance.closePopupImmediate();
				GeneralManager.removeCurrentRoadblock("expired");
			}
		}
		
		// The animated button is dropped once its update() reports the animation finished.
		if (_AnimatedButton != null && _AnimatedButton.update())
		{
			_AnimatedButton = null;
		}
		
		// Toggles the sale button only when its state differs from whether a sale exists, so it is
		// not reset every frame.
		if (Sales.instance.hasSale() != _SalePackButton.isActive)
		{
			_SalePackButton.setActive(!_SalePackButton.isActive);
		}
	}
	
	
	/// <summary>
	/// map1 is 1-based. pos1 is the Y of the world's first level button (LevelIdStart is treated as
	/// 1-based) and pos2 the Y of the next one; e.g. LevelIdStart 21 reads buttons 20 and 21, and
	/// falls back to button 20 for both when 21 is past the end.
	/// </summary>
	public void SetCameraPositions(int map1)
	{
		_DragCam.pos1 = _ButtonList[Config.Instance.WorldsManager.All[(map1-1)].LevelIdStart - 1].transform.localPosition.y;
		
		if (Config.Instance.WorldsManager.All[(map1-1)].LevelIdStart < _ButtonList.Count)
			_DragCam.pos2 = _ButtonList[Config.Instance.WorldsManager.All[(map1-1)].LevelIdStart].transform.localPosition.y;
		else
			_DragCam.pos2 = _ButtonList[Config.Instance.WorldsManager.All[(map1-1)].LevelIdStart - 1].transform.localPosition.y;
	}

	/// <summary>
	/// The first call loads MapView1..N, parents each under the scroll view, stacks them and
	/// extracts their buttons; later calls only move the existing backgrounds. Both paths end by
	/// centring the camera.
	/// </summary>
	private void constructMap()
	{
		_MapImageStartOffset = -1500f / _Camera.orthographicSize;
		if (!_MapConstructed)
		{
			_MapImageEntryList = Config.Instance.MapViewsManager.All;
			_ButtonList = new List<LevelButton>(150);
			_RoadBlockList = new List<RoadBlockButton>(7);
			_BGList = new List<MapBGImageSetter>(3);
			
			Transform scrollTransform = (_ScrollView).transform;
			// The loop index is 1-based to match the prefab names and getMapPosition.
			for (int i = 1; i <= _MapImageEntryList.Count ; i++)
			{
				GameObject instance = Resources.Load<GameObject>(MAP_VIEW_PREFIX + i);
				GameObject newElem = (GameObject)Instantiate(instance);
				
				MapBGImageSetter mbis = newElem.GetComponent<MapBGImageSetter>();
				mbis.setupDraggableCamera(_DragCam);
				_BGList.Add(mbis);
				
				// The scale is reset after parenting so the map keeps unit scale inside the scroll
				// view.
				newElem.transform.parent = scrollTransform;
				newElem.transform.localScale = Vector3.one;
				newElem.transform.localPosition = getMapPosition(i);
				
				MapElemsContainer elemsContainer = newElem.GetComponent<MapElemsContainer>();
				_ContainersList.Add(elemsContainer);
				
				// Buttons are appended across maps, so each map continues the level numbering
				// where the previous one stopped.
				extractButtonsFromMapPrefab(newElem.name, elemsContainer, i, _NGUIMapStaticPanel);
			}
		}
		else
		{
			for (int i = 0; i < _MapImageEntryList.Count; i++)
			{
				GameObject newElem = _BGList[i].gameObject;
				newElem.transform.localPosition = getMapPosition(i+1);
			}
		}
		centerMapOnPlayer();
		_MapConstructed = true;
	}


	/// <summary>
	/// Escape closes, in this priority, all open popups, then the featured character screen, then
	/// the post-paywall screen, and only when none is showing asks whether to quit.
	/// </summary>
	public static void escapeClicked()
	{
		HiddenBuildInfoButton.close();
		if(PopupManager.instance.isPopupOpen())
		{
			PopupManager.instance.closeAllPopups();
		}
		else if(FeaturedCharacterScreen.IsOnScreen)
		{
			instance._FeaturedCharacter.Close();
		}
		else if(PostPaywallScreen.IsOnScreen)
		{
			instance._PostPaywallScreen.Close();
		}
		else
		{
			quiteGamePopup();
		}
	}
	
	public static void quiteGamePopup()
	{
		// The last argument, quiteGame, is the callback that quits the application.
		QuitLevelPopup p = PopupManager.instance.openPopup<QuitLevelPopup>("Popups/QuitGamePopup");
		p.setParams(TextManager.Instance.getText("TID_CONFIRM_EXIT_TITLE"), 
		            TextManager.Instance.getText("TID_CONFIRM_EXIT_DESC"),
		            "melody_sad",
		            TextManager.Instance.getText("TID_QUIT_GAME_NO"),
		            TextManager.Instance.getText("TID_QUIT_GAME_YES"),
		            null,
		            quiteGame);
	}
	
	public static void quiteGame(PopupBase p)
	{
		Application.Quit();
	}
		
	/// <summary>
	/// Reverts the player's map portrait to the single-player image and destroys every friend
	/// frame; returns early if the portrait or its image component cannot be found.
	/// </summary>
	public static void DisconnectFacebook()
	{
		GameObject temp = GameObject.Find("FacebookMapMelody(Clone)");
		if(temp == null)
		{
			return;
		}

		DynamicWWWImage d = temp.GetComponent<DynamicWWWImage>();
		if(d == null)
		{
			return;
		}

		d.loadSinglePlayerImage();

		GameObject[] friends = GameObject.FindGameObjectsWithTag("FBFriendFrame");
		foreach(GameObject friend in friends)
		{
			Destroy(friend);
		}
	}


	/// <summary>
	/// With no saved position, or when returning straight to a game, the camera is centred on the
	/// next level to play; otherwise it returns to the position saved by handleInput.
	/// </summary>
	private void centerMapOnPlayer()
	{
		if (_CamOnMapPos == null || PostGamePopup._BackToGameAfterProgression)
		{
			//We should start fixed in this respective LEvel
			if (PopupManager.instance.isPopupOpen() || PostGamePopup._BackToGameAfterProgression) 
			{
				// Dragging is frozen while a popup is open or the view is returning to a game.
				_DragCam.scale = Vector2.zero;
			}
			_CamOnMapPos = null;
			// Next level to play, clamped to the list; e.g. lastCompletedLevelID -1 gives button 0
			// and 9 gives button 10.
			int playerLevelIndex = Mathf.Clamp( GeneralManager.lastCompletedLevelID+1, 0, _ButtonList.Count-1 );
			LevelButton tempButton = _ButtonList[playerLevelIndex];

			if (tempButton != null)
			{
				// Converting to scroll-view space lets X be zeroed so the camera is horizontally
				// centred, then converts back to world space.
				Vector3 tempPos = _ScrollView.transform.InverseTransformPoint(tempButton.transform.position);
				tempPos.x = 0;
				_Camera.transform.position = _ScrollView.transform.TransformPoint(tempPos);
				_MapImageStartOffset = -1500f / _Camera.orthographicSize;
				
				//Y Capping
				if (HasTopLimit())
				{
					Vector3 loc = _Camera.transform.localPosition;
					// Keeps the camera Y between the map start offset and the top limit.
					loc.y = Math.Min(Math.Max(loc.y,_MapImageStartOffset), _TopLimit.transform.localPosition.y);
					_Camera.transform.localPosition = loc;
				}
			}
			Debug.LogWarning("primero");
		}
		else //We should start in the latest camera position
		{
			// The saved position is stored in scroll-view local space, so it is converted back to
			// world space here.
			_Camera.transform.position = _ScrollView.transform.TransformPoint(_CamOnMapPos.Value);
			Debug.LogWarning("segundo");
		}
		
		capScroll();
	}

	private Vector2 getMapPosition(int index)
	{
		// Maps stack upward by 4600 units: index 1 sits at Y 0, index 2 at 4600.
		Vector2 toRet = new Vector2(0, (index - 1) * 4600f);
		return toRet;
	}
	
	/// <summary>
	/// Clamps camera Y between the start offset and the top limit when one exists, and X between
	/// ±(400 / size - 400); e.g. size 0.5 allows -400 to 400, while size 1 locks X at 0.
	/// </summary>
	private void capScroll()
	{
		if (HasTopLimit())
		{
			_MapImageStartOffset = -1500f / _Camera.orthographicSize;
			//Y Capping
			Vector3 loc = _Camera.transform.localPosition;
			loc.y = Math.Min(Math.Max(loc.y,_MapImageStartOffset), _TopLimit.transform.localPosition.y);
			_Camera.transform.localPosition = loc;
		}
		
		//X Capping
		float clampedX = Mathf.Clamp(_Camera.transform.localPosition.x, -400 / _Camera.orthographicSize + 400, 400 / _Camera.orthographicSize - 400);
		Vector3 pos = _Camera.transform.localPosition;
		pos.x = clampedX;
		_Camera.transform.localPosition = pos;
	}
	
	/// <summary>
	/// Lazily finds the TopLimit, reparents it under this view and caches it; while none exists it
	/// returns false and searches again on every call.
	/// </summary>
	private bool HasTopLimit()
	{
		if(_TopLimit == null)
		{
			TopLimit tl = UnityUtil.findInstanceOfType<TopLimit>();
			if (tl != null) 
			{
				_TopLimit = tl.gameObject;
				_TopLimit.transform.SetParent(gameObject.transform);
				return true;
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// Both progress markers go back to the sentinel, so the next placement puts portraits directly
	/// on their level.
	/// </summary>
	public static void resetMapProgressAnimVars()
	{
		_SLastFBImageProgress = LAST_FB_IMAGE_PROGRESS_NOT_INITED;
		_SLastGirlImageProgress = LAST_FB_IMAGE_PROGRESS_NOT_INITED;
	}
	
	/// <summary>
	/// Setting both markers to the level makes the next placement at that level skip the path
	/// animation.
	/// </summary>
	public static void setMapProgressAnimVars(int levelID)
	{
		_SLastFBImageProgress = levelID;
		_SLastGirlImageProgress = levelID;
	}


	/// <summary>
	/// Reads only the first touch; with no touches the phase stays Stationary and the position
	/// zero, so a ray is still cast and the camera position is still saved.
	/// </summary>
	private void handleInput()
	{
		if (PopupManager.instance.isPopupOpen() || PostGamePopup._BackToGameAfterProgression) 
		{
			_DragCam.scale = Vector2.zero;
			return;
		}
		
		if (cam == null) cam = Camera.main.GetComponent<Camera>();
		_DragCam.scale = Vector2.one;
		TouchPhase touchPhase = TouchPhase.Stationary;
		Vector2 inputPosition = Vector2.zero;
		
		if (Input.touchCount > 0)
		{
			touchPhase = Input.touches[0].phase;
			inputPosition = Input.touches[0].position;
		}

		Vector3 temp;
		// Moving or cancelled touches are left to the drag camera and skip raycasting.
		if (_Camera != null && touchPhase != TouchPhase.Moved && touchPhase != TouchPhase.Canceled)
		{
			Ray ray = _Camera.ScreenPointToRay(inputPosition);
			_RaycastHit = Physics.RaycastAll(ray);

			// Only proceeds when more than one collider is hit; a single hit is ignored.
			if (_RaycastHit.Length > 1)
			{
				GameObject selectedGO = null;
				for (int i = 0, max = _RaycastHit.Length; i < max; i++)
				{
					GameObject tempGO = _RaycastHit[i].collider.gameObject;
					
					// if we hit an UI we can stop bubling here.
					if (tempGO.CompareTag("UI"))
					{
						selectedGO = null;
						break;
					}
					else if (tempGO.CompareTag("MapTouch"))
					{
						selectedGO = tempGO;
					}
					else if (tempGO.CompareTag("MapAnim"))
					{
						selectedGO = tempGO;
					}
				}
				
				if (selectedGO != null)
				{
					// start touch
					if (touchPhase == TouchPhase.Began)
					{
						_TouchStart = selectedGO;
					}
					
					// end touch
					if (touchPhase == TouchPhase.Ended)
					{
						// A click fires only when the touch began and ended on the same object.
						if (_TouchStart == selectedGO)
						{
							if (selectedGO.CompareTag("MapAnim"))
							{
								MapTouchAnimation mta = selectedGO.GetComponent< MapTouchAnimation >();
								mta.touched();
								// Returning here skips clearing _TouchStart and saving the camera
								// position for this frame.
								return;
							}
							else
							{
								UnityEngine.Object p = null;
								// Broadcasts OnClick to the selected object; objects without a
								// receiver are ignored.
								selectedGO.SendMessage("OnClick", p, SendMessageOptions.DontRequireReceiver);
							}
							
							_TouchStart = null;
						}
					}
				}
			}
			
			// Saves the camera position in scroll-view space on every non-moving frame so
			// centerMapOnPlayer can restore it later.
			temp = _ScrollView.transform.InverseTransformPoint(_Camera.transform.position);
			_CamOnMapPos = temp;
		}
	}

	public void resetCamPosition()
	{
		// The next centerMapOnPlayer will centre on the player's level instead of the saved
		// position.
		_CamOnMapPos = null;
	}



	/// <summary>
	/// Clears the level lists and listeners and removes the pending friend-request callbacks so a
	/// late response does not reach this view.
	/// </summary>
	public override void clean()
	{
		_MapImageEntryList = new List<MapViewsEntry>(1);
		_ButtonList.Clear();
		
		_SettingsButtonMap.clean();
		_SettingsButtonMap.removeAllEventListeners();

		if(GeneralManager.instance != null)
			GeneralManager.instance.removeEventListener("FacebookConnectLogout", updateFriendsOnMap);
		
		HandleServerRequestsHTTP.tryRemoveCallback(mapRequestSuccess);
		HandleServerRequestsHTTP.tryRemoveCallback(mapRequestError);
		
		Debug.Log("Clean Up Ready: ProgressionView");
	}

	public void updateFriendsOnMap(IBaseEvent baseEvent = null)
	{
		// Removes itself from the logout event so it is not registered twice, then uses local data
		// when offline or already updated and asks the server otherwise.
		GeneralManager.instance.removeEventListener("FacebookConnectLogout", updateFriendsOnMap);
		if(!HandleServerRequestsHTTP.NetworkAccess || GeneralManager.IsMapFriendsUpdated)
		{
			setFriendsToMap();
		}
		else
		{
			getFriendsOnMapFromServer();
		}
	}

	
	/// <summary>
	/// Collects Button{n} objects from the container, continuing from the number of buttons already
	/// collected and stopping at the first missing name or at LastLevelID + 1; e.g. if map 1 held
	/// Button1..Button20, map 2 is searched from Button21.
	/// </summary>
	private void extractButtonsFromMapPrefab(String parentName, MapElemsContainer elemsContainer, int mapIndex, GameObject addTo)
	{
		TuningEntry levelTuningEntry = Config.Instance.TuningManager.All[0];
		int maxButtons = int.Parse(levelTuningEntry.LastLevelID) + 1;
		
		Vector3 offset = getMapPosition(mapIndex);
		
		for(int i = _ButtonList.Count + 1; i <= maxButtons; i++)
		{
			string buttonPrefabName = BUTTON + i;
			LevelButton newButton;
			if(elemsContainer.GetButton(buttonPrefabName, out newButton))
			{
				newButton.transform.parent = addTo.transform;
				
				LevelInfo levelInfo = GeneralManager.GetLevelInfo(i-1);
				// Hollow positions are shifted by the map's offset so they are in the same space
				// as the buttons of stacked maps.
				List<Vector3> hollowsPositions = elemsContainer.GetNextHollowPositions(buttonPrefabName, offset);
				newButton.Setup(mapIndex, levelInfo.ObjectiveTypes[0], hollowsPositions);
				
				newButton.gameObject.name = parentName + "." + buttonPrefabName;
				// The id equals the button's list index, i.e. level number minus one, which
				// touchReleaseHandler passes on as the level to start.
				newButton._InteractiveaObject.id = _ButtonList.Count;
				newButton.text = i.ToString();
				_ButtonList.Add(newButton);
			}
			else
			{
				break;
			}
		}
		
		Transform roadBlockButton = elemsContainer._Roadblock;
		// At most one roadblock per map; its index is the number of roadblocks collected so far.
		if (roadBlockButton)
		{
			int roadBlockIndex = _RoadBlockList.Count;
			
			//Create a RoadBlock for this map
			string roadBlockPrefabName = ROADBLOCK + roadBlockIndex;
			
			RoadBlockButton newRoadBlockButton = roadBlockButton.GetComponent<RoadBlockButton>();
			newRoadBlockButton._ViewIndex = mapIndex;
			newRoadBlockButton.gameObject.name = parentName + "." + roadBlockPrefabName;
			newRoadBlockButton.interactiveObject.id = GeneralManager.lastCompletedLevelID + 2;
			
			RoadBlockItem roadBlockitem = roadBlockButton.GetComponent<RoadBlockItem>();
			roadBlockitem._Id = roadBlockIndex;
			
			bool DEBUG = true;
			roadBlockitem._FogArea.SetActive(DEBUG);
			// Fog objects are moved to the static panel so they are no longer children of the map
			// prefab.
			roadBlockitem._FogArea.transform.parent = _NGUIMapStaticPanel.transform;
			roadBlockitem._FogItems.transform.parent = _NGUIMapStaticPanel.transform;
			
			//Add Listener
			newRoadBlockButton.interactiveObject.removeAllEventListeners();
			newRoadBlockButton.interactiveObject.addEventListener("OnClick", checkRoadBlockStatus);
			
			// Roadblocks start hidden; setupExistingRoadBlocks enables the active one.
			newRoadBlockButton.gameObject.SetActive(false);
			_RoadBlockList.Add(newRoadBlockButton);
		}
	}
	
	/// <summary>
	/// Ignored while popups, banners or scene loads are active; opens the roadblock popup only
	/// while the unlock time is still in the future.
	/// </summary>
	public void checkRoadBlockStatus(IBaseEvent baseEvent = null)
	{
		if(PopupManager.instance.isPopupOpen() || PopupManager.instance.isBannerVisible() || SceneLoader.IsLoading)
		{
			return;
		}
		
		if (GeneralManager.isCurrentlyRoadBlocked() == true)
		{
			if (GeneralManager.getRoadblockUnlockDateTime().CompareTo(TimeManager.Now()) > 0)
			{
				PopupManager.instance.openPopup<RoadBlockPopup>("Popups/RoadBlockPopup");
			}
		}
	}
	
	/// <summary>
	/// Buttons up to lastCompletedLevelID + 1 become active with their stars and a click listener;
	/// e.g. 4 activates indices 0 to 5, and the rest stay inactive.
	/// </summary>
	public void setProgressionToMap(IBaseEvent baseEvent = null)
	{
		setupExistingRoadBlocks();
		for(int i = 0; i < _ButtonList.Count; i++)
		{
			LevelButton temp = _ButtonList[i];
			
			if(GeneralManager.lastCompletedLevelID + 1 >= i)
			{
				temp.active = true;
				temp.showAmountStars(GeneralManager.RateProgression(i));
				temp._InteractiveaObject.addEventListener("OnClick", touchReleaseHandler);
			}
			else
			{
				temp.active = false;
			}
		}
		GeneralManager.countTotalStars();
	}
	
	/// <summary>
	/// Enables the active roadblock's button, found by its config Order; if its unlock time has
	/// already passed, removal is scheduled 11 seconds later by method name.
	/// </summary>
	public void setupExistingRoadBlocks()
	{
		_RoadBlockButton = null;
		if (GeneralManager.isCurrentlyRoadBlocked() == true)
		{
			DateTime date = GeneralManager.getRoadblockUnlockDateTime();
			RoadBlocksEntry roadblockEntry = GeneralManager.currentRoadlockEntry;
			Debug.Log("ROADBLOCK ZZ ALREADY BLOCKED " + date + " now: " + System.DateTime.Now);
			
			_RoadBlockButton = _RoadBlockList[roadblockEntry.Order];
			_RoadBlockButton.gameObject.GetComponent<RoadBlockItem>().EnableRBButton();
			_RoadBlockButton.setLevelId(GeneralManager.getActiveRoadBlockLeveId());
			if (date.CompareTo(TimeManager.Now()) <= 0)
			{
				Invoke("delayremoveCurrentRoadblock", 11f);
			}
			
			// Removing before adding keeps a single subscription across repeated calls.
			GeneralManager.instance.removeEventListener("RoadBlockMessageUsed", roadBlockMessage);
			GeneralManager.instance.addEventListener("RoadBlockMessageUsed", roadBlockMessage);
		}
		hideUnnecessearyRoadBlocks();
	}
	
	public void delayremoveCurrentRoadblock()
	{
		GeneralManager.removeCurrentRoadblock("expired");
	}
	
	/// <summary>
	/// Fog is disabled for roadblocks whose level is completed, or is the next level while nothing
	/// is blocked; e.g. a roadblock at LevelId 20 loses fog when lastCompletedLevelID is 20, or 19
	/// with no active block.
	/// </summary>
	private void hideUnnecessearyRoadBlocks()
	{
		//Hide all previous roadblocks
		List<RoadBlocksEntry> allRoadblocks = Config.Instance.RoadBlocksManager.All;
		for (int i = 0; i < allRoadblocks.Count; i++)
		{
			RoadBlocksEntry roadBlockEntry = allRoadblocks[i];
			if (GeneralManager.lastCompletedLevelID >= roadBlockEntry.LevelId || ((GeneralManager.lastCompletedLevelID == (roadBlockEntry.LevelId-1)) && !GeneralManager.isCurrentlyRoadBlocked()))
			{
				RoadBlockItem roadBlockitem = _RoadBlockList[roadBlockEntry.Order].gameObject.GetComponent<RoadBlockItem>();
				roadBlockitem.DisableFog(true);
			}
		}
	}
	
	void roadBlockMessage(IBaseEvent baseEvent = null)
	{
		if (_RoadBlockButton != null)
		{
			_RoadBlockButton.setLevelId(GeneralManager.getActiveRoadBlockLeveId());
		}
	}
	
	/// <summary>
	/// Clears every button's friend frames, then places the player on the last completed level
	/// while its roadblock preference is set, or on the next level otherwise, clamped to the button
	/// list.
	/// </summary>
	public void setFriendsToMap()
	{
		for (int i = 0; i < _ButtonList.Count; i++)
		{
			_ButtonList[i].friendCollection.clear();
		}

		bool roadblocked = PlayerPrefs.GetInt("roadBlock_Active_" + GeneralManager.lastCompletedLevelID, 0) == 1;
		int playerLevelIndex = roadblocked ? GeneralManager.lastCompletedLevelID : GeneralManager.lastCompletedLevelID + 1;
		playerLevelIndex = Mathf.Clamp(playerLevelIndex, 0, _ButtonList.Count-1);

		JSONNode mapData = GeneralManager.GetFriendsOnMapData();
		if (mapData != null)
		{
			// The current Facebook id is preferred, with the stored older id as fallback, to find
			// the player's own entry.
			string playerBFid = !string.IsNullOrEmpty(FacebookConnectHandler.FBUserId) ? FacebookConnectHandler.FBUserId: GeneralManager.GetOldPlayerFBId();
			setFriendsOnline(mapData, playerLevelIndex, playerBFid);
		}
		else
		{
			setFriendsOffline(playerLevelIndex);
		}
	}

	/// <summary>
	/// Each entry is either the player, placed or animated from the last shown level, or a friend,
	/// placed on the level given in the data.
	/// </summary>
	private void setFriendsOnline(JSONNode mapData, int clampedPlayerIndex, string playerBFid)
	{
		int count = mapData.Count;
		for (int i = 0; i < count; i++)
		{
			string friendImg = mapData[i]["friend"]["fb_profile_img_url"].Value;
			string friendId = (string)mapData[i]["friend"]["fb_id"];
			bool isThisPlayer = (friendId == playerBFid);

			if (isThisPlayer)
			{
				// No previous position, or no change, places the portrait directly without a path.
				if (_SLastFBImageProgress == LAST_FB_IMAGE_PROGRESS_NOT_INITED || _SLastFBImageProgress == clampedPlayerIndex)
				{
					_PlayerButton = createFBFrameThisPlayer(_ButtonList[clampedPlayerIndex], friendImg);
				}
				else
				{
					//Fill all positions after the last animation - this will allow you to collect points and start animation from a safe (last place)
					int startIndex = _SLastFBImageProgress;
					List<Vector3> wayPoints = new List<Vector3>();
					// Builds the path from the last shown level to the current one; e.g. from 3 to
					// 5 it adds button 3, the hollows after 3, button 4, the hollows after 4, then
					// button 5, each button lifted by FB_PLAYER_BUTTON_OFFSET.
					while (startIndex <= clampedPlayerIndex && startIndex < _ButtonList.Count)
					{
						int previousIndex = startIndex - 1;
						if (previousIndex >= _SLastFBImageProgress)
						{
							wayPoints.AddRange(_ButtonList[previousIndex].getNextHollowPositions());	//This fences the map points
						}
						LevelButton temp = _ButtonList[startIndex];
						wayPoints.Add(temp.getPosition() + FB_PLAYER_BUTTON_OFFSET);
						startIndex++;
					}
					
					_PlayerFBImageWaypoints = wayPoints.ToArray(); //waypoints
					_WaypointPrc = 0;
					_PlayerButton = createFBFrameThisPlayer(_ButtonList[clampedPlayerIndex], friendImg, _PlayerFBImageWaypoints);
				}
				
				// Remembers where the portrait now is so the next call animates from here.
				_SLastFBImageProgress = clampedPlayerIndex;
			}
			else
			{    
				// Friend entries use their own level from the data; out-of-range levels are logged
				// and skipped.
				clampedPlayerIndex = mapData[i]["level"].AsInt;
				if(clampedPlayerIndex >= 0 && clampedPlayerIndex < _ButtonList.Count)
				{
					createFBFrameOtherPlayer(_ButtonList[clampedPlayerIndex], friendImg);
				}
				else
				{
					Debug.LogWarning("Friend Out of bounds index: " + clampedPlayerIndex);
				}
			}
		}
	}
	
	/// <summary>
	/// Offline version of the placement, using the default image and its own progress marker.
	/// </summary>
	private void setFriendsOffline(int clampedPlayerIndex)
	{
		if (_SLastGirlImageProgress == LAST_FB_IMAGE_PROGRESS_NOT_INITED || _SLastGirlImageProgress == clampedPlayerIndex)
		{
			//Put friend in current level
			int correctIndex = Mathf.Clamp(clampedPlayerIndex, 0, _ButtonList.Count - 1);
			_PlayerButton = createFBFrameThisPlayer(_ButtonList[correctIndex], "default");
		}
		else
		{
			//Fill all positions after the last animation - this will allow you to collect points and start animation from a safe (last place)
			int startIndex = _SLastGirlImageProgress;
			List<Vector3> wayPoints = new List<Vector3>();
			while (startIndex <= clampedPlayerIndex && startIndex < _ButtonList.Count)
			{
				int previousIndex = startIndex - 1;
				if (previousIndex >= _SLastGirlImageProgress)
				{
					wayPoints.AddRange(_ButtonList[previousIndex].getNextHollowPositions());	//This fences the map points
				}
				LevelButton temp = _ButtonList[startIndex];
				wayPoints.Add(temp.getPosition() + FB_PLAYER_BUTTON_OFFSET);
				startIndex++;
			}

			// The path is stored for Update, while the portrait is created from the other-player
			// prefab at the last shown level, clamped, with no path passed.
			_PlayerFBImageWaypoints = wayPoints.ToArray(); //waypoints
			int playerLevel = Mathf.Clamp(_SLastGirlImageProgress, 0, _ButtonList.Count - 1);
			_PlayerButton = createFBFrameOtherPlayer(_ButtonList[playerLevel], "default", null);
		}

		_SLastGirlImageProgress = clampedPlayerIndex;
	}

	/// <summary>
	/// Uses the player's portrait prefab and marks the frame as the player's.
	/// </summary>
	private Transform createFBFrameThisPlayer(LevelButton tempButton, string image, Vector3[] waypoints = null, bool _player = true)
	{
		return createFBFrame(FacebookMapMelodyPrefab, tempButton, image, waypoints, _player);
	}
	
	/// <summary>
	/// Uses the other-player prefab and marks the frame as not the player's.
	/// </summary>
	private Transform createFBFrameOtherPlayer(LevelButton tempButton, string image, Vector3[] waypoints = null, bool _player = false)
	{
		return createFBFrame(FacebookMapOtherUserPrefab, tempButton, image, waypoints, _player);
	}

	/// <summary>
	/// Instantiates the frame under the scroll view, sets its image and registers it with the
	/// button's friend collection.
	/// </summary>
	private Transform createFBFrame(GameObject fbPrefab, LevelButton tempButton, string image, Vector3[] waypoints = null, bool _myplayer = false)
	{
		GameObject friendFrame = (GameObject)Instantiate(fbPrefab, Vector3.zero, Quaternion.identity);

		Transform friendTransform = friendFrame.transform;	
		friendTransform.parent = _ScrollView.transform;
		friendTransform.localScale = Vector3.one;

		FriendButton friendElem = friendFrame.GetComponent<FriendButton>();
		friendElem.setImage(image, -1);
		tempButton.friendCollection.addButton(friendElem);

		// Other players' frames are nudged down 0.025 world units and the player's frame up 0.010.
		if (!_myplayer)
		{
			friendElem.transform.position = new Vector3(friendElem.transform.position.x,friendElem.transform.position.y-0.025f,friendElem.transform.position.z);
		}
		else if (_myplayer)
		{
			friendElem.transform.position = new Vector3(friendElem.transform.position.x,friendElem.transform.position.y+0.010f,friendElem.transform.position.z);
		}


		// The last waypoint's Y is replaced in place with the collection's Y, which also changes
		// the array held in _PlayerFBImageWaypoints.
		if (waypoints != null)
		{
			float yPos = tempButton.friendCollection.getPositionY();
			waypoints[waypoints.Length - 1].y = yPos;
		}
		
		return friendTransform;
	}


	/// <summary>
	/// The clicked object's id is the level index. An active roadblock at or before that level
	/// opens the roadblock popup, no hearts left opens the heart shop, and otherwise the pre-game
	/// popup opens.
	/// </summary>
	private void touchReleaseHandler(IBaseEvent baseEvent = null)
	{
		if (PostGamePopup._BackToGameAfterProgression) return;

		if(PopupManager.instance.isPopupOpen() || PopupManager.instance.isBannerVisible() || SceneLoader.IsLoading || PostPaywallScreen.IsOnScreen || FeaturedCharacterScreen.IsOnScreen )
		{
			return;
		}

		if(baseEvent != null)
		{
			int id = baseEvent.target.GetComponent<InteractiveObject>().id;
			GeneralManager.instance.levelIDToStart = id;
			Debug.Log("Click id: " + GeneralManager.instance.levelIDToStart);
			
			bool isCurrentlyRoadBlocked = GeneralManager.isCurrentlyRoadBlocked();
			if (isCurrentlyRoadBlocked && GeneralManager.currentRoadlockEntry.LevelId <= id)
			{
				PopupManager.instance.openPopup<RoadBlockPopup>("Popups/RoadBlockPopup");
			}
			else if (HeartManager.instance.getHeartsRemaining() < 1)
			{
				if (PopupManager.instance.isPopupOpen() == false && SceneLoader.IsLoading == false)
				{
					GeneralManager.OpenHeartShop(false);
				}
			}
			else if(!PostGamePopup._BackToGameAfterProgression)
			{
				PopupManager.instance.openPopup<PreGamePopup>("Popups/PreGamePopup");
			}
		}
	}

	/// <summary>
	/// Without a player uid no request is sent and the map is drawn from the locally stored friend
	/// data.
	/// </summary>
	private void getFriendsOnMapFromServer()
	{
		if (string.Empty.Equals(GeneralManager.GetPlayerUid()))
		{
			setFriendsToMap();
		}
		else
		{
			GetFriendsOnMapRequest request = new GetFriendsOnMapRequest(GeneralManager.GetPlayerUid());
			HandleServerRequestsHTTP.sendRequest(request, mapRequestSuccess, mapRequestError, true);	
		}
	}

	/// <summary>
	/// Only a GetFriendsOnMapResponse is used: it stores the data, redraws the friends and marks
	/// them updated so later calls use the cached data.
	/// </summary>
	private void mapRequestSuccess(ServiceResponse response)
	{
		GetFriendsOnMapResponse r = response as GetFriendsOnMapResponse;
		if(r != null)
		{
			GeneralManager.SetFriendsOnMapData(r._Data);
			setFriendsToMap();
			GeneralManager.IsMapFriendsUpdated = true;
		}	
	}
	
	private void mapRequestError(ServiceResponse response)
	{
		// Only logs; no friend frames are drawn for this request.
		Debug.LogError("mapRequestError");
	}



	/// <summary>
	/// Closes the open popup and, when a roadblock is active, loads the post-paywall theme with
	/// this view and that roadblock's item.
	/// </summary>
	public void removeCurrentRoadblock()
	{
		PopupManager.instance.closePopupImmediate();
		{
			RoadBlocksEntry roadblockEntry = GeneralManager.currentRoadlockEntry;
			if (roadblockEntry != null) 
			{
				RoadBlockItem roadBlockitem = _RoadBlockList[roadblockEntry.Order].gameObject.GetComponent<RoadBlockItem>();
				_PostPaywallScreen.LoadPostPaywallTheme(roadblockEntry.Id, this, roadBlockitem);
			}
		}
	}

	/// <summary>
	/// Redraws the friends, starts the camera scroll, then disables the fog without the instant
	/// flag used in hideUnnecessearyRoadBlocks.
	/// </summary>
	public void DisableFogEffect(RoadBlockItem rbItem)
	{
		setFriendsToMap();
		moveCameraToUnlockedMap();
		rbItem.DisableFog(false);
	}

	/// <summary>
	/// Targets 500 units above the next level button in scroll-view space with X zeroed, and tweens
	/// only the camera's world Y over 3.5 seconds.
	/// </summary>
	private void moveCameraToUnlockedMap()
	{
		int playerLevelIndex = Mathf.Clamp(GeneralManager.lastCompletedLevelID + 1, 0, _ButtonList.Count - 1);
		LevelButton tempButton = _ButtonList[playerLevelIndex];
		
		if (tempButton != null)
		{
			Vector3 tempPos = _ScrollView.transform.InverseTransformPoint(tempButton.transform.position);
			tempPos.x = 0;
			tempPos.y += 500;

			Vector3 finalPoint = _ScrollView.transform.TransformPoint(tempPos);
			iTween.MoveTo(_Camera.gameObject, iTween.Hash("y", finalPoint.y, "time", CAMERA_MOVE_DURATION, "easetype", iTween.EaseType.linear));
		}
	}

	public void setEnabled(bool _enabled)
	{
		_SettingsButtonMap.setEnabled(_enabled);
	}

	/// <summary>
	/// Order matters: the map is built first so capScroll, setProgressionToMap and
	/// updateFriendsOnMap have buttons to work with; the settings anchor runs once.
	/// </summary>
	private void doAdjustScreen()
	{
		_ScrollView.transform.localScale = Vector3.one * 1f;

		constructMap();
		UIAnchor anchor = _SettingsButtonMap.GetComponent< UIAnchor >();
		anchor.enabled = true;
		anchor.runOnlyOnce = true;
		capScroll();
		setProgressionToMap();
		updateFriendsOnMap();

		Vector3 tempMapPos = getMapPosition(_MapImageEntryList.Count);
		
		// The pack buttons are repositioned after the map and anchors are set up.
		_StarterPackButton.reposition();
		_SalePackButton.reposition();

	}
	
	public void adjustOrientation(bool first)
	{
	}
}
