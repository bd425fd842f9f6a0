/*
 * Keeps the object across scene loads, then runs the overridable awake hook.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour 
{
	void Awake() 
	{
		DontDestroyOnLoad(gameObject);
		awake();
	}

	public virtual void awake()
	{
	}
}
