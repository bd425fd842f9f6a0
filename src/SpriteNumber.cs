/*
 * Shows a number from 0 to 999 with one sprite per digit, with the least significant digit in the
 * first renderer.
 */
using UnityEngine;
using System;

public class SpriteNumber : MonoBehaviour {
	
	public Sprite[] _Assets;
	public SpriteRenderer[] _Renderers;
	
	public void set(int number) {
		if(number < 0) {
			number =  0;
		}
		else if (number > 999) {	
			throw new ArgumentOutOfRangeException(" SpriteNumber cant display a number of " + number + ", only [0 - 999] supported");
		}

		gameObject.SetActive(true);	
		for(int i=0; i<_Renderers.Length; i++) {			
			// For 42 on three renderers: '2', then '4', then the third renderer hidden.
			_Renderers[i].enabled = (i == 0 || number > 0);
			_Renderers[i].sprite = _Assets[number%10];		
			number /=10;		
		}
	}
}
