/*
 * Request to the get_inbox_request endpoint that sends one user id as uid, message type 15.
 */
using SimpleJSON;

namespace com.valnoza.services.account{
	public class GetInboxRequest : ServiceRequestSync {
		
		public const int messageType = 15;
		
		string _UserId = string.Empty;
		
		public GetInboxRequest(string userId)
		{
			_UserId = userId;
			
		}
		
		public override string getRestfulURL()
		{
			return ServiceRequest.getRestfulURLBase() + "get_inbox_request";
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
