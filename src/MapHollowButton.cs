/*
 * Draws a small green sphere gizmo at this object's position in the editor.
 */
using UnityEngine;

public class MapHollowButton : MonoBehaviour {

	void OnDrawGizmos() {
		Gizmos.color = Color.green;
		Gizmos.DrawSphere(transform.position, 0.04f);
	}
}
