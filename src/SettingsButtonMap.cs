using UnityEngine;

/// <summary>
/// The map's settings side bar: the shared music, sound, help and Facebook buttons of
/// SettingsButtonBase. A Facebook login started from it reloads the map once it succeeds.
/// </summary>
public class SettingsButtonMap : SettingsButtonBase
{
	protected override void FacebookReadyLogin()
	{
		FacebookConnectHandler.login("SettingsButtonMap", facebookReadyLogin);
	}

	/// <summary>
	/// A login still pending must not call back into a map that is being left.
	/// </summary>
	public override void clean()
	{
		FacebookConnectHandler.cancelLoginCallback(facebookReadyLogin);
		base.clean();
	}
}
