// Stand-in for the game's server (the real one is not available): answers the client's requests on loopback from in-memory state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Encodings.Web;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace GameServer
{
	/// <summary>
	/// The game server's protocol on http://127.0.0.1:PORT/: every request is a form POST (msg_type_id,
	/// json_payload, sig, version) to "&lt;name&gt;_request"; the reply is a JSON body with the headers
	/// MSG_TYPE_ID (request type + 1, or 0 for an error), VERSION (the form's version echoed), SIG and
	/// HTTPSTATUSCODE. Accounts, progress and inboxes live in memory; signatures are not checked and no
	/// payment is ever validated.
	/// An account is made by fb_connect_request from the Facebook token, which names the user:
	/// "LOCAL_FB_TOKEN:&lt;fb id&gt;[:&lt;first name&gt;]" as the Facebook stand-in gives it, or "&lt;fb id&gt;[:&lt;first name&gt;]".
	/// Every account is a friend of every other, so a new account sends each one already held an
	/// invite reward message.
	/// </summary>
	public class Server : IDisposable
	{
		public const int DEFAULT_PORT = 8080;

		private const string LOCAL_TOKEN_PREFIX = "LOCAL_FB_TOKEN";
		private const int TYPE_ERROR = 0;
		private const int ITEM_KEY = 2;
		private const int ITEM_KEY_REQUEST = 3;
		private const int ITEM_INVITE_REWARD = 5;

		private static readonly Dictionary<string, int> _RequestTypes = new Dictionary<string, int>
		{
			{ "fb_connect_request", 1 },
			{ "get_config_patch_request", 3 },
			{ "set_level_info_request", 5 },
			{ "get_fb_friends_on_map_request", 7 },
			{ "send_item_request", 9 },
			{ "get_fb_top_scores_at_level_request", 11 },
			{ "update_and_get_account_info_request", 13 },
			{ "get_inbox_request", 15 },
			{ "used_items_request", 17 },
			{ "get_inbox_size_request", 19 },
			{ "validate_payment_request", 23 },
			{ "test_takes_time_request", 101 },
			{ "get_server_time_request", 103 },
		};

		/// <summary>
		/// A 1x1 transparent PNG, served as every player's profile picture.
		/// </summary>
		private static readonly byte[] _Picture = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

		/// <summary>
		/// Plain escapes (\" rather than \u0022), which any JSON reader takes.
		/// </summary>
		private static readonly JsonSerializerOptions _Write = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		private readonly object _Lock = new object();
		private readonly Dictionary<string, Account> _Accounts = new Dictionary<string, Account>();
		private HttpListener _Listener;
		private int _NextMessageId = 1;

		/// <summary>
		/// The patch sent as config_patch by get_config_patch_request (JSON text); none when null or empty.
		/// </summary>
		public string ConfigPatch { get; set; }

		/// <summary>
		/// How long test_takes_time_request waits before answering.
		/// </summary>
		public TimeSpan TestTakesTime { get; set; } = TimeSpan.FromSeconds(1);

		/// <summary>
		/// A client whose form version is below this gets status 418, the old-client notice; 0 = none.
		/// </summary>
		public int MinimumClientVersion { get; set; }

		/// <summary>
		/// How far the server's clock (get_server_time_request) is ahead of the machine's.
		/// </summary>
		public TimeSpan ClockOffset { get; set; }

		/// <summary>
		/// Where each request is logged; nothing when null.
		/// </summary>
		public TextWriter Log { get; set; }

		public int Port { get; private set; }

		public string BaseUrl
		{
			get { return "http://127.0.0.1:" + Port + "/"; }
		}

		private bool clientTooOld(string version)
		{
			int v;
			return MinimumClientVersion > 0 && (!int.TryParse(version, out v) || v < MinimumClientVersion);
		}

		/// <summary>
		/// Starts listening on 127.0.0.1; port 0 takes a free one (see Port).
		/// </summary>
		public void Start(int port = DEFAULT_PORT)
		{
			if (_Listener != null)
			{
				throw new InvalidOperationException("GameServer already started on port " + Port);
			}
			for (int attempt = 0; ; attempt++)
			{
				int tryPort = port != 0 ? port : freePort();
				HttpListener listener = new HttpListener();
				listener.Prefixes.Add("http://127.0.0.1:" + tryPort + "/");
				try
				{
					listener.Start();
				}
				catch (HttpListenerException)
				{
					listener.Close();
					if (port != 0 || attempt >= 10)
					{
						throw;
					}
					continue;
				}
				_Listener = listener;
				Port = tryPort;
				break;
			}
			HttpListener running = _Listener;
			Task.Run(() => acceptLoop(running));
		}

		public void Stop()
		{
			HttpListener listener = _Listener;
			_Listener = null;
			if (listener != null)
			{
				try
				{
					listener.Stop();
					listener.Close();
				}
				catch (ObjectDisposedException)
				{
				}
			}
		}

		public void Dispose()
		{
			Stop();
		}

		/// <summary>
		/// Adds a player as if they had connected, e.g. a friend for a test; returns the uid.
		/// </summary>
		public string AddAccount(string fbId, string firstName, params int[] levelScores)
		{
			lock (_Lock)
			{
				Account account = newAccount(fbId, firstName);
				account.Levels.AddRange(levelScores ?? new int[0]);
				return account.Uid;
			}
		}

		/// <summary>
		/// Puts a message into a player's inbox as send_item_request would, e.g. an invite reward (5),
		/// which no client sends; false when either player is unknown.
		/// </summary>
		public bool SendItem(string senderFbId, string receiverFbId, int itemType)
		{
			lock (_Lock)
			{
				Account sender = findByFbId(senderFbId);
				Account receiver = findByFbId(receiverFbId);
				if (sender == null || receiver == null)
				{
					return false;
				}
				receiver.Inbox.Add(new Message { Id = (_NextMessageId++).ToString(), ItemType = itemType, SenderFbId = sender.FbId });
				return true;
			}
		}

		private static int freePort()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		private async Task acceptLoop(HttpListener listener)
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = await listener.GetContextAsync().ConfigureAwait(false);
				}
				catch (Exception)
				{
					return;
				}
				_ = Task.Run(() => handle(context));
			}
		}

		private async Task handle(HttpListenerContext context)
		{
			try
			{
				string path = context.Request.Url.AbsolutePath.TrimEnd('/');
				string endpoint = path.Substring(path.LastIndexOf('/') + 1);
				if (path.Contains("/fb_picture/"))
				{
					write(context, 200, "image/png", _Picture, null);
					return;
				}

				Dictionary<string, string> form = readForm(context.Request);
				string version;
				form.TryGetValue("version", out version);
				int type;
				JsonNode reply;
				int requestType;
				JsonNode payload;
				if (!_RequestTypes.TryGetValue(endpoint, out requestType) || !formTypeMatches(form, requestType) || (payload = readPayload(form)) == null)
				{
					type = TYPE_ERROR;
					reply = new JsonObject();
					requestType = -1;
					payload = null;
				}
				else
				{
					if (requestType == 101)
					{
						await Task.Delay(TestTakesTime).ConfigureAwait(false);
					}
					lock (_Lock)
					{
						reply = answer(requestType, payload);
					}
					type = reply == null ? TYPE_ERROR : requestType + 1;
				}
				string body = reply == null ? "{}" : reply.ToJsonString(_Write);
				if (Log != null)
				{
					lock (Log)
					{
						Log.WriteLine("GameServer: " + endpoint + " " + (payload != null ? payload.ToJsonString() : "(bad request)") + " -> " + type + " " + body);
					}
				}
				Dictionary<string, string> headers = new Dictionary<string, string>
				{
					{ "MSG_TYPE_ID", type.ToString() },
					{ "VERSION", string.IsNullOrEmpty(version) ? "0" : version },
					{ "SIG", signature(type, body) },
					{ "HTTPSTATUSCODE", clientTooOld(version) ? "418" : "200" },
				};
				write(context, 200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(body), headers);
			}
			catch (Exception e)
			{
				if (Log != null)
				{
					Log.WriteLine("GameServer: error " + e);
				}
				try
				{
					write(context, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message), null);
				}
				catch (Exception)
				{
				}
			}
		}

		private static void write(HttpListenerContext context, int status, string contentType, byte[] body, Dictionary<string, string> headers)
		{
			HttpListenerResponse response = context.Response;
			response.StatusCode = status;
			response.ContentType = contentType;
			if (headers != null)
			{
				foreach (KeyValuePair<string, string> pair in headers)
				{
					response.Headers[pair.Key] = pair.Value;
				}
			}
			response.ContentLength64 = body.Length;
			response.OutputStream.Write(body, 0, body.Length);
			response.Close();
		}

		private static string signature(int type, string body)
		{
			return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(type + body))).ToLowerInvariant();
		}

		/// <summary>
		/// The url-encoded form of a POST body, plus any query string fields.
		/// </summary>
		private static Dictionary<string, string> readForm(HttpListenerRequest request)
		{
			Dictionary<string, string> form = new Dictionary<string, string>();
			string query = request.Url.Query.TrimStart('?');
			string body = string.Empty;
			if (request.HasEntityBody)
			{
				using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
				{
					body = reader.ReadToEnd();
				}
			}
			foreach (string source in new[] { query, body })
			{
				foreach (string part in source.Split('&', StringSplitOptions.RemoveEmptyEntries))
				{
					int eq = part.IndexOf('=');
					string key = unescape(eq < 0 ? part : part.Substring(0, eq));
					form[key] = eq < 0 ? string.Empty : unescape(part.Substring(eq + 1));
				}
			}
			return form;
		}

		private static string unescape(string s)
		{
			return Uri.UnescapeDataString(s.Replace('+', ' '));
		}

		private static bool formTypeMatches(Dictionary<string, string> form, int requestType)
		{
			string sent;
			return !form.TryGetValue("msg_type_id", out sent) || sent.Trim() == requestType.ToString();
		}

		/// <summary>
		/// The json_payload object; an empty object when absent, null when it is not a JSON object.
		/// </summary>
		private static JsonNode readPayload(Dictionary<string, string> form)
		{
			string text;
			if (!form.TryGetValue("json_payload", out text) || string.IsNullOrWhiteSpace(text))
			{
				return new JsonObject();
			}
			try
			{
				JsonNode node = JsonNode.Parse(text, null, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
				return node as JsonObject;
			}
			catch (JsonException)
			{
				return null;
			}
		}

		/// <summary>
		/// The reply body for a request, or null for an error reply (type 0).
		/// </summary>
		private JsonNode answer(int requestType, JsonNode payload)
		{
			switch (requestType)
			{
				case 1:
					return fbConnect(payload);
				case 3:
					return getConfig();
				case 5:
					return setLevelInfo(payload);
				case 7:
					return friendsOnMap();
				case 9:
					return sendItem(payload);
				case 11:
					return topScores(payload);
				case 13:
					return updateAccount(payload);
				case 15:
					return getInbox(payload);
				case 17:
					return usedItems(payload);
				case 19:
					return inboxSize(payload);
				case 101:
					return new JsonObject();
				case 103:
					return new JsonObject { ["utc_ts"] = DateTime.UtcNow.Add(ClockOffset).ToString("yyyy-MM-dd'T'HH:mm:ss'Z'") };
				default:
					// validate_payment_request: no payment is validated here.
					return null;
			}
		}

		private JsonObject fbConnect(JsonNode payload)
		{
			string token = str(payload, "auth_token");
			if (string.IsNullOrEmpty(token))
			{
				return null;
			}
			Account account = accountForToken(token);
			mergeLevels(account, payload);
			return new JsonObject { ["id"] = account.Uid, ["password"] = account.Password, ["levels"] = levelsJson(account) };
		}

		/// <summary>
		/// An update from a uid this server does not hold (e.g. after a restart) makes the account afresh.
		/// </summary>
		private JsonObject updateAccount(JsonNode payload)
		{
			string uid = str(payload, "uid");
			string token = str(payload, "auth_token");
			if (string.IsNullOrEmpty(uid))
			{
				return null;
			}
			Account account;
			if (!_Accounts.TryGetValue(uid, out account))
			{
				string fbId, name;
				readToken(token, out fbId, out name);
				Account other = findByFbId(fbId);
				if (other != null)
				{
					_Accounts.Remove(other.Uid);
				}
				account = other ?? new Account { FbId = fbId, FirstName = name, Password = randomHex(16) };
				account.Uid = uid;
				_Accounts[uid] = account;
			}
			if (!string.IsNullOrEmpty(token))
			{
				account.Token = token;
			}
			mergeLevels(account, payload);
			return new JsonObject { ["uid"] = account.Uid, ["levels"] = levelsJson(account) };
		}

		private JsonObject getConfig()
		{
			return new JsonObject { ["config_patch"] = (ConfigPatch ?? string.Empty).Trim() };
		}

		/// <summary>
		/// Accepts "levels" like the account calls, or one "level" with its "score".
		/// </summary>
		private JsonObject setLevelInfo(JsonNode payload)
		{
			Account account = find(payload);
			if (account == null)
			{
				return null;
			}
			mergeLevels(account, payload);
			int level = integer(payload["level"], -1);
			if (level >= 0)
			{
				setScore(account, level, integer(payload["score"], 0));
			}
			return new JsonObject();
		}

		/// <summary>
		/// Every player with a Facebook id and the map index they stand at (levels completed). A bare array.
		/// </summary>
		private JsonArray friendsOnMap()
		{
			JsonArray list = new JsonArray();
			foreach (Account account in _Accounts.Values.Where(a => !string.IsNullOrEmpty(a.FbId)))
			{
				list.Add(new JsonObject { ["friend"] = profile(account), ["level"] = account.Levels.Count });
			}
			return list;
		}

		private JsonObject topScores(JsonNode payload)
		{
			string levelText = str(payload, "level");
			int level = integer(payload["level"], -1);
			JsonArray board = new JsonArray();
			if (level >= 0)
			{
				int position = 1;
				foreach (Account account in _Accounts.Values.Where(a => !string.IsNullOrEmpty(a.FbId) && level < a.Levels.Count && a.Levels[level] > 0).OrderByDescending(a => a.Levels[level]).ThenBy(a => a.FirstName))
				{
					board.Add(new JsonObject { ["fb_id"] = account.FbId, ["fb_first_name"] = account.FirstName, ["score"] = account.Levels[level], ["position"] = position++ });
				}
			}
			return new JsonObject { ["uid"] = str(payload, "uid"), ["level"] = levelText, ["leaderboard"] = board };
		}

		/// <summary>
		/// Puts a message from the sender into each receiver's inbox; receivers this server does not know fail.
		/// </summary>
		private JsonObject sendItem(JsonNode payload)
		{
			Account sender = find(payload);
			int itemType = integer(payload["item_type"], -1);
			if (sender == null || itemType < 0)
			{
				return null;
			}
			JsonArray success = new JsonArray();
			JsonArray fail = new JsonArray();
			foreach (string fbId in idList(payload["receiver_fb_ids"]))
			{
				Account receiver = findByFbId(fbId);
				if (receiver == null)
				{
					fail.Add(fbId);
					continue;
				}
				receiver.Inbox.Add(new Message { Id = (_NextMessageId++).ToString(), ItemType = itemType, SenderFbId = sender.FbId });
				success.Add(fbId);
			}
			return new JsonObject { ["success"] = success, ["fail"] = fail };
		}

		private JsonObject getInbox(JsonNode payload)
		{
			Account account = find(payload);
			JsonArray inbox = new JsonArray();
			JsonObject senders = new JsonObject();
			if (account != null)
			{
				foreach (Message message in account.Inbox)
				{
					inbox.Add(new JsonObject { ["msg_id"] = message.Id, ["item_type"] = message.ItemType, ["sender_fb_id"] = message.SenderFbId });
					Account sender = findByFbId(message.SenderFbId);
					if (sender != null && !senders.ContainsKey(sender.FbId))
					{
						senders[sender.FbId] = profile(sender);
					}
				}
			}
			return new JsonObject { ["uid"] = str(payload, "uid"), ["inbox"] = inbox, ["sender_profiles"] = senders };
		}

		private JsonObject inboxSize(JsonNode payload)
		{
			Account account = find(payload);
			return new JsonObject { ["uid"] = str(payload, "uid"), ["size"] = account != null ? account.Inbox.Count : 0 };
		}

		/// <summary>
		/// Takes the used messages out of the inbox (200 each, 404 when not there). An accepted key request
		/// sends a key back to the player who asked.
		/// </summary>
		private JsonObject usedItems(JsonNode payload)
		{
			Account account = find(payload);
			if (account == null)
			{
				return null;
			}
			JsonArray items = new JsonArray();
			JsonArray used = payload["used_items"] as JsonArray;
			foreach (JsonNode item in used ?? new JsonArray())
			{
				string id = str(item, "msg_id");
				Message message = account.Inbox.FirstOrDefault(m => m.Id == id);
				if (message == null)
				{
					items.Add(new JsonObject { [id ?? string.Empty] = 404 });
					continue;
				}
				account.Inbox.Remove(message);
				bool accepted = str(item, "is_accepted") == "1" || str(item, "is_accepted") == "true";
				Account asker = findByFbId(message.SenderFbId);
				if (accepted && message.ItemType == ITEM_KEY_REQUEST && asker != null)
				{
					asker.Inbox.Add(new Message { Id = (_NextMessageId++).ToString(), ItemType = ITEM_KEY, SenderFbId = account.FbId });
				}
				items.Add(new JsonObject { [id] = 200 });
			}
			return new JsonObject { ["items"] = items };
		}

		private Account accountForToken(string token)
		{
			string fbId, name;
			readToken(token, out fbId, out name);
			Account account = findByFbId(fbId);
			if (account == null)
			{
				account = newAccount(fbId, name);
				// An invited friend joined: every player already here (all are friends) gets the
				// invite reward from the newcomer.
				foreach (Account other in _Accounts.Values)
				{
					if (other != account)
					{
						other.Inbox.Add(new Message { Id = (_NextMessageId++).ToString(), ItemType = ITEM_INVITE_REWARD, SenderFbId = account.FbId });
					}
				}
			}
			account.Token = token;
			if (!string.IsNullOrEmpty(name))
			{
				account.FirstName = name;
			}
			return account;
		}

		private Account newAccount(string fbId, string name)
		{
			string uid;
			do
			{
				uid = randomHex(8);
			}
			while (_Accounts.ContainsKey(uid));
			Account account = new Account { Uid = uid, Password = randomHex(16), FbId = fbId ?? string.Empty, FirstName = string.IsNullOrEmpty(name) ? "Player" : name };
			_Accounts[uid] = account;
			return account;
		}

		/// <summary>
		/// "LOCAL_FB_TOKEN:&lt;fb id&gt;[:&lt;first name&gt;]" (the Facebook stand-in's token) or "&lt;fb id&gt;[:&lt;first name&gt;]".
		/// </summary>
		private static void readToken(string token, out string fbId, out string name)
		{
			string[] parts = (token ?? string.Empty).Split(':');
			int first = parts.Length > 1 && parts[0] == LOCAL_TOKEN_PREFIX ? 1 : 0;
			fbId = parts[first];
			name = parts.Length > first + 1 ? parts[first + 1] : string.Empty;
		}

		private Account find(JsonNode payload)
		{
			Account account;
			string uid = str(payload, "uid");
			return uid != null && _Accounts.TryGetValue(uid, out account) ? account : null;
		}

		private Account findByFbId(string fbId)
		{
			if (string.IsNullOrEmpty(fbId))
			{
				return null;
			}
			return _Accounts.Values.FirstOrDefault(a => a.FbId == fbId);
		}

		private JsonObject profile(Account account)
		{
			return new JsonObject
			{
				["fb_id"] = account.FbId,
				["fb_first_name"] = account.FirstName,
				["fb_profile_img_url"] = BaseUrl + "fb_picture/" + Uri.EscapeDataString(account.FbId),
			};
		}

		/// <summary>
		/// Merges "levels" — [{"0":"1200"},{"1":"3400"}] as the client sends it, or a plain list of
		/// scores — keeping the best score of each level.
		/// </summary>
		private static void mergeLevels(Account account, JsonNode payload)
		{
			JsonArray levels = payload["levels"] as JsonArray;
			if (levels == null)
			{
				return;
			}
			for (int i = 0; i < levels.Count; i++)
			{
				JsonNode entry = levels[i];
				if (entry is JsonObject pairs)
				{
					foreach (KeyValuePair<string, JsonNode> pair in pairs)
					{
						int level;
						if (int.TryParse(pair.Key, out level) && level >= 0)
						{
							setScore(account, level, integer(pair.Value, 0));
						}
					}
				}
				else
				{
					setScore(account, i, integer(entry, 0));
				}
			}
		}

		private static void setScore(Account account, int level, int score)
		{
			while (account.Levels.Count <= level)
			{
				account.Levels.Add(0);
			}
			account.Levels[level] = Math.Max(account.Levels[level], score);
		}

		private static JsonArray levelsJson(Account account)
		{
			JsonArray levels = new JsonArray();
			for (int i = 0; i < account.Levels.Count; i++)
			{
				levels.Add(new JsonObject { [i.ToString()] = account.Levels[i] });
			}
			return levels;
		}

		/// <summary>
		/// Receiver ids as a JSON array of strings or numbers, or one comma-separated string.
		/// </summary>
		private static List<string> idList(JsonNode node)
		{
			List<string> ids = new List<string>();
			if (node is JsonArray array)
			{
				foreach (JsonNode id in array)
				{
					string s = scalar(id);
					if (!string.IsNullOrEmpty(s))
					{
						ids.Add(s);
					}
				}
			}
			else if (scalar(node) != null)
			{
				ids.AddRange(scalar(node).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
			}
			return ids;
		}

		private static string str(JsonNode node, string key)
		{
			return node is JsonObject obj && obj.TryGetPropertyValue(key, out JsonNode value) ? scalar(value) : null;
		}

		/// <summary>
		/// A string, number or boolean as text (the client sends every value as a string).
		/// </summary>
		private static string scalar(JsonNode node)
		{
			if (node is JsonValue value)
			{
				switch (value.GetValueKind())
				{
					case JsonValueKind.String:
						return value.GetValue<string>();
					case JsonValueKind.Number:
						return value.ToJsonString();
					case JsonValueKind.True:
						return "true";
					case JsonValueKind.False:
						return "false";
				}
			}
			return null;
		}

		private static int integer(JsonNode node, int fallback)
		{
			string s = scalar(node);
			double d;
			return s != null && double.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d) ? (int)d : fallback;
		}

		private static string randomHex(int bytes)
		{
			return Convert.ToHexString(RandomNumberGenerator.GetBytes(bytes)).ToLowerInvariant();
		}

		private class Account
		{
			public string Uid;
			public string Password;
			public string Token;
			public string FbId;
			public string FirstName;
			public readonly List<int> Levels = new List<int>();
			public readonly List<Message> Inbox = new List<Message>();
		}

		private class Message
		{
			public string Id;
			public int ItemType;
			public string SenderFbId;
		}
	}
}
