/*
 * Shows the popup offered when the player runs out of moves. It lays out the level's objectives
 * with their collected counts, offers extra moves for gold, and picks which character holders and
 * labels to show for boss and regular levels. PopupBase's awake and initBG drive the setup.
 * Character models are pulled from GamePlayPool shortly after awake, while initBG hides every
 * holder and then setVisibility re-enables the ones that fit the level type. Buying resumes the
 * game and closes the popup; closing ends the game.
 */
using UnityEngine;

using com.ootii.Messages;
using System.Collections.Generic;

public class OutOfMovesPopup : PopupBase
{

	public Transform melodyHolder;
	public Transform jingleHolder;
	public Transform monotonyHolder;
	public Transform dreamcrackerHolder;
	public Transform dreamcrackerHiddenHolder;
	public GameObject _RequirementsHolder;
	public UILabel RequirementsTextLabel;
	public UILabel BossTextLabel;
	public UILabel _GetMovements;
	public UILabel TitleLabel;


	/// <summary>
	/// Slots for objective icons, filled in the order objectives are shown. There must be at least
	/// as many slots as the level has displayable objectives, because setObjectivesButtons indexes
	/// them directly.
	/// </summary>
	public ObjectivesButtonCheck[] _Objectives;

	TextButton BuyButton;

	protected override void awake ()
	{
		base.awake ();
		Invoke ("LoadAllCharacters", 0.1f); //load after the bg and anim are in position
	}
	/// <summary>
	/// Only the melody, jingle and monotony holders receive a pooled character here; the
	/// dreamcracker holders get none.
	/// </summary>
	private void LoadAllCharacters() {
		LoadCharacter (melodyHolder, GamePlayPool.PrefabKey.MELODY, "melody", "NoMoves");
		LoadCharacter (jingleHolder, GamePlayPool.PrefabKey.YELLOW, "jingle", "NoMoves");
		LoadCharacter (monotonyHolder, GamePlayPool.PrefabKey.MONOTONY, "monotony", "NoMoves");
	}
	/// <summary>
	/// Takes a free pooled object for the key and reparents it under the holder with an identity
	/// local transform, so it sits at the holder's origin. It then marks its TileAnimBase as in a
	/// popup and starts the named state with the given prefix, for example prefix melody and state
	/// NoMoves.
	/// </summary>
	private void LoadCharacter(Transform holder, GamePlayPool.PrefabKey character, string name, string state) {
		GameObject m = GamePlayPool.GetFreeItem(character);
		m.transform.parent = holder;
		m.transform.localScale = Vector3.one;
		m.transform.localPosition = Vector3.zero;
		m.transform.localRotation = Quaternion.identity;

		TileAnimBase aux = m.GetComponent<TileAnimBase>();
		aux.InPopup = true;
		aux.AnimPrefix = name;
		aux.changeState(state, 0.1f);
	}
	protected override void initBG()
	{
		base.initBG();
		
		// The button text is built here rather than from a text id, since an empty id is passed.
		// The price shown in textTwo is read once, when the popup opens.
		BuyButton = new TextButton ("OutOfMovesPopup.BuyButton", string.Empty, false);
		BuyButton.text = TextManager.Instance.getText ("TID_buy_x_moves_for", new string[]{"5"}, false);

		BuyButton.textTwo = "" + GameManager.instance.game.getMoreMovesPrice ();
		// Clicks go to buyMoreMoves. The collider is registered so that PopupBase can disable it
		// while this popup is in the background.
		BuyButton.interactiveObject.addEventListener ("OnClick", buyMoreMoves);
		addButton (BuyButton.interactiveObject.gameObject,false);
		
		//default texts and popQueue texts
		RequirementsTextLabel.text = TextManager.Instance.getText ("TID_GOALS_BANNER_TITLE",false);
		BossTextLabel.text = TextManager.Instance.getText("TID_NO_MOVES_BOSS_DESC", false);
		BossTextLabel.gameObject.SetActive(false);
		_GetMovements.text = TextManager.Instance.getText ("TID_GET_MOVES",false);
		_TitleLabel.text = TextManager.Instance.getText ("TID_NO_MOVES",false);

		//quick hack to fix the mockup
		melodyHolder.gameObject.SetActive(false);
		jingleHolder.gameObject.SetActive(false);
		monotonyHolder.gameObject.SetActive(false);
		dreamcrackerHolder.gameObject.SetActive(false);
		dreamcrackerHiddenHolder.gameObject.SetActive(false);

		// showTopbar saves the top bar's current depth and lifts it to this popup's depth;
		// hideTopbar later restores it.
		showTopbar ();

		// Objectives are laid out first; then setVisibility turns back on only the holders and
		// labels that fit the level type.
		setObjectivesButtons ();
		setVisibility();
	}
	/// <summary>
	/// On boss or grumpee levels, the goals banner is swapped for the boss description and a boss
	/// audio trigger is sent. Melody and jingle are hidden first, and toggleBosses may show them
	/// again. On other levels, both characters and the goals banner are shown.
	/// </summary>
	private void setVisibility() {
		if(GameManager.instance.game.isBossOrGrumpeeLevel()) {
			melodyHolder.gameObject.SetActive(false);
			jingleHolder.gameObject.SetActive(false);
			RequirementsTextLabel.gameObject.SetActive(false);
			BossTextLabel.gameObject.SetActive(true); 
			toggleBosses();
			AudioManager.sendBossTrigger("win");
		}
		else {
			melodyHolder.gameObject.SetActive(true);
			jingleHolder.gameObject.SetActive(true);
			dreamcrackerHiddenHolder.gameObject.SetActive(false);
			RequirementsTextLabel.gameObject.SetActive(true);
			BossTextLabel.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Super grumpee is checked before the plain boss case. In both branches melody and jingle end
	/// up visible; the first branch also hides the monotony and dreamcracker holders.
	/// </summary>
	private void toggleBosses() {
		if(GameManager.instance.game.isSuperGrumpeeLevel()) {
			monotonyHolder.gameObject.SetActive(false);
			dreamcrackerHolder.gameObject.SetActive(false); 
			dreamcrackerHiddenHolder.gameObject.SetActive(false);
			melodyHolder.gameObject.SetActive(true);
			jingleHolder.gameObject.SetActive(true);
		}
		else if(GameManager.instance.game.isBossLevel()){
			melodyHolder.gameObject.SetActive(true);
			jingleHolder.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Unlike the base version, this closes without checking transitioning and also marks the game
	/// as ended, so declining the offer finishes the round.
	/// </summary>
	public override void closePressed () 
	{
		closePopup ();
		hideTopbar ();
		GameManager.instance.game.setEnded();
	}

	/// <summary>
	/// Debits the current price only when the gold balance covers it. It then resumes play with
	/// GeneralManager.BUY_MORE_MOVES_COUNT extra moves and closes the top popup immediately. With
	/// too little gold, it opens HCShopPopup and leaves this popup open.
	/// </summary>
	public void buyMoreMoves(IBaseEvent baseEvent) 
	{
		int price = GameManager.instance.game.getMoreMovesPrice ();
		if (Payments.GetGoldBalance () >= price) {
			Payments.DebitBalance(Payments.currencyGoldIdentifier, price);
			AudioManager.playOneShotTotal (AudioManager.ID_SFX_PURCHASE_SUCCESS);
			GameManager.instance.game.resumeEnded (GeneralManager.BUY_MORE_MOVES_COUNT);
			PopupManager.instance.closePopupImmediate ();
			Analytics.UseMoreMoves();
			hideTopbar ();
		} else {
			PopupManager.instance.openPopup<HCShopPopup> ("Popups/HCShopPopup");
		}
	}

	void doRefillHearts (PopupBase pop)
	{
		if (Payments.GetGoldBalance () >= GeneralManager.HEART_REFILL_COST) {
			Payments.DebitBalance(Payments.currencyGoldIdentifier, GeneralManager.HEART_REFILL_COST);
			HeartManager.instance.fillHearts ();
			PopupManager.instance.closePopupImmediate ();
		} else {
			PopupManager.instance.openPopup<HCShopPopup> ("Popups/HCShopPopup");
		}
	}

	/// <summary>
	/// Does nothing if there is no current level or the level has no objectives. All slots are
	/// hidden first, then each objective with a key above -1 fills the next slot. A slot whose
	/// sprite cannot be set is hidden and reused by the next objective, so only shown objectives
	/// advance len2.
	/// </summary>
	public void setObjectivesButtons()
	{
		if( GameManager.instance != null && GameManager.instance.currentLevel != null && GameManager.instance.currentLevel.objectives.Count > 0 ) {
			for( int i = 0, len = _Objectives.Length; i < len; ++i ) {
				_Objectives[i].gameObject.SetActive(false);
			}

			List<ObjectivesButton> activeObj = new List<ObjectivesButton>(5);

			int len2 = 0;
			foreach( KeyValuePair<int,int> obj in GameManager.instance.currentLevel.objectives ) {
				if( obj.Key > -1 ) {
					int val = 0;
					GameScoreManager.collectedByType.TryGetValue(obj.Key,out val);
					// An objective is complete once collected reaches the target: a target of 10
					// with 12 collected gives 10 - 12 = -2, which counts as done.
					bool completed = obj.Value-val <= 0;
					bool useTile = true;
					ObjectivesButtonCheck objective = _Objectives[len2];
					objective.gameObject.SetActive(true);
					if( objective.SetSpriteWithTile(obj.Key, completed, useTile) ) {
						activeObj.Add(objective);
						objective.setScore(val,obj.Value);
						++len2;
					} else {
						objective.gameObject.SetActive(false);
					}
				}
			}
			
			// Centres the row on x = 0. With three buttons the offset is 1, giving x = -210, 0 and
			// 210; with two it is 0.5, giving -105 and 105.
			float offset = (activeObj.Count-1)/2f;
			for( int i = 0, len = activeObj.Count; i < len; ++i ) {
				activeObj[i].transform.localPosition = new Vector3( PopupBase.REQUIREMENT_SPACING * (i-offset), activeObj[i].transform.localPosition.y, 0 );
			}
		}
	}

	/// <summary>
	/// Lets initBG be rerun from the component's context menu in the editor.
	/// </summary>
	[ContextMenu("Test")]
	void TestUi()
	{
		initBG();
	}
}
