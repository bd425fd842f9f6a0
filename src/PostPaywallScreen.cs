using UnityEngine;
using com.valnoza.config.generated;

/// <summary>
/// Full-screen "new world unlocked" picture shown on the map when a road block goes. The road
/// block's order picks the world's theme (the first road block opens the rock'n'roll 50s world).
/// A tap (OnClick on its collider) or the back key closes it; the fog of the road block's area then
/// clears and the world's featured character is introduced.
/// </summary>
public class PostPaywallScreen : MonoBehaviour
{
	private const string THEME_SPRITE_PREFIX = "postpaywall_";

	public UISprite _ThemeSprite;

	public static bool IsOnScreen;

	private ProgressionView _View;
	private RoadBlockItem _Item;
	private PostPaywallTheme _Theme;

	public void LoadPostPaywallTheme(string roadBlockId, ProgressionView view, RoadBlockItem item)
	{
		_View = view;
		_Item = item;
		_Theme = themeOf(roadBlockId);

		_ThemeSprite.spriteName = THEME_SPRITE_PREFIX + _Theme.ToString().ToLower();

		IsOnScreen = true;
		gameObject.SetActive(true);
	}

	public void Close()
	{
		if (!IsOnScreen)
		{
			return;
		}

		IsOnScreen = false;
		gameObject.SetActive(false);
		AudioManager.playOneShotTotal(AudioManager.ID_SFX_POPUP_CLOSE);

		if (_View != null && _Item != null)
		{
			_View.DisableFogEffect(_Item);
		}

		// The themes start after the classic world, the featured characters with it.
		FeaturedCharacterScreen.Show((FeaturedCharacter)((int)_Theme + 1));

		_View = null;
		_Item = null;
	}

	private void OnClick()
	{
		Close();
	}

	private void OnDestroy()
	{
		IsOnScreen = false;
	}

	/// <summary>
	/// An unknown road block shows the first theme.
	/// </summary>
	private static PostPaywallTheme themeOf(string roadBlockId)
	{
		foreach (RoadBlocksEntry entry in Config.Instance.RoadBlocksManager.All)
		{
			if (entry.Id == roadBlockId)
			{
				return (PostPaywallTheme)entry.Order;
			}
		}
		return PostPaywallTheme.ROCK_n_ROLL_50;
	}
}
