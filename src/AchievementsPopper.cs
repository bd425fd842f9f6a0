using UnityEngine;
using com.valnoza.config.generated;

/// <summary>
/// A toast for a reached achievement tier: it slides in from the top of the screen, stays, slides back out
/// and destroys itself. Only one is shown at a time.
/// </summary>
public class AchievementsPopper : MonoBehaviour
{
	private const float IN_TIME = 0.8f;
	private const float STAY_TIME = 2.5f;
	private const float OUT_TIME = 0.8f;

	public UILabel _TitleLabel;
	public UILabel _DescLabel;
	public UILabel _RewardLabel;
	public UILabel _TierLabel;
	public UISprite _Icon;
	public UISprite _BG;
	public UIAnchor _Anchor;

	private Tweener _Tween;
	private float _StayLeft;
	private bool _Leaving;

	private static AchievementsPopper _Current;

	/// <summary>
	/// Shows the entry's name, what was done (amount), the silver paid (reward) and the tier number reached.
	/// </summary>
	public void setReward(AchievementsEntry entry, int amount, int reward, int tier)
	{
		if (_Current != null && _Current != this)
		{
			Destroy(_Current.gameObject);
		}
		_Current = this;

		// Before the UI camera exists (e.g. gold credited at start-up) the toast stays unparented.
		Transform uiParent = GeneralManager.GetUIParent();
		if (uiParent != null)
		{
			_Anchor.container = uiParent.gameObject;
			_Anchor.uiCamera = uiParent.GetComponent<Camera>();
			transform.parent = uiParent;
		}
		transform.localScale = Vector3.one;

		string descTid = (amount == 1 || string.IsNullOrEmpty(entry.DescTidPlural)) ? entry.DescTid : entry.DescTidPlural;
		_TitleLabel.text = TextManager.Instance.getText(entry.NameTid);
		_DescLabel.text = TextManager.Instance.getText(descTid, new string[] { amount.ToString(), entry.Parameter ?? string.Empty });
		_RewardLabel.text = reward.ToString();
		_TierLabel.text = tier.ToString();
		_Icon.spriteName = entry.IconName;

		_Anchor.pixelOffset = new Vector2(0, _BG.height);
		_Tween = new Tweener();
		_Tween.easeFromTo((Vector2)new Vector2(0, _BG.height), Vector2.zero, IN_TIME, Easing.QuintEaseOut, arrived);
		_StayLeft = STAY_TIME;
		_Leaving = false;
	}

	private void arrived()
	{
		_StayLeft = STAY_TIME;
	}

	private void Update()
	{
		if (_Tween == null)
		{
			return;
		}
		_Tween.update(true);
		_Anchor.pixelOffset = (Vector2)_Tween.progression;
		if (_Tween.animating)
		{
			return;
		}
		if (_Leaving)
		{
			_Tween = null;
			Destroy(gameObject);
			return;
		}
		_StayLeft -= Time.deltaTime;
		if (_StayLeft <= 0f)
		{
			_Leaving = true;
			_Tween.easeFromTo(Vector2.zero, new Vector2(0, _BG.height), OUT_TIME, Easing.QuintEaseIn, null);
		}
	}

	private void OnDestroy()
	{
		if (_Current == this)
		{
			_Current = null;
		}
	}
}
