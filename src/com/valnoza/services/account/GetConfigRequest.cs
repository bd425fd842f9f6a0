/*
 * Request with no body fields, sent to the get_config_patch_request endpoint under message type 3.
 */
using SimpleJSON;

namespace com.valnoza.services.account{
	public class GetConfigRequest : ServiceRequestSync {
		
		public const int messageType = 3;
		
		public GetConfigRequest(){
		}
		
		public override string getRestfulURL()
		{
			return ServiceRequest.getRestfulURLBase() + "get_config_patch_request";
		}
		
		public override int MessageType {
			get { return messageType; }
		}
		
		public override void WriteTo(JSONClass x)
		{
			//none
		}
	}
}
