// Stand-in for the Facebook SDK's Facebook.Unity.AccessToken (the sign-in service is not reachable here).
namespace Facebook.Unity
{
	/// <summary>
	/// The token of the signed-in local user. Its text is "LOCAL_FB_TOKEN:" followed by the user id,
	/// so whatever receives it (the game server stand-in) can tell the user from it.
	/// </summary>
	public class AccessToken
	{
		public const string TOKEN_PREFIX = "LOCAL_FB_TOKEN:";

		internal AccessToken(string userId)
		{
			UserId = userId;
			TokenString = TOKEN_PREFIX + userId;
		}

		/// <summary>Null while nobody is signed in.</summary>
		public static AccessToken CurrentAccessToken { get; internal set; }

		public string TokenString { get; private set; }
		public string UserId { get; private set; }
	}
}
