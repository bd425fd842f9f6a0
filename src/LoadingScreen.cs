using UnityEngine;
using com.valnoza.config.generated;

/// <summary>
/// The loading screen that SceneLoader fades in and out between scenes. Each showing takes the
/// next "tier" of its artwork: the worlds the player has reached, in turn.
/// </summary>
public class LoadingScreen : MonoBehaviour
{
	private const string BACKGROUND_PREFIX = "loading_";
	private const string LOADING_TID = "TID_FB_LOADING";

	public UISprite _Background;
	public UILabel _Label;

	private static int _CurrentTier = -1;

	/// <summary>
	/// Shows or hides the whole screen.
	/// </summary>
	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}

	/// <summary>
	/// Puts the screen back in the middle of the loader at its full size, after an orientation
	/// change.
	/// </summary>
	public void Relocate()
	{
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;
	}

	/// <summary>
	/// The next tier's background and the loading text.
	/// </summary>
	public void SetupContent()
	{
		int tiers = 0;
		foreach (WorldsEntry world in Config.Instance.WorldsManager.All)
		{
			if (world.LevelIdStart <= GeneralManager.lastCompletedLevelID + 1)
			{
				tiers++;
			}
		}
		tiers = Mathf.Clamp(tiers, 1, System.Enum.GetValues(typeof(Map)).Length);
		_CurrentTier = (_CurrentTier + 1) % tiers;

		if (_Background != null)
		{
			_Background.spriteName = BACKGROUND_PREFIX + ((Map)(_CurrentTier + 1)).ToString().ToLower();
		}
		if (_Label != null)
		{
			_Label.text = TextManager.Instance.getText(LOADING_TID);
		}
	}

	/// <summary>
	/// The next showing starts again from the first tier.
	/// </summary>
	public static void resetCurrentTier()
	{
		_CurrentTier = -1;
	}
}
