/*
 * Sets up the screen shown before a level starts: goals, stars, booster choices, the friends
 * high-score bar and a Play button. initBG builds everything for
 * GeneralManager.instance.levelIDToStart and may stack a booster reminder popup on top. setDepth
 * stores a depth that transitionInEnded later applies to the friends bar, so the bar is shown only
 * after the popup finishes moving in. Play spends the selected boosters and starts the game
 * session. Close returns to the menu when the player is in the game scene.
 */
using System.Collections.Generic;
using UnityEngine;
using com.valnoza.config.generated;

public class PreGamePopup : PopupBase
{
	public UILabel _RequirementsLabel;
	public UILabel _BoostersLabel;

	public GameObject _PreBottom;

	public ConsumableButtonPopup[] _BoosterButtons;
	public ObjectivesButton[] _ObjectivesButtons;
	public Transform _ObjectivesHolder;
	public UISprite[] _Stars;
    public UILabel ScoreLabel;

    /// <summary>
    /// Number of recorded fails on this level at which the booster reminder opens; initBG resets
    /// the count when it opens, so the reminder needs another four fails to appear again.
    /// </summary>
    private const int FAIL_COUNT_FOR_BOOSTER_PROMO = 4;

    protected TextButton _PlayButton;

    protected int _FacebookPanelDepth;
	protected FriendsHighscorePanel _FacebookFriendsBar;
    /// <summary>
    /// Local Y of the first booster button, taken once in initBG and passed to every
    /// setConsuButtons call as the base row height.
    /// </summary>
    protected float _BoosterButtonBaseY;
	
	protected override void initBG()
	{
		// Runs before base.initBG so the tutorial for this level and the pregame location is ready
		// before any buttons are added.
		TutorialManager.initTutorial(GeneralManager.instance.levelIDToStart, TutorialManager.LOCATION_PREGAME_POPUP);
		base.initBG();
		_BoosterButtonBaseY = _BoosterButtons[0].transform.localPosition.y;
		_RequirementsLabel.text = TextManager.Instance.getText("TID_GOALS_BANNER_TITLE");
		_BoostersLabel.text     = TextManager.Instance.getText("TID_PREGAME_POPUP_BOOSTERS");
		
		_PlayButton = new TextButton("PreGamePopup.PlayButton", "TID_START", true);
		_PlayButton.interactiveObject.addEventListener("OnClick", playClicked);
        addButton(_PlayButton.interactiveObject.gameObject, false);

        setConsuButtons(true, true, _BoosterButtons, _BoosterButtonBaseY);

        setObjectivesButtons();
        // Only the first maxStars star sprites stay visible. For example, a result of 2 with three
        // sprites hides the third.
        int maxStars = GeneralManager.RateProgression(GeneralManager.instance.levelIDToStart);
        for (int i = 0; i < _Stars.Length; ++i)
        {
            _Stars[i].gameObject.SetActive(i < maxStars);
        }
		
		_FacebookFriendsBar = _PreBottom.GetComponent<FriendsHighscorePanel>();
        addButton(_FacebookFriendsBar.getButton());

        // levelIDToStart is zero-based, so the title shows it plus one; for example, id 0 is shown
        // as level 1.
        int levelId = GeneralManager.instance.levelIDToStart + 1;

        _TitleLabel.text = TextManager.Instance.getText("TID_level") + " " + levelId;

        // The reminder is skipped while a tutorial module is active, even when the fail count is
        // high enough.
        bool needPromoPopup = !TutorialManager.moduleActive() && GeneralManager.GetFailCountForLevel(GeneralManager.instance.levelIDToStart) >= FAIL_COUNT_FOR_BOOSTER_PROMO;

        if (needPromoPopup)
        {
            GeneralManager.ResetLevelFailCount(GeneralManager.instance.levelIDToStart);
            BoosterReminderPopup popup = PopupManager.instance.openPopup<BoosterReminderPopup>("Popups/BoosterReminderPopup");
            popup.setParams(TextManager.Instance.getText("TID_BOOSTER_PROMPT_TITLE"),
							TextManager.Instance.getText("TID_BOOSTER_PROMPT_DESC"),
                            null, null, null, null, null, TextManager.Instance.getText("TID_OK"), null);
        }
	}

	public override void  setDepth(int i)
	{
		base.setDepth(i);
        // Kept two above the popup's own depth and applied in transitionInEnded, so the friends
        // bar draws over the popup.
        _FacebookPanelDepth = i + 2;
    }
	
	public override void  clean()
	{
		// The null check plus clearing the field makes a second clean call do nothing, and it also
		// stops transitionInEnded from showing a bar that was already cleaned.
		if ( _FacebookFriendsBar != null)
		{
			_FacebookFriendsBar.clean();
			_FacebookFriendsBar = null;
		}
		
		base.clean();
	}
	
	protected override void  transitionInEnded()
	{
		if ( _FacebookFriendsBar != null)
		{
			_FacebookFriendsBar.setDepth(_FacebookPanelDepth);
			_FacebookFriendsBar.show();
		}
		
		base.transitionInEnded();
	}
	
	protected override void  transitionOutEnded()
	{	
		base.transitionOutEnded();
	}
	
	public void playClicked(IBaseEvent baseEvent = null)
	{
        // The tutorial can block Play; only when it allows the button are boosters consumed and
        // the game started.
        if (TutorialManager.handleButton("Play"))
        {
            for (int i = 0; i < _BoosterButtons.Length; ++i)
            {
                // Each selected booster is taken out of the inventory and added as a pregame
                // booster before the session starts, so it is spent even if the player leaves the
                // level later.
                ConsumablesEntry consu = _BoosterButtons[i].selectedEntry();

                if (consu != null)
                {
                    PlayerProfile.Instance.Inventory.removeItem(consu.Id);
                    PlayerProfile.Instance.addPreGameBooster(PreGameConsumable.getNewItem(consu));
                }
            }

            closePopup();

            GeneralManager.StartGameSession();
        }
    }

	public override void closePressed()
	{
        if (TutorialManager.handleButton("ClosePopup"))
        {
            base.closePressed();
            // Closing from inside the "GameMode" scene also sends the player back to the menu;
            // from any other scene only the popup closes.
            if ("GameMode".Equals(Application.loadedLevelName))
            {
                GameManager.backToMenu();               
            }
        }
			
	}
	
	public override void closePopup()
	{
		base.closePopup();		
	}

	public void setObjectivesButtons()
	{
		// Hides the score label first, so it stays hidden when the level id is negative or has no
		// LevelInfo and the method returns early.
		Level level = null;
        ScoreLabel.gameObject.SetActive(false);

		if (GeneralManager.instance.levelIDToStart > -1)
		{
			LevelInfo levelInfo = GeneralManager.GetLevelInfo(GeneralManager.instance.levelIDToStart);
			if (levelInfo != null)
			{
				level = new Level(levelInfo);
			}
		}

		if (level == null)
        {
            return;
        }

		if(level.objectives.Count > 0)
		{
            //Get the score objective to display the high score ont he corner if needed
            int score;

            // Key -2 in level.objectives holds the target score. It becomes "highscore/target",
            // and the text turns green once reached; for example, 1200/1000 is green and 800/1000
            // is white.
            if (level.objectives.TryGetValue(-2, out score))
            {
                //If there is a score objective check the high score to see if chow it as completed or not
                int hs = GeneralManager.GetLevelHighScore(level.levelId);

                ScoreLabel.gameObject.SetActive(true);
                ScoreLabel.text = hs + "/" + score;
                ScoreLabel.color = Color.white;

                if (hs >= score)
                {
                    ScoreLabel.color = GameModeAssets.get()._ObjectiveTextGreen;
                }
            }
            else
            {
                //There is no score objective so we center the "preploays" title
                _TitleLabel.transform.parent.localPosition = ScoreLabel.transform.localPosition;
            }

			// Every objective button is moved back under the popup and hidden, so buttons from an
			// earlier call do not stay in the grid.
			foreach (ObjectivesButton button in _ObjectivesButtons)
            {
                button.transform.parent = transform;
                button.gameObject.SetActive(false);
            }

			bool isFirstObjective = true;
            List<ObjectivesButton> objectivesButtons = new List<ObjectivesButton>();

            int i = 0;
			// Only non-negative keys are tile objectives; the score entry (-2) and any other
			// negative key get no button. Button index i indexes _ObjectivesButtons, so there must
			// be at least as many buttons as displayed tile objectives.
			foreach (KeyValuePair<int, int> objectiveTile in level.objectives)
			{
                if (objectiveTile.Key > -1)
                {
                    _ObjectivesButtons[i].gameObject.SetActive(true);

                    if (objectiveTile.Key.Equals(TileBase.SPECIAL_BITS_BOSS))
                    {
                        _RequirementsLabel.gameObject.SetActive(false);
                    }

                    // i moves on only when the sprite is set. On failure that button is hidden and
                    // the same slot is reused for the next objective.
                    if (_ObjectivesButtons[i].SetSpriteWithTile(objectiveTile.Key, true, isFirstObjective))
                    {
                        if (objectiveTile.Key.Equals(TileBase.BG_BITS_TURNTABLE))
                        {
                            TileAnimBase anim = _ObjectivesButtons[i].GetComponentInChildren<TileAnimBase>();
                            anim.transform.localScale = Vector3.one * 1.4f;
                            _ObjectivesButtons[i].GetComponent<ObjectivesButtonCheck>()._ScoreLabel.transform.localScale = Vector3.one;
                        }

                        // Moving the button under the holder makes the UIGrid lay it out when
                        // repositionNow is set after the loop.
                        _ObjectivesButtons[i].transform.parent = _ObjectivesHolder;
                        if (_ObjectivesButtons[i] != null)
                        {
                            objectivesButtons.Add(_ObjectivesButtons[i]);
                            _ObjectivesButtons[i].setObjetive(objectiveTile.Value, 0);
                        }

                        i += 1;
                    }
                    else
                    {
                        _ObjectivesButtons[i].gameObject.SetActive(false);
                    }
                }
			}

			_ObjectivesHolder.GetComponent<UIGrid>().repositionNow = true;
		}
	}

	[ContextMenu("Test")]
	void TestUi()
	{
		initBG();
	}

    public override void becameCurrentPopup()
    {
        base.becameCurrentPopup();
        // Booster buttons are refreshed each time the popup comes back on top, with true as the
        // second argument; becameBackgroundPopup passes false.
        setConsuButtons(true, true, _BoosterButtons, _BoosterButtonBaseY);
    }

    public override void becameBackgroundPopup()
    {
        base.becameBackgroundPopup();
        setConsuButtons(true, false, _BoosterButtons, _BoosterButtonBaseY);
    }
}
