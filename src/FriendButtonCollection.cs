/*
 * Stacks friend buttons in a vertical column, re-laying out all of them on each add, and destroys
 * them all on clear.
 */
using System.Collections.Generic;
using UnityEngine;

public class FriendButtonCollection : MonoBehaviour
{
  private List<FriendButton> _ButtonList = new List<FriendButton>();
  private float  newRepositionY;
  
  public void addButton(FriendButton button)
  {
    _ButtonList.Add(button);
    rePositionAllButtons();
    FriendButton lastButton = _ButtonList[_ButtonList.Count-1];
    // getPositionY returns this y, the position of the most recently added button.
    newRepositionY = lastButton.transform.localPosition.y;
  }
  
  public float getPositionY()
  {
    return newRepositionY;
  }
  
  private void rePositionAllButtons()
  {
    Vector3 pos = Vector3.zero;
    for (int i=0, max=_ButtonList.Count; i<max; ++i)
    {
      // Each button is offset by this object's and its grandparent's local positions; y grows by
      // the collider height plus a 9-unit gap, so a 40-high button sits at 0 and the next one at
      // 49.
      _ButtonList[i].transform.localPosition = pos + this.transform.localPosition + this.transform.parent.transform.parent.localPosition;
      pos.y += _ButtonList[i].getSize().y + 9f;
    }
  }
  
  public void clear()
  {
    for (int i=0, max=_ButtonList.Count; i<max; ++i)
    {
      Destroy(_ButtonList[i].gameObject);
    }
    _ButtonList.Clear();
  }
}
