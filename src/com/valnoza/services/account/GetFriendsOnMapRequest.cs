/*
 * Asks the get_fb_friends_on_map_request endpoint about one user, sending only that user's id
 * under the uid key.
 */
using SimpleJSON;

namespace com.valnoza.services.account{
	public class GetFriendsOnMapRequest : ServiceRequestSync {
		
		public const int messageType = 7;
		
		string _UserId = string.Empty;
		
		public GetFriendsOnMapRequest(string userId)
		{
			_UserId = userId;
			
		}
		
		public override string getRestfulURL()
		{
			return ServiceRequest.getRestfulURLBase() + "get_fb_friends_on_map_request";
		}
		
		public override int MessageType {
			get { return messageType; }
		}
		
		public override void WriteTo(JSONClass x)
		{
			x["uid"] = _UserId;
		}
	}
}
