/*
 * A text button for connecting to or disconnecting from Facebook, whose label and visibility
 * follow FacebookConnectHandler's state. The constructors choose the label TID from useDisconnect
 * and the current session, while init records the mode and finds the optional FacebookLogo child.
 * update hides the button when there is no network access, before the handler is initialised, or
 * during a connection attempt. With an active session and stored player credentials, it shows the
 * button only in disconnect mode; in every other case the button stays visible so the player can
 * connect.
 */
using UnityEngine;

public class FacebookButton : TextButton
{
  private const string BLUE_SPRITE = "pop_ups_box";
  private const string RED_SPRITE	 = "pop_ups_box";
  
  /// <summary>
  /// Static, so the mode of the most recently constructed button applies to every FacebookButton.
  /// </summary>
  private static bool _DisconnectMode;
  private UISprite		_FacebookLogo;
	
  public FacebookButton(string buttonUrl, InteractiveObject buttonIO, bool useDisconnect=false) : base(buttonUrl, buttonIO, getTID(useDisconnect), true)
  {
    init(useDisconnect);
  }
  
  public FacebookButton(string buttonUrl, bool useDisconnect=false) : base(buttonUrl, getTID(useDisconnect), true)
  {
    init(useDisconnect);
  }
  
  private void init(bool useDisconnect)
  {
    _DisconnectMode = useDisconnect;
    Transform transf = this.gameObject.transform.Find("FacebookLogo");
    if (transf != null)
    {
      _FacebookLogo = transf.gameObject.GetComponent<UISprite>();
    }
  }

  public void updateText()
  {
    // Passes the session flag as useDisconnect, so the disconnect text appears only with an active
    // session and a non-empty player uid.
    string text = TextManager.Instance.getText(getTID(FacebookConnectHandler.hasActiveSession));
    this.text = PopupBase.Capitalize(text);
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
      else if (FacebookConnectHandler.hasActiveSession && GeneralManager.GetPlayerUid()!=string.Empty && GeneralManager.GetPlayerPassword()!=string.Empty)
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
    // Calls SetActive only when the state actually changes.
    if (this.gameObject.activeSelf != value)
    {
      this.gameObject.SetActive(value);
    }
  }
  
  public void setLogoVisible(bool value)
  {
    // Needs the FacebookLogo child that init looked up.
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
  
  public override void clean()
  {
    _FacebookLogo = null;
    base.clean();
  }
  
  private static string getTID(bool useDisconnect)
  {
    // The disconnect text needs a player uid, a disconnect request and an active session all at
    // once.
    if (!string.IsNullOrEmpty(GeneralManager.GetPlayerUid()) && useDisconnect && FacebookConnectHandler.hasActiveSession)
    {
      return "TID_FB_DISCONNECT";
    }
    
    return "TID_popup_connect_fb_title";
  }
}
