/*
 * Holds a RoadBlockItem reference set in the Inspector; Start and Update are empty.
 */
using UnityEngine;

public class RoadBlockHandler : MonoBehaviour {

	public RoadBlockItem _RoadBlockItem;	

	void Start () 
	{
	
	}
	
	void Update () {
	
	}
}
