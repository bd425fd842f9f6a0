/*
 * Request with no body fields to the get_server_time_request endpoint; TimeManager sends it to
 * sync its clock.
 */
using SimpleJSON;

namespace com.valnoza.services.account{
	public class GetServerTimeRequest : ServiceRequestSync {
		
		public const int messageType = 103;
		
		public GetServerTimeRequest(){
		}
		
		public override string getRestfulURL()
		{
			return ServiceRequest.getRestfulURLBase() + "get_server_time_request";
		}
		
		public override int MessageType {
			get { return messageType; }
		}
		
		public override void WriteTo(JSONClass x){
			//none
		}
	}
}
