/*
 * HUD panel that mirrors the game's turn count into a label and toggles the star row. Update
 * compares a cached count with the game's count each frame and acts only on a change. The
 * tambourine stays hidden until the first change on a level with limited turns.
 */
using UnityEngine;

/// <summary>
/// Tambourine panel.
/// Shows the amount of turns left
/// </summary>
public class TambourinePanel : MonoBehaviour
{
	private const string RATING_BAR_NORMAL = "rating_bar_01";
	private const string RATING_BAR_BOSS = "rating_bar_02";
	private const string RATING_BAR_SUPER_GRUMPY = "rating_bar_03";
	private const string TAMBURINE_NORMAL = "tamburine_01";
	private const string TAMBURINE_BOSS = "tamburine_02";
	private const string TAMBURINE_SUPER_GRUMPY = "tamburine_03";
	private const string INFO_BG_REGULAR = "topbar_regular";
	private const string INFO_BG_SUPER_GRUMPEE = "topbar_grumpee";
	private const string INFO_BG_BOSS = "topbar_evil";
	
	private const float SCORE_0_DEGREES = 85;
	private const float SCORE_1_DEGREES = 101f;
	private const float SCORE_2_DEGREES = 135f;
	private const float SCORE_3_DEGREES = 167f;
	private const float SCORE_FULL_DEGREES = 180f;
	
	public UILabel _TurnsValueLabel;
	public UILabel _TurnsTextLabel;
	public Transform _TurnsHolder;
	public GameObject _TabourineHolder;
	public StarAnimator[] _StarAnimators;

	
	private int turnsLeft = 0;

	private Vector3 turnsWithStarPosition;
	private Vector3 turnsWithoutStarPosition;
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		_TabourineHolder.SetActive( false );
		
		_TurnsTextLabel.text = TextManager.Instance.getText("TID_HUD_MOVES");
		
		turnsWithStarPosition = _TurnsHolder.localPosition;
		// The no-stars spot is 70 units above the normal one, so the count moves up when the stars
		// are hidden.
		turnsWithoutStarPosition = _TurnsHolder.localPosition + 70 * Vector3.up;
	}
	
	public void toogleShowingStars(bool show)
	{
		foreach( StarAnimator star in _StarAnimators )
		{
			if (!show)
				star.DontShow();
			else {
				star.Show();
				star.CheckFill();
			}
		}
		_TurnsHolder.localPosition = show ? turnsWithStarPosition : turnsWithoutStarPosition;
	}
	
	public void reset()
	{
		foreach( StarAnimator star in _StarAnimators )
		{
			star.Reset();
		}	
	}

	private void Update() 
	{
		if (GameManager.instance != null && 
		    GameManager.instance.game != null &&
		    _TurnsValueLabel != null &&
		    turnsLeft != GameManager.instance.game.turnsLeft)
		{
			if (GameManager.instance.game.currentLevel != null)
			{
				// Endless levels hide both labels. The cache is not updated here, so this branch
				// repeats every frame.
				if (GameManager.instance.game.currentLevel.endlessTurns)
				{
					_TurnsValueLabel.enabled = false;
					_TurnsTextLabel.enabled = false;
				}
				else
				{
					if (!_TurnsValueLabel.enabled)
					{
						_TurnsValueLabel.enabled = true;
						_TurnsTextLabel.enabled = true;
					}
					//Show the tambourine ONLY whne the level starts, so note when it receveid the first turn
					if (!_TabourineHolder.activeSelf)
					{
						_TabourineHolder.SetActive(true);
					}
					turnsLeft = GameManager.instance.game.turnsLeft;
					_TurnsValueLabel.text = turnsLeft.ToString();
				}
			}
			else
			{
				// Without a level the value is blanked and the cache stays stale, so this also
				// repeats each frame.
				_TurnsValueLabel.text = string.Empty;
			}
		}
	}
}
