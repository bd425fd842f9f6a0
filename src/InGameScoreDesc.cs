using System.Collections.Generic;
using UnityEngine;
using com.valnoza.config.generated;

/// <summary>
/// The praise word shown over the board for a big chain score. Config's ScoreTiers give, for each
/// score limit, the words to pick from at random: the text id for the label and the message atlas
/// for the sprite. A score takes the first tier whose limit is above it, or the top tier.
/// </summary>
public class InGameScoreDesc : MonoBehaviour
{
	private const float POP_TIME = 0.4f;
	private const float HOLD_TIME = 0.8f;
	private const float FADE_TIME = 0.4f;

	public UISprite _Sprite;
	public UILabel _Label;

	private Tweener _Tween;
	private float _Speed = 1f;
	private float _HoldLeft;
	private bool _FadingOut;

	public void show(int score, float speed)
	{
		ScoreTiersEntry tier = findTier(score);
		if (tier == null || tier.Items == null || tier.Items.Count == 0)
		{
			return;
		}

		ScoreTiersItemEntry item = tier.Items[Random.Range(0, tier.Items.Count)];

		UIAtlas atlas = Resources.Load<UIAtlas>(item.AtlasName);
		if (atlas != null)
		{
			_Sprite.atlas = atlas;
			_Sprite.MakePixelPerfect();
		}
		_Label.text = TextManager.Instance.getText(item.TidsToShow);

		_Speed = Mathf.Max(speed, 0.01f);
		_FadingOut = false;
		_HoldLeft = HOLD_TIME / _Speed;
		setAlpha(1f);
		gameObject.SetActive(true);

		_Tween = new Tweener();
		_Tween.easeFromTo(Vector3.zero, Vector3.one, POP_TIME / _Speed, Easing.BackEaseOut);
	}

	public void Hide()
	{
		_Tween = null;
		gameObject.SetActive(false);
	}

	private void Update()
	{
		if (_Tween == null)
		{
			return;
		}

		if (_Tween.animating)
		{
			_Tween.update(true);
			if (_FadingOut)
			{
				setAlpha(1f - _Tween.progressPct);
			}
			else
			{
				transform.localScale = _Tween.progression;
			}
			return;
		}

		if (_FadingOut)
		{
			Hide();
			return;
		}

		_HoldLeft -= Time.deltaTime;
		if (_HoldLeft <= 0f)
		{
			_FadingOut = true;
			_Tween = new Tweener();
			_Tween.easeFromTo(Vector3.zero, Vector3.one, FADE_TIME / _Speed, Easing.Linear);
		}
	}

	private void setAlpha(float alpha)
	{
		_Sprite.alpha = alpha;
		_Label.alpha = alpha;
	}

	private static ScoreTiersEntry findTier(int score)
	{
		List<ScoreTiersEntry> tiers = new List<ScoreTiersEntry>(Config.Instance.ScoreTiersManager.All);
		tiers.Sort((a, b) => a.ScoreLimit.CompareTo(b.ScoreLimit));
		for (int i = 0; i < tiers.Count; i++)
		{
			if (score < tiers[i].ScoreLimit)
			{
				return tiers[i];
			}
		}
		return tiers.Count > 0 ? tiers[tiers.Count - 1] : null;
	}
}
