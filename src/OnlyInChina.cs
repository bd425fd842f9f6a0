using UnityEngine;

/// <summary>
/// Hides its own GameObject as soon as the scene starts.
/// </summary>
public class OnlyInChina : MonoBehaviour {

	// Use this for initialization
	void Start () {
		gameObject.SetActive(false);
	}
}
