using SimpleJSON;

namespace com.valnoza.services
{
	/// <summary>
	/// A reply from the game server. HandleServerRequestsHTTP picks the subclass by the MSG_TYPE_ID response
	/// header and builds it with that class's static ParseJson.
	/// </summary>
	public abstract class ServiceResponse
	{
		protected ServiceResponse()
		{
		}

		public abstract int MessageType { get; }

		public abstract void WriteTo(JSONClass x);
	}
}
