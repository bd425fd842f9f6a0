/*
 * A friend button with name, score and position labels and a life icon, all found by child name in
 * Awake before the base Awake runs.
 */
using UnityEngine;

public class FriendScoreButton : FriendButton
{
	protected UILabel _NameLabel;
	protected UILabel _ScoreLabel;
	protected UILabel _PositionLabel;

  protected GameObject _LifeIcon;
  protected InteractiveObject _InteractiveObject;
	
	protected override void Awake()
	{
		// Each label shows "-" until its setter fills it in.
		_NameLabel = transform.Find("Name").GetComponent<UILabel>();
		_NameLabel.text = "-";
		
		_ScoreLabel = transform.Find("Score").GetComponent<UILabel>();
		_ScoreLabel.text = "-";
		
		_PositionLabel = transform.Find("Position").GetComponent<UILabel>();
		_PositionLabel.text = "-";
		
    _InteractiveObject = GetComponent<InteractiveObject>();
    _LifeIcon          = transform.Find("LifeIcon").gameObject;
		// The life icon starts hidden until showHeartIcon turns it on.
		_LifeIcon.SetActive(false);
		
		base.Awake();
	}
	
	public void clean()
	{
		_NameLabel     = null;
		_ScoreLabel    = null;
		_PositionLabel = null;
    // Listeners are removed before the reference is dropped.
    _InteractiveObject.removeAllEventListeners();
    _InteractiveObject = null;
		base.clean();
	}
	
	public string firstName
	{
		set
		{
			_NameLabel.text = value;
		}
	}
	
	public string score
	{
		set
		{
			_ScoreLabel.text = value;
		}
	}
	
	public string position
	{
		set
		{
			_PositionLabel.text = value;
		}
	}
	
	public void showHeartIcon(bool value)
	{
		// Does nothing when the icon is absent.
		if(_LifeIcon!=null)
		{
			_LifeIcon.SetActive(value);
		}
	}
  
  public InteractiveObject interactiveObject
  {
    get
    {
      return _InteractiveObject;
    }
  }
}
