using UnityEngine;

/// <summary>
/// Full-screen introduction of a world's featured character, shown after a new world is
/// unlocked. On the map it is ProgressionView's own screen; elsewhere it is instantiated from
/// PopupManager.POPUP_FEATURECHARACTER under the UI camera and destroyed again on close. A tap
/// (OnClick on its collider) or the back key closes it.
/// </summary>
public class FeaturedCharacterScreen : MonoBehaviour
{
	private const string CHARACTER_SPRITE_PREFIX = "featured_";

	public UISprite _CharacterSprite;

	public static bool IsOnScreen;

	private bool _Instantiated;

	public static FeaturedCharacterScreen Show(FeaturedCharacter character)
	{
		FeaturedCharacterScreen screen = ProgressionView.instance != null ? ProgressionView.instance._FeaturedCharacter : null;
		if (screen == null)
		{
			GameObject go = (GameObject)Object.Instantiate(Resources.Load<GameObject>(PopupManager.POPUP_FEATURECHARACTER));
			go.transform.parent = GeneralManager.GetUIParent();
			go.transform.localScale = Vector3.one;
			screen = go.GetComponent<FeaturedCharacterScreen>();
			screen._Instantiated = true;
		}

		screen._CharacterSprite.spriteName = CHARACTER_SPRITE_PREFIX + character.ToString().ToLower();
		IsOnScreen = true;
		screen.gameObject.SetActive(true);
		return screen;
	}

	public void Close()
	{
		IsOnScreen = false;
		AudioManager.playOneShotTotal(AudioManager.ID_SFX_POPUP_CLOSE);
		if (_Instantiated)
		{
			Destroy(gameObject);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	private void OnClick()
	{
		Close();
	}

	private void OnDestroy()
	{
		IsOnScreen = false;
	}
}
