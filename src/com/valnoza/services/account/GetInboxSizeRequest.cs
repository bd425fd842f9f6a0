/*
 * Request to the get_inbox_size_request endpoint carrying one user id under uid, message type 19.
 */
using SimpleJSON;

namespace com.valnoza.services.account{
	public class GetInboxSizeRequest : ServiceRequestSync 
	{
		public const int messageType = 19;
		
		string _UserId = string.Empty;
		
		public GetInboxSizeRequest(string userId)
		{
			_UserId = userId;
		}
		
		public override string getRestfulURL()
		{
			return ServiceRequest.getRestfulURLBase() + "get_inbox_size_request";
		}
		
		public override int MessageType 
		{
			get { return messageType; }
		}
		
		public override void WriteTo(JSONClass x)
		{
			x["uid"] = _UserId;
		}
	}
}
