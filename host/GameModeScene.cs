using UnityEngine;

public static partial class SceneBuilders
{
	/// <summary>Consumable and objective slots of the HUD (GameScope names five booster buttons).</summary>
	const int CONSU_BUTTONS = 5;
	const int OBJECTIVE_BUTTONS = 4;
	const int NOTES = 10;

	/// <summary>
	/// A level: the "GameManager", the GameScope holders, the "UI Root" with
	/// InGameView and its HUD, and the music sheet, line, pool and melody objects. The HUD sits
	/// under the UI camera, which is the main camera: its object is scaled to undo the UI root's
	/// scale, so one unit below it is one unit of the 2048-high UI, as GameConnect.initTouchVars
	/// assumes when it projects the grid's local position.
	/// </summary>
	static void BuildGameMode()
	{
		GameObject uiRoot = UIRootWithCamera();
		UIRoot root = uiRoot.GetComponent<UIRoot>();
		GameObject ui = uiRoot.transform.Find("Camera").gameObject;
		Camera camera = ui.GetComponent<Camera>();
		camera.orthographicSize = root.manualHeight / 2f;
		ui.tag = "MainCamera";

		GameObject scope = Go("GameScope");
		GameScope holders = Add<GameScope>(scope);
		holders.UIRoot = uiRoot;
		holders.GridElementsHolder = Go("GridElements", ui);
		// The badges' holder takes the tiles' positions inside the grid, so it sits, moves and
		// scales with the grid's elements (GridRectangular.SetLocalPosition/SetLocalScale).
		holders.GridMinorElementsHolder = Go("GridMinorElements", holders.GridElementsHolder);
		holders.DreamcrackerHolder = Go("Dreamcracker", ui);
		holders.BossAttackAnchor = Go("BossAttackAnchor", ui);
		Add<UIAnchor>(holders.BossAttackAnchor);

		GameObject cheat = Go("WinCheatButton", ui);
		Add<BoxCollider>(cheat);
		InspectorCall.Wire(cheat, Add<WinCheatButton>(cheat), "winCheat");

		InGameView view = Add<InGameView>(uiRoot);
		view._UIRoot = root;
		view._ConsuButtons = new ConsumableButtonGameNew[CONSU_BUTTONS];
		GameObject bottomRight = Corner(ui, "BottomRight");
		view._BottomRightGo = bottomRight;
		GameObject powerUps = Go("PowerUps", bottomRight);
		view.PowerUpsContainer = Add<UIGrid>(powerUps);
		for (int i = 0; i < CONSU_BUTTONS; i++)
		{
			view._ConsuButtons[i] = ConsumableButton(powerUps, "Booster" + (i + 1));
		}
		holders.BoosterButton1 = view._ConsuButtons[0].gameObject;
		holders.BoosterButton2 = view._ConsuButtons[1].gameObject;
		holders.BoosterButton3 = view._ConsuButtons[2].gameObject;
		holders.BoosterButton4 = view._ConsuButtons[3].gameObject;
		holders.BoosterButton5 = view._ConsuButtons[4].gameObject;

		GameObject topRight = Corner(ui, "TopRight");
		view._TopRightGo = topRight;
		GameObject objectives = Go("Objectives", topRight);
		view.ObjectivesContainer = Add<UIGrid>(objectives);
		Add<UIAnchor>(objectives);
		view._ObjectiveButtonsArray = new ObjectivesButtonHUD[OBJECTIVE_BUTTONS];
		for (int i = 0; i < OBJECTIVE_BUTTONS; i++)
		{
			view._ObjectiveButtonsArray[i] = Add<ObjectivesButtonHUD>(Go("Objective" + (i + 1), objectives));
		}
		holders.ObjectiveCount1 = view._ObjectiveButtonsArray[0].gameObject;
		holders.ObjectiveCount2 = view._ObjectiveButtonsArray[1].gameObject;

		GameObject topLeft = Corner(ui, "TopLeft");
		view._TopLeftGo = topLeft;
		GameObject tambourine = Go("Tambourine", topLeft);
		view._TambourinePanel = Add<TambourinePanel>(tambourine, t =>
		{
			t._StarAnimators = new StarAnimator[3];
			for (int i = 0; i < 3; i++)
			{
				int number = i + 1;
				t._StarAnimators[i] = Add<StarAnimator>(Go("Star" + number, tambourine), s => s._StarNumber = number);
			}
		});
		holders.Tambourine = tambourine;
		view.bossHealthController = Add<BossHealthController>(Go("BossHealth", topLeft));
		holders.BossHealth = view.bossHealthController.gameObject;

		GameObject bottomLeft = Corner(ui, "BottomLeft");
		view._BottomLeftGo = bottomLeft;
		view._SettingsButton = SettingsButton(bottomLeft);

		view._BoosterPanel = BoosterPanel(ui);
		holders.BoosterPanelButtonYes = view._BoosterPanel.transform.Find("Yes").gameObject;

		GameObject sheet = Go("MusicSheet", ui);
		Add<MusicSheet>(sheet, m =>
		{
			m.notaprefab = EngineHost.CreatePrefab("Note");
			m.notaprefab.AddComponent<Note>();
			m._Colors = new Color[] { Color.green, Color.red, Color.magenta, Color.blue, Color.yellow };
			for (int i = 0; i < NOTES; i++)
			{
				Add<Note>(Go(i.ToString(), sheet));
			}
		});

		GameObject lines = Go("ConnectLine", ui);
		Add<ConnectLine>(lines, c =>
		{
			c.linePrefab = EngineHost.CreatePrefab("Line");
			c.linePrefab.AddComponent<LineController>();
		});

		GameObject manager = Go("GameManager");
		Add<GameManager>(manager);
		Add<TouchManager>(manager);

		GameObject others = Go("GameModeObjects");
		Add<MelodiesManager>(others);
		Add<AttentionButtonColor>(others);
		Add<VFXManager>(others);
		GameObject pool = Go("PowerUpsPool");
		Add<PowerUpsPool>(pool);

		// Placed last, since a new child keeps its place in the world (as with Unity's
		// Transform.parent): the HUD's corners (their UIAnchors would put them there), then the
		// camera's scale.
		topLeft.transform.localPosition = new Vector3(-400f, 820f, 0f);
		topRight.transform.localPosition = new Vector3(250f, 820f, 0f);
		bottomLeft.transform.localPosition = new Vector3(-480f, -880f, 0f);
		bottomRight.transform.localPosition = new Vector3(150f, -880f, 0f);
		ui.transform.localScale = Vector3.one * (root.manualHeight / 2f);

		foreach (GameObject go in new[] { uiRoot, scope, others, pool, manager })
		{
			go.SetActive(true);
		}
	}

	/// <summary>A HUD corner, kept in place by its UIAnchor.</summary>
	static GameObject Corner(GameObject ui, string name)
	{
		GameObject go = Go(name, ui);
		Add<UIAnchor>(go);
		return go;
	}

	/// <summary>
	/// An in-game power-up button: the click tweener and collider it needs, its labels below a
	/// holder (the code hides the holder), and NGUI's click wired to onClick.
	/// </summary>
	static ConsumableButtonGameNew ConsumableButton(GameObject parent, string name)
	{
		GameObject go = Go(name, parent);
		Add<ButtonClickTweener>(go);
		Add<BoxCollider>(go);
		GameObject labelHolder = Go("LabelHolder", go);
		ConsumableButtonGameNew button = Add<ConsumableButtonGameNew>(go, b =>
		{
			b._LabelBG = Add<UISprite>(Go("LabelBG", labelHolder));
			b._LabelPlus = Add<UILabel>(Go("LabelPlus", labelHolder));
		});
		Add<UIButton>(go, u => EventDelegate.Add(u.onClick, button.onClick));
		return button;
	}

	/// <summary>
	/// The settings button with its "SideBar" and the buttons it finds there by name; the music
	/// and sound toggles call back as the scene wired their onChange.
	/// </summary>
	static SettingsButtonGame SettingsButton(GameObject parent)
	{
		GameObject go = Go("SettingsButton", parent);
		Add<BoxCollider>(go);
		GameObject sideBar = Go("SideBar", go);
		Add<UISprite>(sideBar, s => s.height = 600);
		var toggles = new UIToggle[2];
		foreach (string name in new[] { "MusicButton", "SFXButton", "FacebookButton", "HelpButton", "QuitButton", "RestartButton" })
		{
			GameObject b = Go(name, sideBar);
			Add<InteractiveObject>(b);
			Add<BoxCollider>(b);
			Add<UISprite>(b);
			if (name == "MusicButton" || name == "SFXButton")
			{
				toggles[name == "MusicButton" ? 0 : 1] = Add<UIToggle>(b);
			}
		}
		SettingsButtonGame settings = Add<SettingsButtonGame>(go, s => s._SideBar = sideBar.transform);
		EventDelegate.Add(toggles[0].onChange, settings.musicClicked);
		EventDelegate.Add(toggles[1].onChange, settings.sfxClicked);
		return settings;
	}

	/// <summary>The booster panel ("BoosterPanel" with "Yes", "No" and "IconHolder/Icon").</summary>
	static BoosterBottomPanel BoosterPanel(GameObject parent)
	{
		GameObject go = Go("BoosterPanel", parent);
		foreach (string name in new[] { "Yes", "No" })
		{
			GameObject b = Go(name, go);
			Add<InteractiveObject>(b);
			Add<BoxCollider>(b);
		}
		GameObject icon = Go("Icon", Go("IconHolder", go));
		Add<InteractiveObject>(icon);
		Add<UISprite>(icon);
		return Add<BoosterBottomPanel>(go);
	}

	// ---------------- the level's Resources prefabs ----------------

	/// <summary>The prefabs a level loads whose blank placeholder would not do.</summary>
	static void RegisterGameModeAssets()
	{
		EngineHost.RegisterAsset("Popups/PostGamePopupWin", PostGamePopupPrefab());
		EngineHost.RegisterAsset("Popups/OutOfMovesPopup", OutOfMovesPopupPrefab());
		EngineHost.RegisterAsset("Popups/HelpPackPopup", HelpPackPopupPrefab());
		EngineHost.RegisterAsset("Popups/ConfirmHelperCancelPopup", ConfirmHelperCancelPopupPrefab());
		EngineHost.RegisterAsset("Popups/ConfirmXCPopup", ConfirmXCPopupPrefab());
		BlankPopup<QuitLevelPopup>(PopupManager.POPUP_QUIT_LEVEL, (p, go) =>
		{
			WiredButton(go, "LeftButton", p, "leftClicked");
			WiredButton(go, "MiddleButton", p, "middleClicked");
			WiredButton(go, "RightButton", p, "rightClicked");
		});
	}

	/// <summary>A popup with its panel, title and the close button the scene wired to closePressed.</summary>
	static T Popup<T>(string name) where T : PopupBase
	{
		GameObject popup = EngineHost.CreatePrefab(name);
		T p = popup.AddComponent<T>();
		p._Panel = popup.AddComponent<UIPanel>();
		p._TitleLabel = Part("Title", popup).AddComponent<UILabel>();
		p._CloseButton = PopupButton(popup, "CloseButton", new Vector3(450f, 650f, 0f)).AddComponent<UIButton>();
		InspectorCall.Wire(p._CloseButton.gameObject, p, "closePressed");
		return p;
	}

	/// <summary>A TextButton's object: found by "Popup.Name", with its "Label" (and "LabelTwo").</summary>
	static GameObject TextButtonPart(GameObject popup, string name, Vector3 position)
	{
		GameObject button = PopupButton(popup, name, position);
		button.AddComponent<InteractiveObject>();
		Part("Label", button).AddComponent<UILabel>();
		Part("LabelTwo", button).AddComponent<UILabel>();
		return button;
	}

	/// <summary>The goal slots of a result popup.</summary>
	static ObjectivesButtonCheck[] GoalSlots(GameObject popup)
	{
		var slots = new ObjectivesButtonCheck[OBJECTIVE_BUTTONS];
		for (int i = 0; i < OBJECTIVE_BUTTONS; i++)
		{
			GameObject slot = Part("Objective" + (i + 1), popup);
			slot.AddComponent<UISprite>();
			slots[i] = slot.AddComponent<ObjectivesButtonCheck>();
		}
		return slots;
	}

	/// <summary>
	/// The result popup: score, stars, goal slots in a grid, the booster buttons, the friends'
	/// strip, "PostGamePopupWin.NextButton" and ".ReplayButton" and the place the replay button
	/// takes alone ("OneButtonHolder").
	/// </summary>
	static GameObject PostGamePopupPrefab()
	{
		PostGamePopup p = Popup<PostGamePopup>("PostGamePopupWin");
		GameObject popup = p.gameObject;
		p._ScoreLabel = Part("ScoreLabel", popup).AddComponent<UILabel>();
		p._RequirementsLabel = Part("RequirementsLabel", popup).AddComponent<UILabel>();
		p._BoostersLabel = Part("BoostersLabel", popup).AddComponent<UILabel>();
		TextButtonPart(popup, "NextButton", new Vector3(200f, -600f, 0f));
		TextButtonPart(popup, "ReplayButton", new Vector3(-200f, -600f, 0f));
		Part("OneButtonHolder", popup).transform.localPosition = new Vector3(0f, -600f, 0f);
		p._Stars = new UISprite[3];
		for (int i = 0; i < 3; i++)
		{
			p._Stars[i] = Part("Star" + (i + 1), popup).AddComponent<UISprite>();
			p._Stars[i].spriteName = "popup_star";
		}
		GameObject goals = Part("Objectives", popup);
		goals.AddComponent<UIGrid>();
		p._ObjectivesHolder = goals.transform;
		p._Objectives = GoalSlots(popup);
		p._Boosters = Part("Boosters", popup);
		p._BoosterButtons = new ConsumableButtonPopup[CONSU_BUTTONS];
		for (int i = 0; i < CONSU_BUTTONS; i++)
		{
			p._BoosterButtons[i] = BoosterButton(p._Boosters, "Button" + (i + 1));
		}
		p._PostBottom = Part("FriendsHighscores", popup);
		return popup;
	}

	/// <summary>Out of moves: the goals, "OutOfMovesPopup.BuyButton" (price in "LabelTwo"), and close (give up).</summary>
	static GameObject OutOfMovesPopupPrefab()
	{
		OutOfMovesPopup p = Popup<OutOfMovesPopup>("OutOfMovesPopup");
		TextButtonPart(p.gameObject, "BuyButton", new Vector3(0f, -500f, 0f));
		p._Objectives = GoalSlots(p.gameObject);
		return p.gameObject;
	}

	/// <summary>The help pack offer: "HelpPackPopup.MiddleButton" (buy) and close (asks to confirm).</summary>
	static GameObject HelpPackPopupPrefab()
	{
		HelpPackPopup p = Popup<HelpPackPopup>("HelpPackPopup");
		TextButtonPart(p.gameObject, "MiddleButton", new Vector3(0f, -500f, 0f));
		return p.gameObject;
	}

	/// <summary>A yes/no question: the left and right buttons the scene wired to leftClicked and rightClicked.</summary>
	static GameObject ConfirmHelperCancelPopupPrefab()
	{
		ConfirmHelperCancelPopup p = Popup<ConfirmHelperCancelPopup>("ConfirmHelperCancelPopup");
		foreach (string side in new[] { "Left", "Right" })
		{
			GameObject button = PopupButton(p.gameObject, side + "Button", new Vector3(side == "Left" ? -200f : 200f, -400f, 0f));
			UILabel label = Part("Label", button).AddComponent<UILabel>();
			InspectorCall.Wire(button, p, side.ToLower() + "Clicked");
			if (side == "Left")
			{
				p._LeftButton = button.AddComponent<UIButton>();
				p._LeftButtonLabel = label;
			}
			else
			{
				p._RightButton = button.AddComponent<UIButton>();
				p._RightButtonLabel = label;
			}
		}
		return p.gameObject;
	}

	/// <summary>
	/// Buying a power-up or booster: the three bundle buttons the scene wired ("MiddleButton" the
	/// first bundle, "MiddleButton1" and "MiddleButton2" with their "Coin").
	/// </summary>
	static GameObject ConfirmXCPopupPrefab()
	{
		ConfirmXCPopup p = Popup<ConfirmXCPopup>("ConfirmXCPopup");
		p._MiddleButton = BundleButton(p, "MiddleButton", 0f, "middleClicked");
		p._MiddleButton1 = BundleButton(p, "MiddleButton1", -350f, "leftClicked");
		p._MiddleButton2 = BundleButton(p, "MiddleButton2", 350f, "rightClicked");
		return p.gameObject;
	}

	static UIButton BundleButton(ConfirmXCPopup popup, string name, float x, string method)
	{
		GameObject button = PopupButton(popup.gameObject, name, new Vector3(x, -400f, 0f));
		Part("Coin", button).AddComponent<UISprite>();
		InspectorCall.Wire(button, popup, method);
		return button.AddComponent<UIButton>();
	}
}
