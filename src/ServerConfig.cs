using System;

/// <summary>
/// Where the game server is: the environment variable GAME_SERVER_URL, else server.url in profile-settings,
/// else the loopback default. The base address always ends with '/'.
/// </summary>
public static class ServerConfig
{
	public const string ENV_SERVER_URL = "GAME_SERVER_URL";
	public const string SETTING_SERVER_URL = "server.url";
	public const string DEFAULT_BASE_URL = "http://127.0.0.1:8080/";

	public static string BaseUrl
	{
		get
		{
			string url = Environment.GetEnvironmentVariable(ENV_SERVER_URL);
			if (string.IsNullOrEmpty(url))
			{
				url = Settings.ProfileSettings.Instance.GetStringProperty(SETTING_SERVER_URL);
			}
			if (string.IsNullOrEmpty(url))
			{
				url = DEFAULT_BASE_URL;
			}
			url = url.Trim();
			return url.EndsWith("/") ? url : url + "/";
		}
	}

	/// <summary>
	/// Host and port of the base address, as shown by the hidden build info.
	/// </summary>
	public static string SERVER_HOST
	{
		get
		{
			Uri uri;
			if (Uri.TryCreate(BaseUrl, UriKind.Absolute, out uri))
			{
				return uri.Authority;
			}
			return BaseUrl;
		}
	}
}
