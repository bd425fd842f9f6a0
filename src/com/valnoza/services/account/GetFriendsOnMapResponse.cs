/*
 * Keeps the entire friends-on-map reply node as _Data without reading any field from it.
 */
using SimpleJSON;

namespace com.valnoza.services.account {
	public class GetFriendsOnMapResponse : ServiceResponse {
		
		public const int messageType = 8;
		
		/// <summary>
		/// The initial value is replaced by the constructor.
		/// </summary>
		public JSONNode	_Data = string.Empty;
		
		public GetFriendsOnMapResponse(JSONNode node) 
		{
			_Data = node; 
		}
		
		public override int MessageType { get { return messageType; } }

		public override void WriteTo(JSONClass x) {}
		
		public static GetFriendsOnMapResponse ParseJson(JSONNode node)
		{
			return new GetFriendsOnMapResponse(node);
		}
	}
}
