/*
 * List row for one Facebook friend with a checkbox; setUser fills the name and picture and ignores
 * null.
 */
using UnityEngine;

public class InviteFriendItem : ListObject 
{
	public UILabel _NameLabel;
	public UIToggle _Checkbox;
	
	public FacebookUser        _User;
	public DynamicWWWImage       _Image;
	
	public void setUser(FacebookUser fbu)
	{
		if(fbu == null)
		{
			return;
		}
		else
		{
			_User = fbu;
			
			if(_NameLabel != null)
			{
				_NameLabel.text = fbu.getShortName(20);
			}
			
			if(_Image != null)
			{
				_Image.loadImage(fbu.getPictureUrl(200));
			}		
		}
	}
	
	public void onChanged()
	{
		// Passes the checkbox value to the open friend list popup; with none open, nothing
		// happens.
		FriendListPopupBase popup = PopupManager.instance.getOpenPopupOfType<FriendListPopupBase>();
		
		if(popup != null)
		{
			popup.childValueChanged(_Checkbox.value);
		}
	}
}
