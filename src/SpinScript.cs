/*
 * Turns its object about the negative Z axis at _SpinSpeed degrees per second, independent of
 * frame rate.
 */
using UnityEngine;

public class SpinScript : MonoBehaviour {

	float _Angle;
	public float _SpinSpeed = 100;

	void Update(){
		_Angle += _SpinSpeed * Time.deltaTime;
		transform.rotation = Quaternion.AngleAxis (_Angle, Vector3.back);
	}
}
