using UnityEngine;

/// <summary>
/// One of the three score stars on the moves tambourine. It fills, with a pop, once the level's
/// star rating for the current score (GeneralManager.CheckStarsForScore, the ScoreTuner star
/// thresholds) reaches its number. Set _StarNumber (1 to 3) in the inspector.
/// </summary>
public class StarAnimator : MonoBehaviour
{
	private const float POP_TIME = 0.5f;
	private const float POP_SCALE = 1.6f;

	public int _StarNumber = 1;
	public UISprite _EmptySprite;
	public UISprite _FullSprite;

	private bool _Filled;
	private Tweener _PopTween;
	private LevelInfo _LevelInfo;
	private int _LevelId = -1;

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void DontShow()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Fills the star when the rating has reached it; a star once filled stays so until Reset.
	/// </summary>
	public void CheckFill()
	{
		if (_Filled || GameManager.instance == null || GameManager.instance.currentLevel == null)
		{
			return;
		}

		int levelId = GameManager.instance.currentLevel.levelId;
		if (_LevelInfo == null || _LevelId != levelId)
		{
			_LevelInfo = GeneralManager.GetLevelInfo(levelId);
			_LevelId = levelId;
		}

		if (GeneralManager.CheckStarsForScore(_LevelInfo, GameScoreManager.totalScore) >= _StarNumber)
		{
			_Filled = true;
			setSprites();
			_PopTween = new Tweener();
			_PopTween.easeFromTo(Vector3.one * POP_SCALE, Vector3.one, POP_TIME, Easing.BackEaseOut);
		}
	}

	/// <summary>
	/// Empties the star for a new game, without animation.
	/// </summary>
	public void Reset()
	{
		_Filled = false;
		_PopTween = null;
		_LevelInfo = null;
		_LevelId = -1;
		_FullSprite.transform.localScale = Vector3.one;
		setSprites();
	}

	private void Update()
	{
		if (_PopTween != null && _PopTween.animating)
		{
			_PopTween.update(true);
			_FullSprite.transform.localScale = _PopTween.progression;
		}
	}

	private void setSprites()
	{
		_FullSprite.gameObject.SetActive(_Filled);
		_EmptySprite.gameObject.SetActive(!_Filled);
	}
}
