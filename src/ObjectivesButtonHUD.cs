using System;
using UnityEngine;

/// <summary>
/// One objective counter in the gameplay HUD and the target of the collected tiles' flight: a
/// pooled tile of the objective's type, the count still to collect, and a check once the level's
/// objective is met. InGameView fills it, parks unused ones under the pool holder, and fades them
/// in (the first tutorial keeps them hidden until it fades them in itself).
/// </summary>
public class ObjectivesButtonHUD : MonoBehaviour
{
	private const float FADE_TIME = 0.4f;

	public UILabel _ScoreLabel;
	public UISprite _Check;
	/// <summary>
	/// The widget whose alpha shows and hides the whole button.
	/// </summary>
	public UIWidget _Widget;

	private int _CurrentBits;
	private GameObject _TileObj;
	private TileAnimBase _TileAnim;
	private bool _Visible;
	private bool _ShowLabel = true;

	private Tweener _FadeTween;
	private Action _FadeCallback;

	/// <summary>
	/// Gives the shown tile back to the pool and hides the button, ready for a new level or a
	/// restart.
	/// </summary>
	public void Init()
	{
		releaseTile();
		_CurrentBits = 0;
		_ShowLabel = true;
		_FadeTween = null;
		_FadeCallback = null;
		_ScoreLabel.text = string.Empty;
		_Check.gameObject.SetActive(false);
		SetVisibility(false, false);
	}

	public int CurrentBits
	{
		get { return _CurrentBits; }
	}

	/// <summary>
	/// True once the collected count of this button's type reaches the level's objective.
	/// </summary>
	public bool IsAccomplished()
	{
		if (_CurrentBits == 0 || GameManager.instance == null || GameManager.instance.currentLevel == null)
		{
			return false;
		}

		int required;
		if (!GameManager.instance.currentLevel.objectives.TryGetValue(_CurrentBits, out required))
		{
			return false;
		}

		int collected = 0;
		if (GameScoreManager.collectedByType != null)
		{
			GameScoreManager.collectedByType.TryGetValue(_CurrentBits, out collected);
		}
		return collected >= required;
	}

	/// <summary>
	/// Shows a tile of the given type, taken from the pool only when the type changes, since
	/// InGameView calls this on every objective update. Returns false when the pool has no tile for
	/// these bits.
	/// </summary>
	public bool SetSpriteWithTile(int tileBits, bool inHUD)
	{
		if (tileBits != _CurrentBits || _TileObj == null)
		{
			releaseTile();

			GameObject objTile = GamePlayPool.GetFreeItem(tileBits);
			if (objTile == null)
			{
				return false;
			}

			_CurrentBits = tileBits;
			_TileObj = objTile;
			objTile.transform.parent = transform;
			objTile.transform.localRotation = Quaternion.identity;
			objTile.transform.localPosition = Vector3.zero;
			objTile.transform.localScale = Vector3.one;

			_TileAnim = objTile.GetComponent<TileAnimBase>();
			if (_TileAnim != null)
			{
				_TileAnim.InHUD = inHUD;
				_TileAnim.AnimPrefix = tileBits.ToString();
				_TileAnim.changeState(TileAnimBase.STATE_OBJECTIVE_MONSTER_NOT_RECEIVING);
			}
		}

		updateAccomplished();
		return true;
	}

	public void SetText(string text)
	{
		_ScoreLabel.text = text;
		updateAccomplished();
	}

	public void SetVisibility(bool visible, bool animated)
	{
		_Visible = visible;
		if (animated)
		{
			startFade(visible, null);
		}
		else
		{
			_FadeTween = null;
			_Widget.alpha = visible ? 1f : 0f;
		}
	}

	/// <summary>
	/// showLabel false hides the count (multi-tile objectives have none). A button already shown
	/// only refreshes its label; the callback then runs at once. While a tutorial hides the
	/// objectives the button stays hidden and the callback does not run.
	/// </summary>
	public void FadeIn(bool showLabel, bool animated, Action callback)
	{
		_ShowLabel = showLabel;
		updateAccomplished();

		if (TutorialManager.hideObjectives())
		{
			return;
		}

		if (_Visible)
		{
			if (callback != null)
			{
				callback();
			}
			return;
		}

		_Visible = true;
		if (animated)
		{
			startFade(true, callback);
		}
		else
		{
			_Widget.alpha = 1f;
			if (callback != null)
			{
				callback();
			}
		}
	}

	private void Update()
	{
		if (_FadeTween != null && _FadeTween.animating)
		{
			_FadeTween.update(true);
			_Widget.alpha = _FadeTween.progression.x;
			if (!_FadeTween.animating)
			{
				_FadeTween = null;
				Action callback = _FadeCallback;
				_FadeCallback = null;
				if (callback != null)
				{
					callback();
				}
			}
		}
	}

	private void startFade(bool visible, Action callback)
	{
		_FadeCallback = callback;
		_FadeTween = new Tweener();
		_FadeTween.easeFromTo(Vector3.one * _Widget.alpha, visible ? Vector3.one : Vector3.zero, FADE_TIME, Easing.QuadEaseOut);
	}

	/// <summary>
	/// A met objective shows the check in place of the count, and its tile cheers.
	/// </summary>
	private void updateAccomplished()
	{
		bool accomplished = IsAccomplished();
		_Check.gameObject.SetActive(accomplished);
		_ScoreLabel.gameObject.SetActive(_ShowLabel && !accomplished);
		if (accomplished && _TileAnim != null && _TileAnim.State != TileAnimBase.STATE_OBJECTIVE_MONSTER_WIN)
		{
			_TileAnim.changeState(TileAnimBase.STATE_OBJECTIVE_MONSTER_WIN);
		}
	}

	private void releaseTile()
	{
		if (_TileObj != null)
		{
			GamePlayPool.FlagFreeItem(_CurrentBits, _TileObj);
		}
		_TileObj = null;
		_TileAnim = null;
	}
}
