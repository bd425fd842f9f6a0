// Stand-in for Unity's UnityEngine.WWW and UnityEngine.WWWForm (engine not available here): real HTTP through HttpClient in the background, loopback only.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// One HTTP request, started by the constructor and run on a background task: a POST of the given bytes
	/// when there are any, a GET otherwise. isDone flips once the whole response has arrived, so a coroutine
	/// can poll it (or yield the WWW) without blocking the frame loop. Response header names are upper-cased,
	/// as Unity 5 gives them. Only loopback hosts are reached; any other host ends in an error.
	/// </summary>
	public class WWW
	{
		private static readonly HttpClient _Client = new HttpClient(new HttpClientHandler { UseProxy = false, AllowAutoRedirect = true }) { Timeout = TimeSpan.FromSeconds(60) };

		private readonly string _Url;
		private volatile bool _IsDone;
		private string _Error;
		private byte[] _Bytes = new byte[0];
		private Dictionary<string, string> _ResponseHeaders = new Dictionary<string, string>();
		private Texture2D _Texture;

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, WWWForm form) : this(url, form != null ? form.data : null, form != null ? form.headers : null)
		{
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			_Url = url;
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
			{
				finish("Malformed URL: " + url);
				return;
			}
			if (!isLoopback(uri))
			{
				finish("Cannot resolve destination host (only loopback is reached here): " + uri.Host);
				return;
			}
			HttpRequestMessage request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, uri);
			if (postData != null)
			{
				request.Content = new ByteArrayContent(postData);
				request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
			}
			if (headers != null)
			{
				foreach (KeyValuePair<string, string> pair in headers)
				{
					if (request.Content != null && pair.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
					{
						request.Content.Headers.Remove(pair.Key);
						request.Content.Headers.TryAddWithoutValidation(pair.Key, pair.Value);
					}
					else
					{
						request.Headers.TryAddWithoutValidation(pair.Key, pair.Value);
					}
				}
			}
			Task.Run(() => send(request));
		}

		private async Task send(HttpRequestMessage request)
		{
			try
			{
				using (request)
				using (HttpResponseMessage response = await _Client.SendAsync(request).ConfigureAwait(false))
				{
					byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					Dictionary<string, string> headers = new Dictionary<string, string>();
					headers["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
					foreach (KeyValuePair<string, IEnumerable<string>> pair in response.Headers)
					{
						headers[pair.Key.ToUpperInvariant()] = string.Join(",", pair.Value);
					}
					foreach (KeyValuePair<string, IEnumerable<string>> pair in response.Content.Headers)
					{
						headers[pair.Key.ToUpperInvariant()] = string.Join(",", pair.Value);
					}
					_Bytes = body;
					_ResponseHeaders = headers;
					finish(response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase);
				}
			}
			catch (Exception e)
			{
				finish(e is OperationCanceledException ? "Request aborted" : e.Message);
			}
		}

		private void finish(string error)
		{
			_Error = error;
			_IsDone = true;
		}

		private static bool isLoopback(Uri uri)
		{
			if (uri.IsLoopback)
			{
				return true;
			}
			IPAddress address;
			return IPAddress.TryParse(uri.Host.Trim('[', ']'), out address) && IPAddress.IsLoopback(address);
		}

		public bool isDone
		{
			get { return _IsDone; }
		}

		public string url
		{
			get { return _Url; }
		}

		/// <summary>
		/// Null while running and after a 2xx answer; otherwise "code reason" or what went wrong.
		/// </summary>
		public string error
		{
			get { return _IsDone ? _Error : null; }
		}

		public byte[] bytes
		{
			get { return _IsDone ? _Bytes : new byte[0]; }
		}

		public int bytesDownloaded
		{
			get { return bytes.Length; }
		}

		/// <summary>
		/// The body as UTF-8 text (a leading byte-order mark dropped); empty until done.
		/// </summary>
		public string text
		{
			get
			{
				byte[] b = bytes;
				int start = (b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF) ? 3 : 0;
				return Encoding.UTF8.GetString(b, start, b.Length - start);
			}
		}

		public Dictionary<string, string> responseHeaders
		{
			get { return _IsDone ? _ResponseHeaders : new Dictionary<string, string>(); }
		}

		/// <summary>
		/// A blank texture of the downloaded image's size (pixels are not decoded); 8x8, as Unity gives for
		/// data it cannot read, when the body is not an image.
		/// </summary>
		public Texture2D texture
		{
			get
			{
				if (!_IsDone)
				{
					return new Texture2D(8, 8);
				}
				if (_Texture == null)
				{
					_Texture = new Texture2D(8, 8);
					_Texture.LoadImage(_Bytes);
				}
				return _Texture;
			}
		}

		public static string UnEscapeURL(string s)
		{
			return s == null ? null : Uri.UnescapeDataString(s.Replace('+', ' '));
		}
	}

	/// <summary>
	/// Form fields in the order added, encoded as application/x-www-form-urlencoded.
	/// </summary>
	public class WWWForm
	{
		private readonly List<KeyValuePair<string, string>> _Fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
		}

		public byte[] data
		{
			get
			{
				StringBuilder body = new StringBuilder();
				foreach (KeyValuePair<string, string> pair in _Fields)
				{
					if (body.Length > 0)
					{
						body.Append('&');
					}
					body.Append(Uri.EscapeDataString(pair.Key)).Append('=').Append(Uri.EscapeDataString(pair.Value));
				}
				return Encoding.UTF8.GetBytes(body.ToString());
			}
		}

		public Dictionary<string, string> headers
		{
			get
			{
				Dictionary<string, string> h = new Dictionary<string, string>();
				h["Content-Type"] = "application/x-www-form-urlencoded";
				return h;
			}
		}
	}
}
