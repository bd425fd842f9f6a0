/*
 * Map button for a road block. It holds the particle, collider and interactive object, and
 * setLevelId fills its friend slots with pictures of the helpers recorded for that level. It is
 * active after Awake, and setting active only stores the flag without changing anything visible.
 */
using UnityEngine;

public class RoadBlockButton : MonoBehaviour 
{
	public const string FACEBOOK_USER_PREFIX = "FacebookUser";

	const string LAYER_NAME = "TopUnityEffects";
	
	const string LEVEL_INACTIVE = "spotLocked";
	const string LEVEL_ACTIVE = "spotOn";
	
	protected GameObject _FacebookUserParent;
	public FriendRoadBlockButton[] _Buttons;
	
	public ParticleSystem _Particle;
	public InteractiveObject _InteractiveaObject;
	public BoxCollider _Collider;
	
	[HideInInspector]
	public int _ViewIndex;
	
	bool _Active;	
	
	/// <summary>
	/// Depth passed to every friend picture; it stays 0 here.
	/// </summary>
	int _DepthStart;	
	void Awake()
	{
		_ViewIndex = viewIndex;
		_DepthStart=0;
		// sanity
		if(!_InteractiveaObject || !_Collider)
		{
			Debug.LogError("RoadBlockButton: Problem in INIT, " + gameObject.name);
		}
		
		if(_Particle != null)
		{
			_Particle.Stop();
			_Particle.startLifetime = 1;
			
			_Particle.GetComponent<Renderer>().enabled = true;
			
			_Particle.gameObject.layer = LayerMask.NameToLayer(LAYER_NAME);
		}
		_Active = true;
	}
	
	public void setLevelId(int level)
	{
		// A level of 0 or below, or a level with no helpers, leaves the slots untouched.
		if(level>0)
		{
			FacebookUser[] helpers=GeneralManager.getRoadBlockHelpersForLevel(level);
			if(helpers!=null && helpers.Length>0)
			{
				FriendRoadBlockButton button;
				for(int i=0; i<_Buttons.Length; i++)
				{
					button=_Buttons[i];
					
					// Slots beyond the helper count keep whatever they showed before: with two
					// helpers and three slots, only the first two are set.
					if(helpers.Length>i && button!=null)
					{
						button.setImage(helpers[i].getPictureUrl(100), _DepthStart);
					}
				}
			}
		}
	}
	
	public void triggerParticle()
	{
		if(_Particle != null)
		{
			_Particle.Play();
		}
	}
	
	public bool active
	{
		get { return _Active; }
		set { 
			_Active = value; 
		}
	}
	
	public void showAmountStars(int value)
	{
	}
	
	public InteractiveObject interactiveObject { get { return _InteractiveaObject; } }
	public ParticleSystem particleSystem { get { return _Particle; } }
	
	
	public int viewIndex
	{
		get
		{
			return _ViewIndex;
		}
	}
}
