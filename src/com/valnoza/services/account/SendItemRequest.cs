/*
 * Request to send_item_request that sends one item type from a user to a set of receiver ids;
 * unlike the other requests here it derives from ServiceRequestAsync.
 */
using SimpleJSON;

namespace com.valnoza.services.account{
	public class SendItemRequest : ServiceRequestAsync {
		
		public const int messageType = 9;
			
		string _UserId = string.Empty;
		int _ItemType = -1;
		JSONNode _Ids;
		
		public SendItemRequest(string userId, JSONNode ids, int itemType)
		{
			_UserId = userId;
			_Ids = ids;
			_ItemType = itemType;
		}
		
		public override string getRestfulURL()
		{
			return ServiceRequest.getRestfulURLBase() + "send_item_request";
		}
		
		public override int MessageType {
			get { return messageType; }
		}
		
		public override void WriteTo(JSONClass x)
		{
			x["uid"] = _UserId;
			x["receiver_fb_ids"] = _Ids;
			// The item type is sent as a string.
			x["item_type"] = _ItemType.ToString();
		}
	}
}
