/*
 * Button that appears only in debug builds and calls GameManager's cheat, passing whether fewer
 * than three touches are down.
 */
using UnityEngine;

public class WinCheatButton : MonoBehaviour 
{

	// Use this for initialization
	private void Awake()
	{
		gameObject.SetActive(Debug.isDebugBuild);
	}

	public void winCheat()
	{
		GameManager.instance.doCheat(Input.touches.Length < 3);
	}
}
