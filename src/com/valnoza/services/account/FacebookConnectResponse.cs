/*
 * Reads the password and id fields of the connect reply and keeps the whole reply node as
 * levelsNode.
 */
using SimpleJSON;

namespace com.valnoza.services.account {
	public class FacebookConnectResponse : ServiceResponse {
		public const int messageType = 2;
		public string uid = string.Empty;
		public string password = string.Empty;
		public JSONNode levelsNode;

		public FacebookConnectResponse(JSONNode node)
		{
			password = node["password"].Value;
			uid	 = node["id"].Value;
			// The full node is kept, not a "levels" child.
			levelsNode = node;
			
		}
		
		public override int MessageType {
			get { return messageType; }
		}
		
		public override void WriteTo(JSONClass x) {
		}
		
		public static FacebookConnectResponse ParseJson(JSONNode node){
			return new FacebookConnectResponse(node);
		}	
	}
}
