/*
 * Builds the level buttons of one map and indexes hollow marker positions by the button they
 * belong to. Awake instantiates a button per level of world NumberMap, places it on the matching
 * ButtonPosition entry and registers it by name, then groups the _HollowButtons transforms by name
 * prefix. GetButton and GetNextHollowPositions are the lookups other code uses, reached through
 * the static Instance set by the most recent Awake.
 */
using UnityEngine;
using System.Collections.Generic;
using com.valnoza.config.generated;

public class MapElemsContainer : MonoBehaviour
{
	public Transform _Roadblock;
	public static MapElemsContainer Instance;
	public Transform[] _HollowButtons;

	private Dictionary<string, LevelButton> buttonsMap;
	private Dictionary<string, List<Vector3>> hollowButtonsMap;

	public List<Transform> ButtonPosition;

	private static readonly List<Vector3> emptyPosList = new List<Vector3>(1);
	private static readonly char[] hollowNameSeparator = new char[]{'_'};

	public int NumberMap;
	GameObject LevelButtonPrefab;
	int _Buttons;

	void Awake(){
		Instance = this;

		// Only maps 1 to 4 get buttons; for other values buttonsMap stays null and GetButton
		// returns false.
		if (NumberMap == 1 || NumberMap == 2 || NumberMap == 3 || NumberMap == 4) {
			WorldsEntry previous = Config.Instance.WorldsManager.All [NumberMap - 1];
			WorldsEntry current = Config.Instance.WorldsManager.All [NumberMap];
			// The button count is the gap between two consecutive world start ids: starts 20 and
			// 45 give 25 buttons, named Button21 to Button45, so ButtonPosition needs at least
			// that many entries.
			_Buttons = current.LevelIdStart - previous.LevelIdStart;
			buttonsMap = new Dictionary<string, LevelButton>(_Buttons);
			LevelButtonPrefab = Resources.Load ("Prefabs/Maps/Button1") as GameObject;
			for (int i = 0; i < _Buttons; i++) {
				GameObject button = Instantiate (LevelButtonPrefab) as GameObject;

				button.transform.SetParent(this.gameObject.transform);
				button.transform.position = ButtonPosition[i].position;
				button.transform.localScale = new Vector3 (1.3f,1.3f,1.3f);
				LevelButton component = button.gameObject.GetComponent<LevelButton> ();
				button.name = "Button" + (previous.LevelIdStart+i+1);
				Debug.LogWarning (component.name);
				// component.name is the GameObject name just assigned, so keys look like
				// "Button21".
				buttonsMap.Add (component.name, component);
			}
		}

		setupHollowButtonsMap ();
	}

	private void setupHollowButtonsMap() {
		hollowButtonsMap = new Dictionary<string, List<Vector3>>(_HollowButtons.Length);
		for(int i = 0, j = _HollowButtons.Length; i < j; i++) {
			Transform hollowButton = _HollowButtons[i];
			// The part before the first underscore is the key, so "Button7_b" adds to "Button7";
			// each stored position already includes ProgressionView.FB_PLAYER_BUTTON_OFFSET.
			string[] nameParts = hollowButton.name.Split(hollowNameSeparator);
			string origButtonName = nameParts[0];
			List<Vector3> hollowsList;
			hollowButtonsMap.TryGetValue(origButtonName, out hollowsList);
			if(hollowsList == null) {
				hollowsList = new List<Vector3>(3);
				hollowButtonsMap.Add(origButtonName, hollowsList);
			}
			hollowsList.Add(hollowButton.localPosition + ProgressionView.FB_PLAYER_BUTTON_OFFSET);
		}
	}

	public bool GetButton(string buttonName, out LevelButton button) {
		Debug.LogWarning ("BN: " + buttonName);
		button = null;
		return buttonsMap != null && buttonsMap.TryGetValue(buttonName, out button);
	}

	/// <summary>
	/// Unknown names get the shared empty list, which callers must not add to. Known names get a
	/// new list holding the stored positions plus the offset.
	/// </summary>
	public List<Vector3> GetNextHollowPositions(string buttonName, Vector3 mapLocationOffset) {
		List<Vector3> hollowsList;
		hollowButtonsMap.TryGetValue(buttonName, out hollowsList);
		if(hollowsList == null) {
			return emptyPosList;
		}
		List<Vector3> offsetList = new List<Vector3>(hollowsList.Count);
		for(int i = 0, j = hollowsList.Count; i < j; i++) {
			Vector3 perOff = hollowsList[i];
			offsetList.Add(perOff + mapLocationOffset);
		}
		return offsetList;
	}
}
