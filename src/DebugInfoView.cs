/*
 * Draws a bar across the top of the screen in debug builds showing resolution, DPI, device profile
 * and language, except in the scene named GameMode. Outside debug builds it deactivates its own
 * game object. The style and text live in static fields shared by all instances, built once and
 * rebuilt after each level load.
 */
using UnityEngine;

public class DebugInfoView : MonoBehaviour
{
	private static GUIContent resolutionText;
	private static GUIStyle style;
	private static bool set;	
	private static int scale = 1;
	private static string profileName = "No Profile";

	void OnGUI ()
	{
		if (Debug.isDebugBuild) {
			if (Application.loadedLevelName != "GameMode") {
				if (!set) {
					// Screens at least 1920 pixels tall double the font and bar height. Example: a
					// 2048-pixel-high screen gets a 24-point font in a 40-pixel bar.
					if (Screen.height >= 1920) {
						scale = 2;
					} else {
					  scale = 1;
					}
					// Built here because GUI.skin can only be read inside OnGUI.
					style = new GUIStyle (GUI.skin.button);
					style.fontSize = 12 * scale;
					style.fontStyle = FontStyle.Normal;
					style.normal.textColor = Color.white;
					style.alignment = TextAnchor.UpperCenter;

					// profileName is static and changes only when a profile exists, so it keeps
					// the last found name across levels.
					if (AssetSettings.deviceProfile() != null && AssetSettings.deviceProfile ().getAssetProfile () != null) {
						profileName = AssetSettings.deviceProfile ().getAssetProfile ().ProfileName;
					}

					// Height is listed before width.
					resolutionText = new GUIContent ("Screen Resolution: (" + Screen.height + " x " + Screen.width + ")"
						+ "  Screen DPI: (" + Screen.dpi + ")"
						+ "  Profile: (" + profileName + ")"
						+ "  Language: " + TextManager.CURRENT_LANGUAGE);

					set = true;
				}

				GUI.Box (new Rect (0, 0, Screen.width, 20 * scale), resolutionText, style);
			}
		} else {
			gameObject.SetActive (false);
		}
	}

	void OnLevelWasLoaded (int level)
	{
		// Clearing the flag makes the next OnGUI rebuild the style and text for the new level.
		set = false;
	}
}
