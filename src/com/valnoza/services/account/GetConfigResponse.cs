/*
 * Reads uid from the config reply and keeps the whole node as _PatchNode only when it carries a
 * non-empty config_patch.
 */
using SimpleJSON;

namespace com.valnoza.services.account {
	public class GetConfigResponse : ServiceResponse {
		
		public const int messageType = 4;
		
		public string _Uid = string.Empty; 
		public JSONNode _PatchNode = null;
		
		public GetConfigResponse( JSONNode node ) 
		{
			_Uid = (string) node["uid"];

			if( node != null && node["config_patch"] != null && node["config_patch"].Value != string.Empty )
				_PatchNode = node;
		}


		public override int MessageType { get { return messageType; } }

		public override void WriteTo(JSONClass x) {}
		
		public static GetConfigResponse ParseJson( JSONNode node )
		{
			return new GetConfigResponse( node );
		}
	}
}
