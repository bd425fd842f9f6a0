// Stand-in for the Facebook SDK's Facebook.Unity.AccessToken (the sign-in service is not reachable here).
namespace Facebook.Unity
{
	/// <summary>
	/// The token of the signed-in local user. Its text is "LOCAL_FB_TOKEN:" followed by the user id
	/// (and ":" and the first name when there is one), so whatever receives it (the game server
	/// stand-in) can tell the user from it.
	/// </summary>
	public class AccessToken
	{
		public const string TOKEN_PREFIX = "LOCAL_FB_TOKEN:";

		internal AccessToken(string userId, string firstName = null)
		{
			UserId = userId;
			TokenString = TOKEN_PREFIX + userId + (string.IsNullOrEmpty(firstName) ? string.Empty : ":" + firstName.Replace(":", string.Empty));
		}

		/// <summary>Null while nobody is signed in.</summary>
		public static AccessToken CurrentAccessToken { get; internal set; }

		public string TokenString { get; private set; }
		public string UserId { get; private set; }
	}
}
