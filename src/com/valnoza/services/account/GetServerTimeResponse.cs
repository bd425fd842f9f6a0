/*
 * Keeps the utc_ts field of the server time reply as raw text; TimeManager parses it with
 * DateTime.TryParse and converts it to UTC.
 */
using SimpleJSON;

namespace com.valnoza.services.account {
	public class GetServerTimeResponse : ServiceResponse {
		
		public const int messageType = 104;
		
		private string _DateString;
		
		public string dateString {
			get { return _DateString; }
		}
		
		public GetServerTimeResponse(JSONNode node){
			_DateString = node["utc_ts"].Value;	
		}
		
		public override int MessageType {
			get { return messageType; }
		}
		
		public override void WriteTo(JSONClass x){}	
		
		public static GetServerTimeResponse ParseJson(JSONNode node){
			return new GetServerTimeResponse(node);
		}	
	}
}
