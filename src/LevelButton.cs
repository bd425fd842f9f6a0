/*
 * Drives one level spot on the progression map. Setup records the spot's index, level type and
 * follow-on positions, then paints the icon, label color and collider from the active flag. The
 * owner calls update each frame: it plays the particle shortly after the timer starts, then
 * switches the spot to active and returns true on that frame. Every change to active goes through
 * updateState. Star count and label text are set from outside, and friend buttons live under the
 * Facebook user parent.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelButton : MonoBehaviour 
{
	const string LAYER_NAME = "TopUnityEffects";
	const float PARTICLE_TIME = 0.3f;
	const float BUTTON_ACTIVATE_TIME = 0.8f;
	
	const string LEVEL_INACTIVE = "spotLocked";
	const string LEVEL_ACTIVE = "spotOn";

	const string LEVEL_GRUMPY_INACTIVE = "monotonySpot";
	const string LEVEL_GRUMPY_ACTIVE = "monotonySpot";

	const string LEVEL_BOSS_INACTIVE = "dreamcrackerSpot";
	const string LEVEL_BOSS_ACTIVE = "dreamcrackerSpot";

	static Vector3 LEVEL_BOSS_SCALE = 1.0f * Vector3.one;
	static Vector3 LEVEL_GRUMPY_SCALE = 1.0f * Vector3.one;

	const string PILLAR_ORANGE = "Prefabs/Light_Pillar_Orange";
	const string PILLAR_PURPLE = "Prefabs/Light_Pillar_Purple";


	public UISprite _Icon;
	public UILabel _Label;
	
	public BoxCollider _Collider;
	public InteractiveObject _InteractiveaObject;
	public ParticleSystem _Particle;

	public GameObject _FacebookUserParent;

	public Transform _StarsContainer;
	public GameObject[] _Stars; //should be ordered 
	public GameObject DreamcrackerSprite;
	public GameObject MonotonySprite;

	List<Vector3> _NextHollowPositions;
	
	float _Timer;
	bool _Active;
	string _LevelType;
	
	int _ViewIndex = -1;
	
	FriendButtonCollection _FriendCollection;

	Transform _Pillar;

	/// <summary>
	/// One list is shared by every button set up without positions, so anything added through
	/// getNextHollowPositions shows up on all of them.
	/// </summary>
	static List<Vector3> emptyPosList = new List<Vector3>(1);

	void Awake()
	{
		// sanity
		if((null == _InteractiveaObject) || (null == _Icon))
		{
			Debug.LogError("LevelButton " + gameObject.name + ": some objects not set thru Inspector.");
		}
		
		// Requires _FacebookUserParent to be assigned, which the check above does not cover.
		_FriendCollection = _FacebookUserParent.GetComponent<FriendButtonCollection>();


		if(_Particle != null)
		{
			// The particle starts stopped and is only played by triggerParticle; it is drawn on
			// the named layer.
			_Particle.Stop();
			_Particle.startLifetime = 1;
			
			_Particle.GetComponent<Renderer>().enabled = true;
			
			_Particle.gameObject.layer = LayerMask.NameToLayer(LAYER_NAME);
		}
	}
	
	public void Setup(int viewIndex, string levelType, List<Vector3> nextHollowPositions = null)
	{
		_ViewIndex = viewIndex;
		_LevelType = levelType; 
        _NextHollowPositions = nextHollowPositions == null ? emptyPosList : nextHollowPositions;

		updateState();
	}

	public List<Vector3> getNextHollowPositions() {
		return _NextHollowPositions;
	}

	public Vector3 getPosition()
	{
		return transform.localPosition;
	}
	
	private void triggerParticle()
	{
		if(_Particle != null)
		{
			_Particle.Play();
		}
	}

	void placePillar(string resource, Vector3 scale)
	{
		// Only the first call creates a pillar; later calls keep the existing one.
		bool needsPillar = _Pillar == null;

		if(needsPillar)
		{
			// Loads the prefab at the given Resources path, parents it to this spot, shrinks it to
			// two thirds and places it 10 units below.
			_Pillar = (Transform) GameObject.Instantiate(Resources.Load<Transform>(resource));
			_Pillar.parent 		 = transform;
			_Pillar.localScale 	 = Vector3.one/1.5f;
			_Pillar.localPosition = Vector3.down * 10;
		}
	}
	
	private void updateState()
	{
		if(_Active)
		{

			// BOSS and SUPER_GRUMPY spots use the same icon as normal spots but also show their
			// character sprite, in both states.
			if(_LevelType == "BOSS")
			{
				_Icon.spriteName = LEVEL_ACTIVE;
				DreamcrackerSprite.SetActive (true);
			}
			else if (_LevelType == "SUPER_GRUMPY")
			{
				_Icon.spriteName = LEVEL_ACTIVE;
				MonotonySprite.SetActive (true);
			}
			else 
			{
				_Icon.spriteName = LEVEL_ACTIVE;
			}
			
			_Label.gameObject.SetActive(true);
			_Label.effectColor = ProgressionView.instance.activelevelcolor;
		}
		else
		{
			if(_LevelType == "BOSS")
			{
				_Icon.spriteName = LEVEL_INACTIVE;
				DreamcrackerSprite.SetActive(true);
			}
			else if(_LevelType == "SUPER_GRUMPY")
			{
				_Icon.spriteName = LEVEL_INACTIVE;
				MonotonySprite.SetActive(true);
			}
			else
			{
				_Icon.spriteName = LEVEL_INACTIVE;
			}

			_Label.effectColor = ProgressionView.instance.inactivelevelcolor;
		}
		
		_Collider.enabled = _Active;
	}
	
	public bool update()
	{
		// Each threshold fires on the single frame where the timer crosses it. For example, going
		// from 0.28 to 0.31 plays the particle, and going from 0.79 to 0.82 activates the spot and
		// returns true.
		float lastTimer = _Timer;
		_Timer += Time.deltaTime;
		
		if(lastTimer < PARTICLE_TIME && _Timer >= PARTICLE_TIME)
		{
			triggerParticle();
		}
		else if(lastTimer < BUTTON_ACTIVATE_TIME && _Timer >= BUTTON_ACTIVATE_TIME)
		{
			active = true;
			return true;
		}
		
		return false;
	}
	
	public bool active
	{
		get { return _Active; }
		set 
		{ 
			_Active = value;
			updateState(); 
		}
	}


	public void showAmountStars(int value)
	{
		if(_StarsContainer != null)
		{
			if(value > 0)
			{
				_StarsContainer.gameObject.SetActive(true);

				// Star i is shown when i+1 <= value. With three stars and value 2, the first two
				// are on and the third is off; any value above the star count shows them all.
				for(int i = 0; i < _Stars.Length; ++i)
				{
					bool isStarVisible = (i + 1) <= value;
					_Stars[i].SetActive(isStarVisible);
				}
			}
			else
			{
				// Zero or a negative value hides the whole container.
				_StarsContainer.gameObject.SetActive(false);
			}
		}
	}

	public string text
	{
		get { return _Label.text; }
		set { _Label.text = value; }
	}
	
	public FriendButtonCollection friendCollection { get { return _FriendCollection; } }
	
}
