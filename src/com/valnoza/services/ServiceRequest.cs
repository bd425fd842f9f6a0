using System;
using System.Security.Cryptography;
using System.Text;
using SimpleJSON;

namespace com.valnoza.services
{
	/// <summary>
	/// A message the client sends to the game server. HandleServerRequestsHTTP serialises it with WriteTo,
	/// signs the payload and posts it to getRestfulURL(), a path under getRestfulURLBase().
	/// </summary>
	public abstract class ServiceRequest
	{
		protected ServiceRequest()
		{
		}

		/// <summary>
		/// The server's base address, always ending with '/'; every request appends its own path to it.
		/// </summary>
		public static string getRestfulURLBase()
		{
			return ServerConfig.BaseUrl;
		}

		public abstract string getRestfulURL();

		public abstract int MessageType { get; }

		public abstract void WriteTo(JSONClass x);

		/// <summary>
		/// The request's class name, used in the client's log lines.
		/// </summary>
		public virtual string Name
		{
			get { return GetType().Name; }
		}

		/// <summary>
		/// Hex SHA-256 of the message type, the player's password and the JSON payload. The caller lower-cases
		/// it; the stand-in server does not check it.
		/// </summary>
		public string CalculateSignatureString(int messageType, string password, string payload)
		{
			string source = messageType.ToString() + (password ?? string.Empty) + (payload ?? string.Empty);
			byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(source));
			return Convert.ToHexString(hash);
		}
	}
}
