/*
 * Shows the end-of-level popup with the score, stars, objective progress, booster offers, and
 * buttons for the next level or a replay. initBG builds the buttons and objective icons and sets
 * stars already held to full size. When the slide-in ends, transitionInEnded starts tweens for
 * newly earned stars, shows the friends bar and starts the score count-up. update plays the star
 * tweens one at a time and only then counts the score up. nextPressed and rePlayClicked both
 * ignore a second press through _GoingToLevelAlready and fall back to the heart shop when no
 * hearts remain.
 */
using UnityEngine;
using System.Collections.Generic;
using com.ootii.Messages;
using com.valnoza.config.generated;
using System;

public class PostGamePopup : PopupBase 
{
	const bool MAP_PROGRESS_ENABLED = true;
	const float STAR_INTERVAL = 0.7f;

	/// <summary>
	/// Set by nextPressed when a first completion sends the player through the map progression.
	/// </summary>
	public static bool _BackToGameAfterProgression;
	public static bool _BackToGameAfterCutscene;

	public UILabel _RequirementsLabel;
	public UISprite[] _Stars;
	public UILabel _ScoreLabel;

	public ObjectivesButtonCheck[] _Objectives;
	public GameObject _Boosters;
	public Transform _ObjectivesHolder;
	public UILabel _BoostersLabel;
	public ConsumableButtonPopup[] _BoosterButtons;
	public GameObject _PostBottom;
	public Texture2D shareData;

	protected int _FacebookPanelDepth;
	/// <summary>
	/// One slot per star; only stars earned in this game get a tween, and the rest stay null.
	/// </summary>
	protected Tweener[] _StarTweens;

	protected FriendsHighscorePanel _FacebookFriendsBar;
	protected float _BoosterButtonBaseY;

	TextButton _NextLevelButton;
	TextButton _PlayAgainButton;
	int _ShownScore;
	bool _ScoreAnimStarted;
	/// <summary>
	/// Set once a next-level or replay action is under way, so further presses are ignored.
	/// </summary>
	bool _GoingToLevelAlready;

	protected override void initBG ()
	{
		base.initBG();

		_GoingToLevelAlready = false;

		if (_BoostersLabel != null) {	
			_BoostersLabel.text = TextManager.Instance.getText("TID_PREGAME_POPUP_BOOSTERS", false);	
		}
		
		if (_BoosterButtons != null && _BoosterButtons.Length > 0 ) {	
			// The first booster button's y is kept as the base height passed on to
			// setConsuButtons.
			_BoosterButtonBaseY = _BoosterButtons[0].transform.localPosition.y;	
		} else if (_Boosters != null) {	
			_Boosters.SetActive(false);	
		}

		// Boosters for the next session are shown enabled and sparkling as soon as the popup
		// opens.
		setConsuButtons (true,true, _BoosterButtons, _BoosterButtonBaseY);
		
		_RequirementsLabel.text = TextManager.Instance.getText ("TID_GOALS_BANNER_TITLE",false);
		
		string fullPrefix = "PostGamePopupWin";
		
		_NextLevelButton = new TextButton (fullPrefix + ".NextButton", "TID_NEXT_LEVEL", true);
		addButton (_NextLevelButton.interactiveObject.gameObject);
		_NextLevelButton.interactiveObject.addEventListener ("OnClick", nextPressed);
		
		_PlayAgainButton = new TextButton (fullPrefix + ".ReplayButton", "TID_REPLAY", true);
		addButton (_PlayAgainButton.interactiveObject.gameObject);
		_PlayAgainButton.interactiveObject.addEventListener ("OnClick", rePlayClicked);


		setObjectivesButtons ();

		_StarTweens = new Tweener[_Stars.Length];
		LevelInfo levelInfo = GeneralManager.GetLevelInfo(GeneralManager.instance.levelIDToStart);
		int starsBefore = Mathf.Max(GameScoreManager.previousStarCount, 0);
		int starsNow = GeneralManager.CheckStarsForScore(levelInfo, GameScoreManager.totalScore);

		// Shows the smaller of the previous and current star counts at full scale. With 1 star
		// before and 3 now, one star shows and transitionInEnded later grows stars two and three;
		// with no improvement, the current count is shown directly.
		int starsToShow = starsNow > starsBefore ? starsBefore : starsNow;

		for (int i = 0; i < _Stars.Length; i++)
		{
			_Stars[i].transform.localScale = i < starsToShow ? Vector3.one : Vector3.zero;
		}

		// The next button is offered when this game was won or the level had already been
		// completed. Otherwise only the replay button remains, moved to the OneButtonHolder child
		// and widened.
		bool notMaxLevel = GameScoreManager.gameWon || GeneralManager.lastCompletedLevelID >= GameManager.instance.currentLevel.levelId;

		_NextLevelButton.setActive (notMaxLevel);

		if( !notMaxLevel ){
			Transform t =  this.transform.FindChild("OneButtonHolder");
			_PlayAgainButton.gameObject.transform.position = t.position;
		}

		ButtonSpriteResizer btnresizer = _PlayAgainButton.interactiveObject.gameObject.GetComponent<ButtonSpriteResizer> ();
		if (btnresizer != null) {
			if(notMaxLevel){
				btnresizer.ToShrinkedWidth();
			}else{
				btnresizer.ToFullWidth();
			}
		}

		// Level ids are zero-based, so id 4 is shown as level 5.
		_TitleLabel.text = TextManager.Instance.getText("TID_level",false) + " " + (GameManager.instance.currentLevel.levelId+1);

		_FacebookFriendsBar = _PostBottom.GetComponent<FriendsHighscorePanel>();

		// The UniRate event is logged only on a boss level that is also the most recently
		// completed level.
		if (notMaxLevel && GeneralManager.lastCompletedLevelID == GameManager.instance.currentLevel.levelId) 
		{
		

			if( GameManager.instance.game.isBossLevel() ) 
			{
				UniRate.Instance.LogEvent( true );
			}

		}
		AudioManager.VolumeMusicTunerReset ();
	}

	protected override void transitionInEnded()
	{
		if (GameScoreManager.gameWon) 
		{
			int curLevelNumberIndex = GameManager.instance.currentLevel.levelId;
			LevelInfo levelInfo = GeneralManager.GetLevelInfo(curLevelNumberIndex);
			int starsBefore = Mathf.Max(GameScoreManager.previousStarCount, 0);
			int starsNow = GeneralManager.CheckStarsForScore(levelInfo, GameScoreManager.totalScore);
			for(int a = 0; a < _Stars.Length; a++)
			{
				// Only stars between the previous and new counts get tweens, growing from zero to
				// full size over STAR_INTERVAL. With starsBefore 1 and starsNow 3, indices 1 and 2
				// animate.
				if(starsNow > starsBefore && a >= starsBefore && a < starsNow)
				{
					_Stars[a].gameObject.SetActive(true);
					Tweener tween = new Tweener();
					tween.easeFromTo(Vector3.zero, Vector3.one, STAR_INTERVAL, 
					                 new Tweener.TweenDelegate(Easing.ElasticEaseOut));
					_StarTweens[a] = tween;
				}
			}
		}
		
		if (_FacebookFriendsBar != null) 
		{
			// The friends bar takes the depth computed in setDepth before it is shown.
			_FacebookFriendsBar.setDepth(_FacebookPanelDepth);
			_FacebookFriendsBar.show();
		}

		// From here, update starts counting the score up once the star tweens are done.
		_ScoreAnimStarted = true;

		base.transitionInEnded();
	}

	public override void setDepth ( int i )
	{
		base.setDepth(i);

		// This is two above the popup and one above its child panels, so the friends bar draws on
		// top.
		_FacebookPanelDepth = i + 2;
	}

	/// <summary>
	/// Reads a DateTime stored in PlayerPrefs as the string form of a binary DateTime value. A
	/// missing key returns a default DateTime; a string that fails to parse as a number is logged
	/// and also returns the default.
	/// </summary>
	System.DateTime getTimeStamp(string id){

		string timeStampBinary = string.Empty;

		try{
			timeStampBinary = PlayerPrefs.GetString(id);
			//if id doesn't exist, timeStampBinary = string.empty;
			if(timeStampBinary == string.Empty){
				return new System.DateTime();
			}
			return DateTime.FromBinary(System.Convert.ToInt64(timeStampBinary));
		}catch(System.FormatException ex){
			Debug.LogError(ex + "/n ID: " + id +" as String " + timeStampBinary);
		}
		return new System.DateTime();
	}

	private bool roadBlocked()
	{
		if (GeneralManager.isCurrentlyRoadBlocked ()) {
			// Blocked only while the unlock time is still later than the local time now.
			int dateComparation = GeneralManager.getRoadblockUnlockDateTime().CompareTo (System.DateTime.Now);

			return dateComparation > 0;
		}

		return false;
	}
	void hideObjectives()
	{

		// Hides every objective slot and moves it back under the popup root, so slots from an
		// earlier layout do not stay in the grid.
		for(int i =_Objectives.Length -1; i >= 0; --i){
			_Objectives[i].gameObject.SetActive(false);
			_Objectives[i].transform.parent = this.transform;
		}
	
	}
	/// <summary>
	/// Builds objectives from the info of the level in levelIDToStart and does nothing if no info
	/// is found or the level has no objectives. The score label starts from the total divided by
	/// GameScoreManager.BoosterScoreFactor, which is where the count-up begins.
	/// </summary>
	public void setObjectivesButtons()
	{	
		Level aux = null;
		LevelInfo levelInfo = null;
		
		if(GeneralManager.instance.levelIDToStart > -1)
		{
			levelInfo = GeneralManager.GetLevelInfo(GeneralManager.instance.levelIDToStart);
			if(levelInfo != null)
			{
				aux = new Level(levelInfo);
			}
		}
		
		if(aux != null && aux.objectives.Count > 0)
		{
			_ShownScore = (int)(GameScoreManager.totalScore / GameScoreManager.BoosterScoreFactor);
			_ScoreLabel.text = TextManager.Instance.getText("TID_your_score", false) + "  " + _ShownScore;
		hideObjectives();

			List<ObjectivesButton> btns_auxList = new List<ObjectivesButton>(4);

			int objCounter = 0;
		// Objectives with key -1 are skipped, and a boss objective hides the requirements label. A
		// slot whose sprite cannot be set is hidden and reused by the next objective.
		foreach( KeyValuePair<int,int> obj in aux.objectives ) {
			if( obj.Key > -1 ) {

				if(obj.Key.Equals(TileBase.SPECIAL_BITS_BOSS)){
					_RequirementsLabel.gameObject.SetActive(false);
				}
				
					int val = 0;
					GameScoreManager.collectedByType.TryGetValue (obj.Key, out val);
					
					bool completed = obj.Value - val <= 0;
					bool useTile = false;
					
					ObjectivesButtonCheck objective = _Objectives [objCounter];
					// Unfinished goals are reported with the remaining amount (a target of 20 with
					// 15 collected reports 5), using the objective type at the current slot index.
					if (!completed) {
						Analytics.GoalsLeft(levelInfo.ObjectiveTypes[objCounter], obj.Value - val); 
					} 
					
					objective.gameObject.SetActive (true);

					if (objective.SetSpriteWithTile (obj.Key, completed, useTile)) {
						// Shown slots are reparented into the grid holder; UIGrid arranges them
						// once repositionNow is set below.
						objective.transform.parent = _ObjectivesHolder;
						btns_auxList.Add(objective);
						objective.setScore (val, obj.Value,0);
						++objCounter;
					} else {
						objective.gameObject.SetActive (false);
					}
				}
			}
			_ObjectivesHolder.GetComponent <UIGrid> ().repositionNow = true;
		}
	}
	
	public void nextPressed(IBaseEvent baseEvent = null)
	{

		if (_GoingToLevelAlready)
			return;
		
		bool roadBlocked = this.roadBlocked();
		// True when the active roadblock sits on the level just played.
		bool levelGBlocked = GeneralManager.getActiveRoadBlockLeveId() == GameManager.instance.currentLevel.levelId;

		
		// Since && binds before ||, this reads as (roadblocked and blocked at this level) or last
		// level. Either case returns to the menu with the map progress animation set for this
		// level.
		if (roadBlocked == true && levelGBlocked == true || GameManager.instance.currentLevel.levelId >= GeneralManager.LevelCount - 1)
		{
			ProgressionView.setMapProgressAnimVars(GameManager.instance.currentLevel.levelId);
			GameScope.Instance.UIRoot.GetComponent<InGameView>().reset();
			GameScoreManager.Reset();
			GameManager.backToMenu();
		}

		else if (HeartManager.instance.getHeartsRemaining() > 0)
		{
			int nextLevel = GameManager.instance.currentLevel.levelId + 1;

				// A first completion, where the last completed level is this one and no stars were
				// held before, goes through the map progression with the next level queued and
				// _BackToGameAfterProgression set.
				if(GeneralManager.lastCompletedLevelID == GameManager.instance.currentLevel.levelId  && GameScoreManager.previousStarCount < 1){
					ProgressionView.setMapProgressAnimVars(GameManager.instance.currentLevel.levelId);
					_BackToGameAfterProgression = true;
					GeneralManager.instance.levelIDToStart = nextLevel;
					// Cutscenes are keyed one above the next level id: with current id 4, the next
					// id is 5 and the lookup is for 6. The matching _Cutscenes entry shares its
					// index in _CutscenesLevels.
					if(CutscenesConfig.instance._CutscenesLevels.Contains(nextLevel+1)){
						GameManager.GoToCutscene(CutscenesConfig.instance._Cutscenes[CutscenesConfig.instance._CutscenesLevels.IndexOf(nextLevel+1)]._Scene);
					}
					else{
						GameManager.backToMenu();
					}
				}
				else if(CutscenesConfig.instance._CutscenesLevels.Contains(nextLevel+1)){
					GameManager.GoToCutscene(CutscenesConfig.instance._Cutscenes[CutscenesConfig.instance._CutscenesLevels.IndexOf(nextLevel+1)]._Scene);
				}
				else{
					// With no progression and no cutscene, the view and score are reset and the
					// next level starts directly.
					GameScope.Instance.UIRoot.GetComponent<InGameView>().reset();
					GameScoreManager.Reset();
					GeneralManager.instance.levelIDToStart = nextLevel;
					GameManager.instance.startAnotherSession();
				}

			// The flag is set after whichever branch ran, and closePopup starts the slide-out.
			_GoingToLevelAlready = true;
			closePopup();

		}
		else
		{
			// With no hearts left, the heart shop opens instead.
			GeneralManager.OpenHeartShop (false);
		}
	}
	

	/// <summary>
	/// Replays the level in levelIDToStart, left unchanged, after resetting the view and score.
	/// With no hearts, the heart shop opens instead.
	/// </summary>
	public void rePlayClicked(IBaseEvent baseEvent = null)
	{
		if (_GoingToLevelAlready)
			return;

		if (HeartManager.instance.getHeartsRemaining() > 0)
		{

			_GoingToLevelAlready = true;
			closePopup();
			GameScope.Instance.UIRoot.GetComponent<InGameView>().reset();
			GameScoreManager.Reset();
			
			GameManager.instance.startAnotherSession();

		}
		else
		{
			GeneralManager.OpenHeartShop (false);
		}
	}

	protected override void update()
	{
		base.update ();
		
		// Advances only the first star tween still animating, sends its star sound once with a
		// 1-based star number, and returns. This means later stars and the score count-up wait
		// until that tween ends.
		for(int i = 0; i < _StarTweens.Length; i++)
		{
			Tweener tween = _StarTweens[i];
			if(tween != null && tween.animating)
			{
				tween.update(true);
				_Stars[i].transform.localScale = tween.progression;
				
				if(!tween.sfxSent)
				{
					AudioManager.sendSFXGainedStar(i + 1);
					tween.sfxSent = true;
				}
				
				return;
			}
		}

		// Each frame adds a tenth of the remaining gap, and snaps to the total once the gap falls
		// below a tenth of the total. A total of 1000 counted from 0 goes 100, 190, 271 and so on
		// until the gap drops under 100, then jumps to 1000.
		if (_ScoreAnimStarted && _ShownScore < GameScoreManager.totalScore) 
		{
			int missingScore = GameScoreManager.totalScore - _ShownScore;
			if (missingScore < GameScoreManager.totalScore / 10) 
			{
				_ShownScore = GameScoreManager.totalScore;
			} 
			else 
			{
				_ShownScore += missingScore/10;
			}
			_ScoreLabel.text = TextManager.Instance.getText("TID_your_score", false) + "  " + _ShownScore;
		}

	}

	/// <summary>
	/// Closing this popup always returns to the menu after starting the slide-out.
	/// </summary>
	public override void closePressed ()
	{
		closePopup ();
		GameManager.backToMenu();
	}

	/// <summary>
	/// Releases the friends bar before the base clean; closePopup calls clean during the slide-out.
	/// </summary>
	public override void clean ()
	{
		if (_FacebookFriendsBar != null) 
		{
			_FacebookFriendsBar.clean();
			_FacebookFriendsBar = null;
		}

		base.clean ();
	}

	[ContextMenu("Test")]
	void TestUi()
	{
		initBG();
	}
	
	public override void closePopup ()
	{
		base.closePopup ();
	}
	
	/// <summary>
	/// Coming back to the front re-lays out the boosters with sparkle on.
	/// </summary>
	public override void becameCurrentPopup ()
	{
		base.becameCurrentPopup();
		
		setConsuButtons (true,true, _BoosterButtons, _BoosterButtonBaseY);
	}
	
	/// <summary>
	/// In the background the boosters stay enabled but without sparkle, and the top bar is hidden.
	/// </summary>
	public override void becameBackgroundPopup ()
	{
		base.becameBackgroundPopup();

		setConsuButtons(true,false, _BoosterButtons, _BoosterButtonBaseY);
		GeneralManager.instance.dispatch(new BaseEvent("HideTopBar", null, null));
	}
}
