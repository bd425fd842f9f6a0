/*
 * Deactivates its own GameObject as soon as Awake runs; subclasses can override awake to change
 * that.
 */
using UnityEngine;

public class DisableIfAndroid : MonoBehaviour {

	public virtual void awake()
	{
		this.disable();
	}
	
	void Awake()
	{
		this.awake();
	}

	public void disable()
	{
		if(this.gameObject != null)
		{
			this.gameObject.SetActive(false);
		}
	}
	
}
