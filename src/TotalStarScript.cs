/*
 * At start, clears the cached star ratings, recounts total stars and shows the sum in this
 * object's label.
 */
using UnityEngine;

public class TotalStarScript : MonoBehaviour {
 
	// Use this for initialization
	void Start () {
		GeneralManager._StarRatingArray = null;
        GeneralManager.countTotalStars();
        gameObject.GetComponent<UILabel>().text = GeneralManager.TotalStarsAmount.ToString();
 
 
	}
}
