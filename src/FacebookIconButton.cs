/*
 * An icon button that shows one of two logo children, FacebookLogo or FacebookLogoOff, depending
 * on the player's Facebook connection. The constructor finds both children, sets disconnect mode
 * and refreshes them through setState and then update. update walks the same network,
 * initialisation and session checks as FacebookButton. Every branch ends in activate, which
 * re-applies setState with the stored mode rather than changing the button's own active state.
 */
using UnityEngine;

public class FacebookIconButton : IconButton
{
  private const string BLUE_SPRITE = "pop_ups_box";
  private const string RED_SPRITE  = "pop_ups_box";
  
  /// <summary>
  /// Static, so it is shared by every FacebookIconButton.
  /// </summary>
  private static bool _DisconnectMode;
  private UISprite		_FacebookLogo;
  private UISprite		_FacebookLogoOff;
	
  public FacebookIconButton(string buttonUrl, string spriteName=null) : base(buttonUrl)
  {
    _DisconnectMode  = true;
    Transform transf = this.gameObject.transform.Find("FacebookLogo");
    if (transf != null)
    {
      _FacebookLogo = transf.gameObject.GetComponent<UISprite>();
    }
    
    transf = this.gameObject.transform.Find("FacebookLogoOff");
    if (transf != null)
    {
      _FacebookLogoOff = transf.gameObject.GetComponent<UISprite>();
    }
    
    setState(true);
    update();
  }

  public void update()
  {
    setSprite(BLUE_SPRITE);
    if (HandleServerRequestsHTTP.NetworkAccess && FacebookConnectHandler.isInit)
    {
      if (FacebookConnectHandler.tryingToConnect)
      {
        activate(false);
      }
      else if (FacebookConnectHandler.hasActiveSession && GeneralManager.GetPlayerUid()!=string.Empty && GeneralManager.GetPlayerPassword() != string.Empty)
      {
        if (_DisconnectMode)
        {
          setSprite(RED_SPRITE);
          activate(true);
        }
        else
        {
          activate(false);
        }
      }
      else
      {
        activate(true);
      }
    }
    else
    {
      activate(false);
    }
  }
  
  private void activate(bool value)
  {
    setState(_DisconnectMode);
  }
  
  public void setLogoVisible(bool value)
  {
    // Needs the FacebookLogo child found by the constructor.
    if (value && !_FacebookLogo.gameObject.activeSelf)
    {
      _FacebookLogo.gameObject.SetActive(true);
    }
    else if (!value && _FacebookLogo.gameObject.activeSelf)
    {
      _FacebookLogo.gameObject.SetActive(false);
    }
  }
  
  public void setSprite(string newSpriteName)
  {
  }
  
  /// <summary>
  /// Releases the logo reference and resets the inherited IconButton fields to null or empty.
  /// </summary>
  public void clean()
  {
    _FacebookLogo    = null;
    _InteractiveObject = null;
    _name              = string.Empty;
    _parentName        = string.Empty;
    _Sprite            = null;
    _Button            = null;
    _Gameobj           = null;
  }

  private void setState(bool useDisconnect)
  {
    // The on logo needs a player uid, disconnect mode and an active session; otherwise the off
    // logo shows, and either child may be absent.
    bool logoStatus = !string.IsNullOrEmpty(GeneralManager.GetPlayerUid()) && useDisconnect && FacebookConnectHandler.hasActiveSession;
    if (_FacebookLogoOff != null)
    {
      _FacebookLogoOff.gameObject.SetActive(!logoStatus);
    }
    
    if (_FacebookLogo != null)
    {
      _FacebookLogo.gameObject.SetActive(logoStatus);
    }
  }
}
