using System;
using System.Collections.Generic;
using System.Reflection;
using com.valnoza.config.generated;
using UnityEngine;

public static partial class SceneBuilders
{
	/// <summary>ProgressionView stacks the map views this far apart; a view's art spans half of it each way.</summary>
	const float MAP_VIEW_HEIGHT = 4600f;
	const float MAP_VIEW_WIDTH = 1400f;
	const float LEVEL_BUTTON_SIZE = 160f;

	static GameObject _FacebookMapMelodyPrefab;
	static GameObject _FacebookMapOtherUserPrefab;

	/// <summary>
	/// The map: "UI Root" with ProgressionView, the map camera (main, and the
	/// UI camera that popups and the top bar hang under) with the HUD, the scroll view and the
	/// static panel that receive the map views and their buttons, and the TopLimit marker.
	/// </summary>
	static void BuildMap()
	{
		GameObject uiRoot = Go(GlobalScope.UI_ROOT_NAME);
		Add<UIRoot>(uiRoot, r => { r.scalingStyle = UIRoot.Scaling.FixedSize; r.manualHeight = 2048; });
		Add<GlobalScope>(uiRoot);

		// NGUI's camera sees from -10 to 10 around itself, so it hits the UI lying at z 0.
		GameObject camera = Go("Camera", uiRoot);
		Camera cam = AddCamera(camera, 1f, true);
		cam.nearClipPlane = -10f;
		cam.farClipPlane = 10f;
		UIDraggableCamera dragCam = Add<UIDraggableCamera>(camera);
		Add<NGUIDragDelivery>(camera);

		// The HUD's places on the 1154 x 2048 screen (their UIAnchors would put them there).
		GameObject hud = Go("HudCamera", camera);
		SalesButton sales = HudButton<SalesButton>(hud, "SalesButton", new Vector3(470f, 450f, 0f));
		StarterPackButton starterPack = HudButton<StarterPackButton>(hud, "StarterPackButton", new Vector3(470f, 700f, 0f));
		SettingsButtonMap settings = MapSettingsButton(hud, new Vector3(-470f, -910f, 0f));
		GameObject totalStars = Go("TotalStars", hud);
		Add<UILabel>(totalStars);
		Add<TotalStarScript>(totalStars);
		totalStars.transform.localPosition = new Vector3(-470f, 780f, 0f);

		GameObject paywall = Go("PostPaywallScreen", camera);
		Add<BoxCollider>(paywall, c => c.size = new Vector3(2048f, 2048f, 1f));
		PostPaywallScreen paywallScreen = Add<PostPaywallScreen>(paywall);
		GameObject featured = Go("FeaturedCharacterScreen", camera);
		Add<BoxCollider>(featured, c => c.size = new Vector3(2048f, 2048f, 1f));
		FeaturedCharacterScreen featuredScreen = Add<FeaturedCharacterScreen>(featured);

		GameObject scrollView = Go("ScrollView", uiRoot);
		GameObject staticPanel = Go("NGUIMapStaticPanel", uiRoot);
		Add<UIPanel>(staticPanel);

		// The camera's y stops here: half a screen below the top of the last map with levels.
		GameObject topLimit = Go("TopLimit", uiRoot);
		Add<TopLimit>(topLimit);
		int mapsWithLevels = Config.Instance.WorldsManager.All.FindLastIndex(w => w.LevelIdStart < GeneralManager.LevelCount) + 1;
		topLimit.transform.localPosition = new Vector3(0f, (mapsWithLevels - 1) * MAP_VIEW_HEIGHT + MAP_VIEW_HEIGHT / 2f - 1024f, 0f);

		Add<ProgressionView>(uiRoot, v =>
		{
			v._Camera = cam;
			v._DragCam = dragCam;
			v._ScrollView = scrollView;
			v._NGUIMapStaticPanel = staticPanel;
			v._SettingsButtonMap = settings;
			v._SalePackButton = sales;
			v._StarterPackButton = starterPack;
			v._PostPaywallScreen = paywallScreen;
			v._FeaturedCharacter = featuredScreen;
			v.FacebookMapMelodyPrefab = FacebookFramePrefab(ref _FacebookMapMelodyPrefab, "FacebookMapMelody");
			v.FacebookMapOtherUserPrefab = FacebookFramePrefab(ref _FacebookMapOtherUserPrefab, "FacebookMapOtherUser");
			v.activelevelcolor = Color.white;
			v.inactivelevelcolor = Color.gray;
		});

		uiRoot.SetActive(true);
	}

	/// <summary>"HudCamera.&lt;name&gt;": a HUD button with its "Label", found by TextButton's path.</summary>
	static T HudButton<T>(GameObject hud, string name, Vector3 position) where T : MonoBehaviour
	{
		GameObject button = Go(name, hud);
		button.tag = "UI";
		Add<BoxCollider>(button, c => c.size = new Vector3(200f, 200f, 1f));
		Add<InteractiveObject>(button);
		Add<UIAnchor>(button);
		Add<UILabel>(Go("Label", button));
		button.transform.localPosition = position;
		return Add<T>(button);
	}

	/// <summary>
	/// The settings button and its "SideBar" of "Parent.Child" buttons; the music and sound
	/// toggles call back as their onChange was wired in the scene.
	/// </summary>
	static SettingsButtonMap MapSettingsButton(GameObject hud, Vector3 position)
	{
		GameObject go = Go("SettingsButtonMap", hud);
		go.tag = "UI";
		Add<BoxCollider>(go, c => c.size = new Vector3(200f, 200f, 1f));
		Add<UIAnchor>(go);
		GameObject sideBar = Go("SideBar", go);
		Add<UISprite>(sideBar, s => s.height = 800);
		UIToggle music = Add<UIToggle>(SideBarButton(sideBar, "MusicButton", 1));
		UIToggle sfx = Add<UIToggle>(SideBarButton(sideBar, "SFXButton", 2));
		SideBarButton(sideBar, "FacebookButton", 3);
		SideBarButton(sideBar, "HelpButton", 4);
		SideBarButton(sideBar, "LanguageButton", 5);
		SideBarButton(sideBar, "InboxButton", 6);
		go.transform.localPosition = position;
		SettingsButtonMap settings = Add<SettingsButtonMap>(go, s => s._SideBar = sideBar.transform);
		EventDelegate.Add(music.onChange, settings.musicClicked);
		EventDelegate.Add(sfx.onChange, settings.sfxClicked);
		return settings;
	}

	/// <summary>The side bar's buttons stand in a column above the settings button.</summary>
	static GameObject SideBarButton(GameObject sideBar, string name, int place)
	{
		GameObject button = Go(name, sideBar);
		button.transform.localPosition = new Vector3(0f, place * 170f, 0f);
		button.tag = "UI";
		Add<BoxCollider>(button, c => c.size = new Vector3(150f, 150f, 1f));
		Add<InteractiveObject>(button);
		Add<UISprite>(button);
		return button;
	}

	/// <summary>A friend's (or the player's) portrait on the map: ProgressionView's FB frame prefabs.</summary>
	static GameObject FacebookFramePrefab(ref GameObject cached, string name)
	{
		if (cached == null)
		{
			cached = EngineHost.CreatePrefab(name);
			cached.tag = "FBFriendFrame";
			cached.AddComponent<BoxCollider>().size = new Vector3(120f, 120f, 1f);
			cached.AddComponent<DynamicWWWImage>();
			cached.AddComponent<FriendButton>();
		}
		return cached;
	}

	// ---------------- the map's Resources prefabs ----------------

	/// <summary>Prefabs/MapView1..5, Prefabs/Maps/Button1 and the popups the map's jobs open.</summary>
	static void RegisterMapAssets()
	{
		List<WorldsEntry> worlds = Config.Instance.WorldsManager.All;
		for (int i = 1; i <= Config.Instance.MapViewsManager.All.Count; i++)
		{
			int buttons = i < worlds.Count ? worlds[i].LevelIdStart - worlds[i - 1].LevelIdStart : 0;
			// MapElemsContainer spawns the level buttons of maps 1 to 4.
			EngineHost.RegisterAsset(ProgressionView.MAP_VIEW_PREFIX + i, MapViewPrefab(i, i <= 4 ? buttons : 0));
		}
		EngineHost.RegisterAsset("Prefabs/Maps/Button1", LevelButtonPrefab());
		EngineHost.RegisterAsset("Popups/PreGamePopup", PreGamePopupPrefab());
		BlankPopup<GetHeartsPopup>(PopupManager.POPUP_GET_HEARTS, (p, go) => Parts(go, "ReFillContentPanel", "ExtraContentPanel"));
		BlankPopup<HCShopPopup>(PopupManager.POPUP_SHOP_HC, (p, go) => p._ItemPanels = Parts(go, "ItemPanel1", "ItemPanel2", "ItemPanel3", "ItemPanel4", "ItemPanel5"));
		BlankPopup<SCShopPopup>(PopupManager.POPUP_SHOP_SC, (p, go) => p._ItemPanels = Parts(go, "ItemPanel1", "ItemPanel2", "ItemPanel3"));
		foreach (string confirm in new[] { PopupManager.POPUP_CONFIRM_XC, PopupManager.POPUP_CONFIRM_ITEM })
		{
			BlankPopup<ConfirmXCPopup>(confirm, (p, go) =>
			{
				p._MiddleButton = WiredButton(go, "MiddleButton", p, "middleClicked");
				p._MiddleButton1 = WiredButton(go, "MiddleButton1", p, "leftClicked");
				p._MiddleButton2 = WiredButton(go, "MiddleButton2", p, "rightClicked");
			});
		}
		BlankPopup<LanguagePopup>(PopupManager.POPUP_LANGUAGE, (p, go) =>
		{
			Parts(go, "LanguageList");
			WiredButton(go, "OkButton", p, "SelectLanguage");
		});
		// The rows' checkboxes are one group: ticking a language unticks the others.
		GameObject languageRow = Resources.Load<GameObject>("Prefabs/LanguageItemPanel");
		languageRow.GetComponent<LanguageItemPanel>()._Checkbox = Parts(languageRow, "Checkbox")[0].GetComponent<UIToggle>();
		languageRow.GetComponent<LanguageItemPanel>()._Checkbox.group = 1;
		EngineHost.RegisterAsset("Prefabs/LanguageItemPanel", languageRow);
		BlankPopup<BoosterReminderPopup>(PopupManager.POPUP_BOOSTER_REMIND, (p, go) =>
		{
			p._MiddleButton = WiredButton(go, "MiddleButton", p, "middleClicked");
			GameObject boosters = Parts(go, "Boosters")[0];
			p._BoosterButtons = new ConsumableButtonPopup[5];
			for (int i = 0; i < p._BoosterButtons.Length; i++)
			{
				p._BoosterButtons[i] = BoosterButton(boosters, "Booster" + (i + 1));
			}
		});
		BlankPopup<HelpPopup>("Popups/HelpPopup", (p, go) =>
		{
			WiredButton(go, "LearnButton", p, "OpenLearn");
			WiredButton(go, "SupportButton", p, "OpenSupport");
		});
		BlankPopup<InviteSpamPopup>(PopupManager.POPUP_SPAM_INVITE, (p, go) =>
			p._PanelLabels = Array.ConvertAll(Parts(go, "Row1", "Row2", "Row3"), row => row.GetComponent<UILabel>()));
		// The rest of the map's popups need no more than their close button.
		BlankPopup<StarterPackPopup>(PopupManager.POPUP_STARTER_PACK);
		BlankPopup<PromoPopup>(PopupManager.POPUP_PROMO);
		BlankPopup<RoadBlockPopup>(PopupManager.POPUP_ROADBLOCK);
		BlankPopup<DailyRewardPopup>(PopupManager.POPUP_DAILY_REWARD);
		BlankPopup<ProgressRewardPopup>(PopupManager.POPUP_PROGRESS_REWARD);
		BlankPopup<InboxPopup>(PopupManager.POPUP_INBOX);
		BlankPopup<ConnectSpamPopup>(PopupManager.POPUP_SPAM_CONNECT);
		BlankPopup<QuitLevelPopup>(PopupManager.POPUP_QUIT_GAME, (p, go) =>
		{
			WiredButton(go, "LeftButton", p, "leftClicked");
			WiredButton(go, "MiddleButton", p, "middleClicked");
			WiredButton(go, "RightButton", p, "rightClicked");
		});

		// The tutorials' art, loaded without a type (the hearts tutorial runs on the map): a
		// blank of the asset's own kind, not a blank prefab.
		EngineHost.RegisterAsset("Tutorial/186x186_tutorial_01", new Texture2D(186, 186));
		EngineHost.RegisterAsset("UIAtlases/tutorial", EngineHost.CreatePrefab("tutorial").AddComponent<UIAtlas>());
	}

	/// <summary>
	/// A popup that its blank prefab serves once it holds what the code cannot grow by itself:
	/// its class, the close button wired to closePressed as the prefab's was, and (setup) the
	/// named parents of its "Popup.Parent.Child" buttons (looked up by name in the whole scene)
	/// and its arrays. The prefab stays blank otherwise, so the rest still grows as the code
	/// asks for it.
	/// </summary>
	static GameObject BlankPopup<T>(string path, Action<T, GameObject> setup = null) where T : PopupBase
	{
		GameObject prefab = Resources.Load<GameObject>(path);
		T popup = prefab.GetComponent<T>();
		if (setup != null)
		{
			setup(popup, prefab);
		}
		popup._CloseButton = WiredButton(prefab, "CloseButton", popup, "closePressed");
		EngineHost.RegisterAsset(path, prefab);
		return prefab;
	}

	/// <summary>A blank prefab's button whose click the prefab wired to the popup's method.</summary>
	static UIButton WiredButton(GameObject blank, string name, MonoBehaviour target, string method)
	{
		GameObject button = blank.transform.Find(name).gameObject;
		button.tag = "UI";
		InspectorCall.Wire(button, target, method);
		return button.GetComponent<UIButton>();
	}

	/// <summary>Blank children of a blank prefab (they grow as their parent does).</summary>
	static GameObject[] Parts(GameObject blank, params string[] names)
	{
		GameObject[] parts = new GameObject[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			parts[i] = blank.transform.Find(names[i]).gameObject;
		}
		return parts;
	}

	static GameObject Part(string name, GameObject parent)
	{
		GameObject go = EngineHost.CreatePrefab(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	/// <summary>
	/// One map view: its background (the drag surface), the places of its level buttons (a
	/// zigzag up the view; MapElemsContainer spawns Button1 there) and its road block at the top.
	/// </summary>
	static GameObject MapViewPrefab(int number, int buttons)
	{
		GameObject view = EngineHost.CreatePrefab("MapView" + number);

		GameObject bg = Part("BG", view);
		SpriteRenderer sprite = bg.AddComponent<SpriteRenderer>();
		UIDragCamera drag = bg.AddComponent<UIDragCamera>();
		bg.AddComponent<BoxCollider>().size = new Vector3(MAP_VIEW_WIDTH, MAP_VIEW_HEIGHT, 1f);
		MapBGImageSetter setter = view.AddComponent<MapBGImageSetter>();
		setter._BG = sprite;
		setter.dragCam = drag;

		MapElemsContainer elems = view.AddComponent<MapElemsContainer>();
		elems.NumberMap = number;
		elems._HollowButtons = new Transform[0];
		elems.ButtonPosition = new List<Transform>();
		float bottom = -1500f;
		float step = buttons > 1 ? 3400f / (buttons - 1) : 0f;
		for (int i = 0; i < buttons; i++)
		{
			GameObject place = Part("ButtonPosition" + (i + 1), view);
			place.transform.localPosition = new Vector3(300f * (float)Math.Sin(i * 0.8), bottom + i * step, 0f);
			elems.ButtonPosition.Add(place.transform);
		}

		// Every view ends in a road block; the first four close the levels of RoadBlocks' entries.
		elems._Roadblock = RoadBlockPart(view);
		return view;
	}

	/// <summary>
	/// A road block at the top of a map view (RoadBlockButton and RoadBlockItem, turned off by the
	/// map), with the fog that the map moves out to its static panel.
	/// </summary>
	static Transform RoadBlockPart(GameObject view)
	{
		GameObject roadBlock = Part("RoadBlock", view);
		roadBlock.transform.localPosition = new Vector3(0f, MAP_VIEW_HEIGHT / 2f - 200f, 0f);
		BoxCollider collider = roadBlock.AddComponent<BoxCollider>();
		collider.size = new Vector3(MAP_VIEW_WIDTH, 400f, 1f);
		InteractiveObject io = roadBlock.AddComponent<InteractiveObject>();
		RoadBlockButton rb = roadBlock.AddComponent<RoadBlockButton>();
		rb._InteractiveaObject = io;
		rb._Collider = collider;
		rb._Buttons = new FriendRoadBlockButton[0];
		RoadBlockItem item = roadBlock.AddComponent<RoadBlockItem>();
		item._FogArea = Part("FogArea", roadBlock);
		item._FogItems = Part("FogItems", roadBlock);
		// The block's own button sits in the fog, which stays shown while the road block
		// object is off; the scene wired its click to RoadBlockItem.OpenRoadBlock.
		GameObject blockButton = Part("BlockButton", item._FogItems);
		blockButton.SetActive(false);
		blockButton.tag = "UI";
		blockButton.AddComponent<BoxCollider>().size = new Vector3(300f, 300f, 1f);
		blockButton.AddComponent<UISprite>().spriteName = "roadblock";
		InspectorCall.Wire(blockButton, item, "OpenRoadBlock");
		item._BlockButton = blockButton;
		return roadBlock.transform;
	}

	/// <summary>A level's spot on the map (LevelButton): icon, number, three stars, the friends' stack.</summary>
	static GameObject LevelButtonPrefab()
	{
		GameObject button = EngineHost.CreatePrefab("Button1");
		button.tag = "MapTouch";
		LevelButton lb = button.AddComponent<LevelButton>();
		lb._Collider = button.AddComponent<BoxCollider>();
		lb._Collider.size = new Vector3(LEVEL_BUTTON_SIZE, LEVEL_BUTTON_SIZE, 1f);
		lb._InteractiveaObject = button.AddComponent<InteractiveObject>();
		lb._Icon = Part("Icon", button).AddComponent<UISprite>();
		lb._Label = Part("Label", button).AddComponent<UILabel>();
		GameObject particle = Part("Particle", button);
		particle.SetActive(false);
		particle.AddComponent<Renderer>();
		lb._Particle = particle.AddComponent<ParticleSystem>();

		// Shown by showAmountStars once the level has stars.
		GameObject stars = Part("Stars", button);
		stars.transform.localPosition = new Vector3(0f, -90f, 0f);
		stars.SetActive(false);
		lb._StarsContainer = stars.transform;
		lb._Stars = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			lb._Stars[i] = Part("Star" + (i + 1), stars);
			lb._Stars[i].AddComponent<UISprite>().spriteName = "map_star";
			lb._Stars[i].transform.localPosition = new Vector3((i - 1) * 50f, 0f, 0f);
		}

		// FriendButtonCollection places the portraits from its own and its grandparent's position.
		GameObject friends = Part("Friends", button);
		lb._FacebookUserParent = Part("FacebookUserParent", friends);
		lb._FacebookUserParent.transform.localPosition = ProgressionView.FB_PLAYER_BUTTON_OFFSET;
		lb._FacebookUserParent.AddComponent<FriendButtonCollection>();

		lb.DreamcrackerSprite = Part("DreamcrackerSprite", button);
		lb.DreamcrackerSprite.AddComponent<UISprite>().spriteName = "dreamcracker";
		lb.DreamcrackerSprite.SetActive(false);
		lb.MonotonySprite = Part("MonotonySprite", button);
		lb.MonotonySprite.AddComponent<UISprite>().spriteName = "monotony";
		lb.MonotonySprite.SetActive(false);
		return button;
	}

	/// <summary>
	/// The pre-game popup: title, goals (ObjectivesButton slots in a grid), stars, the five
	/// booster buttons, the friends' scores strip, the "PreGamePopup.PlayButton" and the close
	/// button.
	/// </summary>
	static GameObject PreGamePopupPrefab()
	{
		GameObject popup = EngineHost.CreatePrefab("PreGamePopup");
		PreGamePopup p = popup.AddComponent<PreGamePopup>();
		p._Panel = popup.AddComponent<UIPanel>();
		p._TitleLabel = Part("Title", popup).AddComponent<UILabel>();
		p._TitleLabel.transform.localPosition = new Vector3(0f, 600f, 0f);
		p.ScoreLabel = Part("ScoreLabel", popup).AddComponent<UILabel>();
		p.ScoreLabel.transform.localPosition = new Vector3(300f, 600f, 0f);
		p._RequirementsLabel = Part("RequirementsLabel", popup).AddComponent<UILabel>();
		p._BoostersLabel = Part("BoostersLabel", popup).AddComponent<UILabel>();
		p._CloseButton = PopupButton(popup, "CloseButton", new Vector3(450f, 650f, 0f)).AddComponent<UIButton>();
		InspectorCall.Wire(p._CloseButton.gameObject, p, "closePressed");

		GameObject play = PopupButton(popup, "PlayButton", new Vector3(0f, -600f, 0f));
		play.AddComponent<InteractiveObject>();
		Part("Label", play).AddComponent<UILabel>();

		p._Stars = new UISprite[3];
		for (int i = 0; i < 3; i++)
		{
			p._Stars[i] = Part("Star" + (i + 1), popup).AddComponent<UISprite>();
			p._Stars[i].spriteName = "popup_star";
			p._Stars[i].transform.localPosition = new Vector3((i - 1) * 150f, 450f, 0f);
		}

		GameObject goals = Part("Objectives", popup);
		goals.AddComponent<UIGrid>();
		p._ObjectivesHolder = goals.transform;
		p._ObjectivesButtons = new ObjectivesButton[4];
		for (int i = 0; i < p._ObjectivesButtons.Length; i++)
		{
			p._ObjectivesButtons[i] = ObjectiveSlot(popup, "Objective" + (i + 1));
		}

		GameObject boosters = Part("Boosters", popup);
		boosters.transform.localPosition = new Vector3(0f, -250f, 0f);
		p._BoosterButtons = new ConsumableButtonPopup[5];
		for (int i = 0; i < p._BoosterButtons.Length; i++)
		{
			p._BoosterButtons[i] = BoosterButton(boosters, "Button" + (i + 1));
		}

		p._PreBottom = FriendsHighscores(popup, new Vector3(0f, -900f, 0f));
		return popup;
	}

	/// <summary>The friends' scores strip (FriendsHighscorePanel) and the children it finds by name.</summary>
	static GameObject FriendsHighscores(GameObject popup, Vector3 position)
	{
		GameObject panel = Part("FriendsHighscores", popup);
		panel.transform.localPosition = position;
		GameObject bottom = Part("Bottom", panel);
		GameObject connect = PopupButton(bottom, "FBConnectButton", Vector3.zero);
		connect.AddComponent<InteractiveObject>();
		Part("Label", connect).AddComponent<UILabel>();
		foreach (string label in new[] { "BottomDesc", "BottomTitle", "LoginProgressLabel", "NoData" })
		{
			Part(label, panel).AddComponent<UILabel>();
		}
		GameObject list = Part("UsersList", panel);
		list.AddComponent<UIPanel>();
		list.AddComponent<UIScrollView>();
		panel.AddComponent<FriendsHighscorePanel>();
		return panel;
	}

	static GameObject PopupButton(GameObject popup, string name, Vector3 position)
	{
		GameObject button = Part(name, popup);
		button.tag = "UI";
		button.transform.localPosition = position;
		button.AddComponent<BoxCollider>().size = new Vector3(300f, 150f, 1f);
		button.AddComponent<UISprite>();
		return button;
	}

	/// <summary>A goal icon: the count of what remains to collect, with the pool's tile in it.</summary>
	static ObjectivesButton ObjectiveSlot(GameObject popup, string name)
	{
		GameObject slot = Part(name, popup);
		slot.AddComponent<UISprite>();
		return slot.AddComponent<ObjectivesButtonCheck>();
	}

	/// <summary>
	/// A booster button: its counter and "+" sit on a holder that the button hides, and the
	/// scene wired its click to ConsumableButtonPopup.onClick.
	/// </summary>
	static ConsumableButtonPopup BoosterButton(GameObject parent, string name)
	{
		GameObject go = Part(name, parent);
		go.tag = "UI";
		go.AddComponent<BoxCollider>().size = new Vector3(180f, 180f, 1f);
		go.AddComponent<ButtonClickTweener>();
		ConsumableButtonPopup b = go.AddComponent<ConsumableButtonPopup>();
		b._Button = go.AddComponent<UISprite>();
		GameObject holder = Part("PlusHolder", go);
		b._LabelBG = Part("LabelBG", holder).AddComponent<UISprite>();
		b._LabelPlus = Part("LabelPlus", holder).AddComponent<UILabel>();
		b._Check = Part("Check", go);
		InspectorCall.Wire(go, b, "onClick");
		return b;
	}
}

/// <summary>
/// NGUI's event camera (UICamera), its drag part: a touch that begins on an object carrying a
/// UIDragCamera moves that object's draggable camera with the finger, as UIDraggableCamera.Drag
/// does (the camera goes the other way, by the finger's travel in the camera's own units, times
/// the camera's drag scale, which the map sets to zero while a popup is open).
/// </summary>
public class NGUIDragDelivery : MonoBehaviour
{
	private UIDraggableCamera _Target;
	private Vector2 _Last;

	void Update()
	{
		if (Input.touchCount == 0)
		{
			_Target = null;
			return;
		}
		Touch touch = Input.GetTouch(0);
		if (touch.phase == TouchPhase.Began)
		{
			_Target = pick(touch.position);
			_Last = touch.position;
		}
		else if (touch.phase == TouchPhase.Moved && _Target != null)
		{
			drag(touch.position - _Last);
			_Last = touch.position;
		}
		else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
		{
			_Target = null;
		}
	}

	private UIDraggableCamera pick(Vector2 screen)
	{
		Camera cam = GetComponent<Camera>();
		foreach (RaycastHit hit in Physics.RaycastAll(cam.ScreenPointToRay(screen)))
		{
			UIDragCamera drag = hit.collider.GetComponent<UIDragCamera>();
			if (drag != null && drag.draggableCamera != null)
			{
				return drag.draggableCamera;
			}
		}
		return null;
	}

	private void drag(Vector2 delta)
	{
		Transform t = _Target.transform;
		Camera cam = _Target.GetComponent<Camera>();
		float worldPerPixel = 2f * cam.orthographicSize / Screen.height;
		float parentScale = t.parent != null ? t.parent.lossyScale.y : 1f;
		float units = worldPerPixel / parentScale;
		Vector3 p = t.localPosition;
		p.x -= delta.x * units * _Target.scale.x;
		p.y -= delta.y * units * _Target.scale.y;
		t.localPosition = p;
	}
}

/// <summary>
/// NGUI's EventDelegate as a scene or prefab keeps it: a target and a method name, called on a
/// click; an instantiated prefab calls its own copy of the target.
/// </summary>
public class InspectorCall : MonoBehaviour
{
	public MonoBehaviour target;
	public string method;

	public static void Wire(GameObject go, MonoBehaviour target, string method)
	{
		InspectorCall call = go.AddComponent<InspectorCall>();
		call.target = target;
		call.method = method;
	}

	void OnClick()
	{
		if (target == null || !enabled)
		{
			return;
		}
		MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
		if (m == null)
		{
			Debug.LogError("InspectorCall: no method " + target.GetType().Name + "." + method);
			return;
		}
		m.Invoke(target, null);
	}
}
