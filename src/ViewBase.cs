/*
 * Base for views with an optional setup hook and a required clean method.
 */
using UnityEngine;

public abstract class ViewBase : MonoBehaviour {
	
	public virtual void initBase() {
	}
	
	public abstract void clean();
}
