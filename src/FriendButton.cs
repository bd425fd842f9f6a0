/*
 * A list entry that shows a friend's name and picture, with the picture loaded through the
 * DynamicWWWImage on the same object.
 */
using UnityEngine;

public class FriendButton : ListObject
{
  public const string SINGLE_PLAYER_IMAGE = "default";
  
	public UILabel _LabelName;
	
	protected DynamicWWWImage _DynamicImage;
	
	protected override void Awake()
	{
		_DynamicImage = GetComponent<DynamicWWWImage>();
		base.Awake();
	}
	
	public void clean()
	{
		base.clean();
		_DynamicImage = null;
	}
  
  public void setImage(string url, int depth=-1)
  {
    // The url "default" loads the single-player picture instead of downloading one; a negative
    // depth leaves the image depth unchanged.
    if (SINGLE_PLAYER_IMAGE.Equals(url))
    {
      _DynamicImage.loadSinglePlayerImage();
    }
    else
    {
      _DynamicImage.loadImage(url);
    }
    if (depth >= 0)
    {
      _DynamicImage.setDepth(depth);
    }
  }
  
  public void setName(string fbName)
  {
    if (_LabelName == null)
    {
      Debug.LogWarning("No UILabel to set value");
      return;
    }
    // A null name shows an empty label.
    _LabelName.text = fbName!=null ? fbName : string.Empty;
  }

  public Vector3 getSize()
  {
    return _Collider.size;
  }
}
