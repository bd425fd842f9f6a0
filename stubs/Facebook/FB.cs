// Stand-in for the Facebook SDK's Facebook.Unity.FB: signs in one local user, answers Graph and dialogs locally, no network.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Facebook.Unity
{
	/// <summary>
	/// Init completes at once. Login signs in one local user whose id and name come from the
	/// environment variables FB_USER_ID and FB_USER_NAME (defaults "10000000001" and "Local Player");
	/// the sign-in is remembered in PlayerPrefs as the SDK remembers its token on the device, until
	/// LogOut. Graph calls answer from that user and from <see cref="LocalFriends"/> (empty unless the
	/// environment variable FB_FRIENDS or a test sets it); picture URLs are empty. App requests and
	/// invites answer with a request id and the given recipients (else the local friends; with nobody
	/// to send to, as cancelled).
	/// Every callback is invoked before the call returns.
	/// </summary>
	public static class FB
	{
		private const string DEFAULT_USER_ID = "10000000001";
		private const string DEFAULT_USER_NAME = "Local Player";
		private const string PREFS_SIGNED_IN = "fb.local.signedInUser";

		private static bool _Initialized;
		private static int _RequestCounter;
		private static readonly List<string> _Permissions = new List<string>();

		private static IList<KeyValuePair<string, string>> _LocalFriends;

		/// <summary>
		/// Friends the local user has (id, name) for Graph answers and dialogs; set by a test, else
		/// read from the environment variable FB_FRIENDS ("id:name,id:name").
		/// </summary>
		public static IList<KeyValuePair<string, string>> LocalFriends
		{
			get { return _LocalFriends ?? friendsFromEnvironment(); }
			set { _LocalFriends = value; }
		}

		private static IList<KeyValuePair<string, string>> friendsFromEnvironment()
		{
			string text = Environment.GetEnvironmentVariable("FB_FRIENDS");
			if (string.IsNullOrEmpty(text))
				return null;
			List<KeyValuePair<string, string>> friends = new List<KeyValuePair<string, string>>();
			foreach (string entry in text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				int colon = entry.IndexOf(':');
				string id = (colon < 0 ? entry : entry.Substring(0, colon)).Trim();
				if (id.Length > 0)
					friends.Add(new KeyValuePair<string, string>(id, colon < 0 ? id : entry.Substring(colon + 1).Trim()));
			}
			return friends;
		}

		public static string AppId
		{
			get { return "0"; }
		}

		public static bool IsLoggedIn
		{
			get { return AccessToken.CurrentAccessToken != null; }
		}

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			_Initialized = true;
			string remembered = PlayerPrefs.GetString(PREFS_SIGNED_IN, string.Empty);
			if (remembered.Length > 0 && remembered == userId())
				AccessToken.CurrentAccessToken = new AccessToken(remembered, firstName(userName()));
			if (onInitComplete != null)
				onInitComplete();
		}

		public static void ActivateApp()
		{
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			if (!_Initialized)
			{
				if (callback != null)
					callback(new LocalResult(null, "FB.Init has not been called"));
				return;
			}
			_Permissions.Clear();
			if (permissions != null)
				_Permissions.AddRange(permissions);
			AccessToken token = new AccessToken(userId(), firstName(userName()));
			AccessToken.CurrentAccessToken = token;
			PlayerPrefs.SetString(PREFS_SIGNED_IN, token.UserId);
			if (callback != null)
			{
				string raw = "{\"access_token\":\"" + token.TokenString + "\",\"user_id\":\"" + token.UserId + "\",\"granted_permissions\":" + stringArray(_Permissions) + "}";
				callback(new LocalResult(raw));
			}
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
			PlayerPrefs.SetString(PREFS_SIGNED_IN, string.Empty);
		}

		/// <summary>
		/// Graph: "me" (its fields id, name, first_name, last_name, picture, permissions, friends,
		/// invitable_friends) and "me/friends"; a version prefix such as "v2.0/" is ignored.
		/// Anything else, or no signed-in user, answers with an error.
		/// </summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			LocalResult result = graph(query ?? string.Empty);
			if (callback != null)
				callback(result);
		}

		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			LocalResult result = dialog(to);
			if (callback != null)
				callback(result);
		}

		/// <summary>The mobile-only part of the SDK.</summary>
		public static class Mobile
		{
			public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
			{
				LocalResult result = dialog(null);
				if (callback != null)
					callback(result);
			}
		}

		private static string userId()
		{
			string id = Environment.GetEnvironmentVariable("FB_USER_ID");
			return string.IsNullOrEmpty(id) ? DEFAULT_USER_ID : id;
		}

		private static string userName()
		{
			string name = Environment.GetEnvironmentVariable("FB_USER_NAME");
			return string.IsNullOrEmpty(name) ? DEFAULT_USER_NAME : name;
		}

		private static LocalResult dialog(IEnumerable<string> to)
		{
			if (!IsLoggedIn)
				return new LocalResult(null, "not signed in");
			List<string> recipients = new List<string>();
			if (to != null)
				recipients.AddRange(to);
			else if (LocalFriends != null)
				foreach (KeyValuePair<string, string> friend in LocalFriends)
					recipients.Add(friend.Key);
			if (recipients.Count == 0)
				return new LocalResult("{\"cancelled\":true}");
			_RequestCounter++;
			return new LocalResult("{\"request\":\"" + (900000000000L + _RequestCounter) + "\",\"to\":" + stringArray(recipients) + "}");
		}

		private static LocalResult graph(string query)
		{
			if (!IsLoggedIn)
				return new LocalResult(null, "not signed in");
			string path = query;
			string fields = string.Empty;
			int q = query.IndexOf('?');
			if (q >= 0)
			{
				path = query.Substring(0, q);
				foreach (string arg in query.Substring(q + 1).Split('&'))
					if (arg.StartsWith("fields="))
						fields = arg.Substring(7);
			}
			if (path.StartsWith("v") && path.IndexOf('/') > 0 && char.IsDigit(path[1]))
				path = path.Substring(path.IndexOf('/') + 1);
			if (path == "me/friends")
				return new LocalResult("{\"data\":" + friendsArray() + "}");
			if (path != "me")
				return new LocalResult(null, "unsupported Graph path: " + path);

			StringBuilder sb = new StringBuilder("{\"id\":\"" + escape(userId()) + "\"");
			foreach (string field in splitFields(fields))
			{
				string name = field;
				int cut = name.IndexOfAny(new[] { '.', '{', '(' });
				if (cut > 0)
					name = name.Substring(0, cut);
				switch (name)
				{
					case "name": sb.Append(",\"name\":\"" + escape(userName()) + "\""); break;
					case "first_name": sb.Append(",\"first_name\":\"" + escape(firstName(userName())) + "\""); break;
					case "last_name": sb.Append(",\"last_name\":\"" + escape(lastName(userName())) + "\""); break;
					case "picture": sb.Append(",\"picture\":{\"data\":{\"url\":\"\"}}"); break;
					case "permissions": sb.Append(",\"permissions\":{\"data\":" + permissionsArray() + "}"); break;
					case "friends": sb.Append(",\"friends\":{\"data\":" + friendsArray() + "}"); break;
					case "invitable_friends": sb.Append(",\"invitable_friends\":{\"data\":[]}"); break;
				}
			}
			return new LocalResult(sb.Append('}').ToString());
		}

		/// <summary>Splits "a,b{c,d},e" on the commas that are not inside braces or brackets.</summary>
		private static List<string> splitFields(string fields)
		{
			List<string> list = new List<string>();
			int depth = 0;
			int start = 0;
			for (int i = 0; i <= fields.Length; i++)
			{
				if (i == fields.Length || (fields[i] == ',' && depth == 0))
				{
					if (i > start)
						list.Add(fields.Substring(start, i - start));
					start = i + 1;
				}
				else if (fields[i] == '{' || fields[i] == '(')
					depth++;
				else if (fields[i] == '}' || fields[i] == ')')
					depth--;
			}
			return list;
		}

		private static string friendsArray()
		{
			StringBuilder sb = new StringBuilder("[");
			if (LocalFriends != null)
			{
				foreach (KeyValuePair<string, string> friend in LocalFriends)
				{
					if (sb.Length > 1)
						sb.Append(',');
					sb.Append("{\"id\":\"" + escape(friend.Key) + "\",\"name\":\"" + escape(friend.Value) + "\",\"first_name\":\"" + escape(firstName(friend.Value)) + "\"}");
				}
			}
			return sb.Append(']').ToString();
		}

		private static string permissionsArray()
		{
			List<string> granted = new List<string>(_Permissions);
			if (!granted.Contains("public_profile"))
				granted.Insert(0, "public_profile");
			StringBuilder sb = new StringBuilder("[");
			foreach (string permission in granted)
			{
				if (sb.Length > 1)
					sb.Append(',');
				sb.Append("{\"permission\":\"" + escape(permission) + "\",\"status\":\"granted\"}");
			}
			return sb.Append(']').ToString();
		}

		private static string stringArray(IEnumerable<string> items)
		{
			StringBuilder sb = new StringBuilder("[");
			foreach (string item in items)
			{
				if (sb.Length > 1)
					sb.Append(',');
				sb.Append('"').Append(escape(item)).Append('"');
			}
			return sb.Append(']').ToString();
		}

		private static string firstName(string name)
		{
			int space = name.IndexOf(' ');
			return space > 0 ? name.Substring(0, space) : name;
		}

		private static string lastName(string name)
		{
			int space = name.IndexOf(' ');
			return space > 0 ? name.Substring(space + 1) : string.Empty;
		}

		private static string escape(string text)
		{
			return (text ?? string.Empty).Replace("\\", "\\\\").Replace("\"", "\\\"");
		}
	}
}
