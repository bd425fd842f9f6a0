/*
 * Splits the inbox reply into its uid string, the inbox node and the sender_profiles node; nothing
 * is written back.
 */
using SimpleJSON;

namespace com.valnoza.services.account {
	public class GetInboxReponse : ServiceResponse {
		
		public const int INBOX_MESSAGE_TYPE = 16;
		
		public string _Uid = string.Empty; 
		public JSONNode _Inbox;
		public JSONNode _Senders;
		
		public GetInboxReponse(JSONNode node) 
		{
			_Uid = (string) node["uid"];
			// Child nodes are kept as they are, unparsed.
			_Inbox = node["inbox"];
			_Senders = node["sender_profiles"];
		}
		
		public override int MessageType { get { return INBOX_MESSAGE_TYPE; } }
		
		public override void WriteTo(JSONClass x) {}
		
		public static GetInboxReponse ParseJson( JSONNode node )
		{
			return new GetInboxReponse( node );
		}
	}
}
