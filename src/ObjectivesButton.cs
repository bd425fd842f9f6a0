/*
 * Shows one level objective in the HUD: a pooled tile model, a completion check and a score label,
 * or, for boss tiles, a random localized description line. SetSpriteWithTile has to run first,
 * because it stores the tile bits that setScore and setObjetive branch on. When setScore gets an
 * original requirement larger than the current one, startHalveAnim starts a tween. Update then
 * uses the tween's progress to count the label down from the original value to the new one.
 */
using UnityEngine;

public class ObjectivesButton : MonoBehaviour {

	protected const float START_ALPHA = 0.7f;
	
	protected const float GHOST_DURATION = 1.5f;
	protected const float GHOST_OFFSET = 120;


    const int maxWidthLabelForBoss = 1200;
	
	public UISprite _Sprite;
	public UISprite _Check;
	public UILabel _ScoreLabel;
    public UILabel _Description;

	/// <summary>
	/// Tile bits stored by SetSpriteWithTile; boss handling checks the multitile mask and then the
	/// exact boss or grumpy values.
	/// </summary>
	protected int _TileColorBits;
	
	protected bool _HalveAnim;
	protected bool _HalveAnimStarted;
	
	protected int _Required;
	protected int _OrigRequired;
	protected Tweener _Tween;
	protected string _ObjectiveString = string.Empty;

    protected virtual void Awake()
    {
		getReferences();
	}
	
	public virtual void getReferences()
	{
 		_ScoreLabel.gameObject.SetActive(false);

        if(_Description != null)
        {    
			_Description.gameObject.SetActive(false);
        }
	}
	
	public virtual void setObjetive(int required , int originalRequired = 0)
	{
		setScore (0, required, originalRequired);
	}
	
	public virtual void setScore(int collected , int required, int originalRequired = 0)
	{
		if( required==0 )
		{
			if ((_TileColorBits & TileBase.SPECIAL_MASK_MULTITILE) != 0)
			{
				setPreGameLabelBoss();
			}
			else
			{
				_ScoreLabel.text = collected.ToString();
			}
		}
		else
		{
			// A halving applies only when the original requirement is larger; with the default 0
			// it never does.
			_HalveAnim = (originalRequired>required);
			_Required = required;
			_OrigRequired = originalRequired;
	
			if ((_TileColorBits & TileBase.SPECIAL_MASK_MULTITILE) != 0)
			{
				SetPostGameLabelBoss();
			}
			else
			{
				if(_HalveAnim)
				{
					// Until the animation runs, the label shows the original target, e.g. 3/20
					// rather than 3/10.
					_ScoreLabel.text = collected.ToString()+"/"+originalRequired.ToString();
				}
				else
				{
					_ScoreLabel.text = collected.ToString()+"/"+required.ToString();
				}
			}
		}
		_ScoreLabel.gameObject.SetActive(true);
	}

	protected void setPreGameLabelBoss()
	{
		// Unity's integer Random.Range excludes the upper bound, so numFrase is 1 to 3 and the key
		// ends in 01 to 03.
		int numFrase=Random.Range (1,4);
		_ScoreLabel.gameObject.SetActive(false);
		
		if(_Description!=null)
		{
			if(_TileColorBits==TileBase.SPECIAL_BITS_SUPER_GRUMPY )
            {     
				_Description.text = TextManager.Instance.getText("TID_defeat_boss_monotony_0"+numFrase);
			}
			else if(_TileColorBits==TileBase.SPECIAL_BITS_BOSS)
            {
				string tid = "TID_defeat_boss_hidden_0";
				// Which set of boss lines is used depends on whether the boss has been revealed.
				if(GeneralManager.isLordReveled()) {
					tid = "TID_defeat_boss_revealed_0";
				} else {
					tid = "TID_defeat_boss_hidden_0";
				}

				tid += numFrase.ToString();

				_Description.text =TextManager.Instance.getText(tid);
            }
			
			_Description.gameObject.SetActive(true);
		}
	}

    protected void SetPostGameLabelBoss()
    {
		_ScoreLabel.gameObject.SetActive(false);
		
		if(_Description!=null)
		{	
			if((_TileColorBits==TileBase.SPECIAL_BITS_SUPER_GRUMPY )|| (_TileColorBits==TileBase.SPECIAL_BITS_BOSS))
			{
				if( GameScoreManager.gameWon==true)
				{
					// val is 1 to 9, so it always gets the leading zero and win keys end in 01 to
					// 09; lost keys end in 01 to 05.
					int val=Random.Range(1,10);
					string numFrase = val<10?"0"+val:""+val;
					_Description.text =TextManager.Instance.getText("TID_defeat_boss_win_"+numFrase);
				}
				else
				{	
					int val=Random.Range(1,6);
					string numFrase="0"+val;
					_Description.text =TextManager.Instance.getText("TID_defeat_boss_lost_"+numFrase);
				}
				
				_ScoreLabel.gameObject.SetActive(false);
				_Description.gameObject.SetActive(true);
			}			
		}		
	}

	private void doHalveReqs() {
		_Tween = new Tweener();
		// Update reads only the tween's progress; the vector range itself is not applied to
		// anything.
		_Tween.easeFromTo(Vector3.zero, new Vector3(0, GHOST_OFFSET, 0), GHOST_DURATION, Easing.CircEaseOut);
	}
	
	
	protected virtual void Update()
	{
		if(_HalveAnim && _HalveAnimStarted)
		{
			_Tween.update(true);
			
			int diff = (_OrigRequired - _Required);		
			// The collected part stays at 0 while the required part falls from _OrigRequired to
			// _Required. With 20 and 10, the label reads 0/20, 0/15 and 0/10 at progressPct 0, 0.5
			// and 1.
			_ScoreLabel.text =  0 + "/" + (int)(_OrigRequired - (_Tween.progressPct) * diff);
		}
	}
	
	public bool SetSpriteWithTile( int tileBits, bool isObjetiveCompleted , bool forceEnemyHappy, bool isPreGame = false)
	{
		_TileColorBits = tileBits;

		// Takes a pooled tile for these bits and resets it under this button at the origin.
		GameObject objTile = GamePlayPool.GetFreeItem(tileBits);
		objTile.transform.parent = transform;
		objTile.transform.localRotation = Quaternion.identity;
		objTile.SetActive(true);
		
		objTile.transform.localPosition = Vector3.zero;
		
		TileAnimBase tileAnimationController = objTile.GetComponent<TileAnimBase>();
		tileAnimationController.InHUD = true;
		tileAnimationController.AnimPrefix = tileBits.ToString();
		
		// The check replaces the score label only after the game; before the game the label is
		// always shown.
		bool showCheck = isObjetiveCompleted && !isPreGame;
		_Check.gameObject.SetActive(showCheck);		
		_ScoreLabel.gameObject.SetActive(!showCheck);		

		bool isMonoTony = tileBits.Equals(TileBase.SPECIAL_BITS_SUPER_GRUMPY);
		bool isBoss     = tileBits.Equals(TileBase.SPECIAL_BITS_BOSS);

		if(isMonoTony || isBoss)
		{			
			Vector3 bugenOffset = Vector3.one;
			if (isBoss == true)
			{
				// Boss tiles sit 60 units down and grumpy tiles 90 units up; forceEnemyHappy picks
				// the pre-game pose at 80 percent scale.
				bugenOffset = Vector3.down*60;
			}
			else
			{
				bugenOffset = Vector3.up*90;
			}
			objTile.transform.localPosition = bugenOffset;
			
			string stateAnim = string.Empty;
			if(forceEnemyHappy)
			{
				stateAnim = "PreGamePopup";
				objTile.transform.localScale = Vector3.one*0.8f;
			}
			else
			{
				stateAnim = (isObjetiveCompleted==true)?"WinPopup" : "LosePopup";
				objTile.transform.localScale = Vector3.one;
			}			
			
			tileAnimationController.changeState(stateAnim);
		}
		else if ((tileBits & TileBase.COLOR_ALL) != 0)
		{			
			tileAnimationController.changeState((isObjetiveCompleted == true) ? "GrandFinale" : "ObjectiveMonsterNotReceiving");
		}
		else
		{
			tileAnimationController.changeState("Idle");
		}

		return true;
	}
	
	public int TileColorBits
	{
		get { return _TileColorBits; }
	}
	
	public void startHalveAnim() {
		// Does nothing unless the last setScore call set up a halving.
		if(_HalveAnim)
		{
			_HalveAnimStarted = true;
			doHalveReqs();
		}
	}

	public void hideLabel() {
		_ScoreLabel.gameObject.SetActive(false);
	}
}
