using UnityEngine;

public class BossHealthController : MonoBehaviour
{
	/// <summary>
	/// Unused in this class.
	/// </summary>
	private const float OFFSET_MONOTONY = 65;
	private const string HEART_BOSS = "Barra_fondobossfinal";
	private const string HEART_SUPER_GRUMPEE = "Barra_fondomonotony";

	private const string HEALTH_FORMAT = "{0}%";

	public GameObject container;
	public UISprite sprite;
	public UILabel label;
	public UISprite bright;
	public UISprite bar;
	private int bossBarFullWidth;

	// member to check, if images already set
	private bool imagesAlreadySet = false;
	private MultiTile boss;

	private void Awake()
	{
		container.SetActive(false);
		// The full width is saved before any update shrinks the bar, so later widths scale from
		// the original.
		bossBarFullWidth = bar.width;
	}
	public void PositionBossHeart()
	{
	}
	/// <summary>
	/// Picks the heart sprite once per boss; Reset clears the flag for the next one.
	/// </summary>
	private void SetCorrectBossImages()
	{
		if (imagesAlreadySet)
			return;

		// depending on mode there are visible and hiding grumpees in the game
		// with map data the boss or the super grumpee has always a different
		// color picture in the hud
		if (boss is BossTile)
		{
			sprite.spriteName = HEART_BOSS;
		}
		else if (boss is SuperGrumpyTile)
		{
			sprite.spriteName = HEART_SUPER_GRUMPEE;
		}
		else
		{
			Debug.LogError("boss unknown");
		}

		imagesAlreadySet = true;
		container.SetActive(true);
	}
	public void Reset()
	{
		boss = null;
		imagesAlreadySet = false;
		container.SetActive(false);
	}
	private void Update()
	{
		if (GameManager.instance != null && GameManager.instance.game != null)
		{
			// The boss is fetched lazily, and after a Reset it is looked up again.
			if (boss == null)
				boss = GameManager.instance.game.bossTile;

			if (boss != null && boss.getHealth() > 0)
			{
				container.SetActive(true);
				SetCorrectBossImages();

				if(label != null && bar != null)
				{
					// +1 because there is animation to reduce health by one
					float healthFraction = (boss.getPredictiveHealth() + 1) / (float)boss.getMaxHealth();

					// should be between 0 and 1 for clamping
					healthFraction = Mathf.Max(0.0f, Mathf.Min(healthFraction, 1.0f));

					// clamp percentage between 0 and 100 for safety reason
					int percent = Mathf.Clamp((int)(healthFraction * 100), 0, 100);
						
					label.text = string.Format(HEALTH_FORMAT, percent.ToString());
					bar.width = (int)(healthFraction * bossBarFullWidth);
				}
			}
			else
			{
				container.SetActive(false);
			}
		}
	}
}
